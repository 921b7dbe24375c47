/// <summary>
/// States of the Cutscene_1_2 sequence: Initialized, then Setup.
/// </summary>
public enum Cutscene_1_2_States
{
    Initialized,
    Setup
}
