/// <summary>
/// Overall game phases: normal gameplay, the end of a day, or game over.
/// </summary>
public enum GameState
{
    Gameplay,
    EndDay,
    GameOver
}
