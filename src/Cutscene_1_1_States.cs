/// <summary>
/// States of the Cutscene_1_1 sequence, from Initialized through ArriveSuspectCar to Exit.
/// </summary>
public enum Cutscene_1_1_States
{
    Initialized,
    Setup,
    ArriveSuspectCar,
    Exit
}
