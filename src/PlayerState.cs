/// <summary>
/// The player's activities: idle, moving, filling out a ticket, the slot menu and talking.
/// </summary>
public enum PlayerState
{
    Idle,
    Move,
    FillOutTicket,
    ShowSlotMenu,
    Talk
}
