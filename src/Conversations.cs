using UnityEngine;

/// <summary>
/// Says conversations and single lines; the dialogue window and the speech bubble only show the
/// localized text that is logged here.
/// </summary>
public class Conversations : MonoBehaviour
{
    public void Talk(GameObject speaker, GameObject listener, string conversationId)
    {
        Chat(speaker, conversationId);
    }

    public void Chat(GameObject speaker, string lineId)
    {
        Debug.Log("[Conversations] " + speaker.name + ": " + Strings.GetCodeString(lineId));
    }
}
