/*
 * Horizontal view test for the camera: the visible strip is viewWidth wide and centred on the
 * camera's x, so at x 0 with the default 640 it spans -320 to 320, ends included. The shadow calls
 * toggle the game's Shadows component and keep a list of occluders.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public float viewWidth = 640.0f;
    public List<GameObject> shadowOccluders = new List<GameObject>();

    public float viewportLeft
    {
        get { return transform.position.x - viewWidth / 2; }
    }

    public float viewportRight
    {
        get { return transform.position.x + viewWidth / 2; }
    }

    public bool IsInView(Vector3 position)
    {
        return position.x >= viewportLeft && position.x <= viewportRight;
    }

    public void EnableShadows(bool value)
    {
        Game.Instance.shadows.enabled = value;
    }

    public void AddShadowOccluder(GameObject occluder)
    {
        shadowOccluders.Add(occluder);
    }

    public void RemoveShadowOccluder(GameObject occluder)
    {
        shadowOccluders.Remove(occluder);
    }
}
