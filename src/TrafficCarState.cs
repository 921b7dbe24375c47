/// <summary>
/// Traffic car states: none, or waiting for its driver.
/// </summary>
public enum TrafficCarState
{
    None,
    WaitForDriver
}
