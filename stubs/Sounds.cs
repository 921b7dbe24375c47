// Stand-in for the sound engine's event call: it logs the event and its source.
using UnityEngine;

public static class Sounds
{
    public static void PostEvent(string eventName, GameObject source)
    {
        Debug.Log("[Sounds] " + eventName + " from " + source.name);
    }
}
