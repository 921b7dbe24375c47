/// <summary>
/// A cat's states, split between ledge and ground behaviour, starting from None.
/// </summary>
public enum CatState
{
    None,
    LedgeIdle,
    LedgeWalking,
    LedgeLicking,
    LedgeGoingToSleep,
    LedgeBeforeSleep,
    LedgeSleeping,
    LedgeHunting,
    GroundIdle,
    GroundWalking,
    GroundRunning,
    GroundLicking
}
