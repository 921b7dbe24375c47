/// <summary>
/// Flags kept for one parking slot: tow car coming, driver inside, tickets forced active.
/// </summary>
public class ParkingSlot
{
    public bool isTowCarComing;
    public bool isDriverInside;
    public bool forceTicketsActivation;
}
