using UnityEngine;

public class WantedNPC : MonoBehaviour
{
    /// <summary>
    /// True while a wanted person stands within the game camera's view.
    /// </summary>
    public static bool CanBeReported()
    {
        foreach (var npc in FindObjectsOfType<WantedNPC>())
        {
            if (Game.Instance.gameCamera.IsInView(npc.transform.position))
                return true;
        }

        return false;
    }
}
