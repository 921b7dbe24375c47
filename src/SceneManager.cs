using UnityEngine;

/// <summary>
/// Switches between gameplay and the end-of-day and game over screens.
/// </summary>
public class SceneManager : MonoBehaviour
{
    public GameState State { get; private set; }

    public void ChangeState(GameState state)
    {
        State = state;

        switch (state)
        {
            case GameState.EndDay:
                Debug.Log("[Scene Manager] End of day screen");
                break;
            case GameState.GameOver:
                Debug.Log("[Scene Manager] Game over screen: " + Strings.GetCodeString(Globals.GameOverReason));
                break;
        }
    }
}
