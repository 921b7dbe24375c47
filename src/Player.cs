/*
 * Holds the player's state: NotBusy is true only in Idle. Each frame Update may move
 * AvatarTransform to the world point under the pointer, which needs Camera.main to find a camera.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Transform AvatarTransform;
    public PlayerState CurrentState = PlayerState.Idle;
    public PlayerState stateWhenReached;
    public Car chosenCar;

    public bool NotBusy
    {
        get { return CurrentState == PlayerState.Idle; }
    }

    void Update()
    {
        // Debug teleportation: a click puts the avatar at the pointer.
        if (Globals.TeleportationEnabled && Input.GetMouseButtonDown(0))
        {
            AvatarTransform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
