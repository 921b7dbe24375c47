/*
 * Each frame, finds how far the object moved since the last frame and stores the speed as that
 * distance divided by frame time, along with the normalised direction.
 */
using UnityEngine;

public class MoveVector : MonoBehaviour
{
    private Transform _t;
    private Vector3 prevPos;
    public Vector3 moveVector;

    public Vector3 GetMoveVector
    {
        get { return moveVector; }
    }
    public float GetSpeed { get; set; }

    void Start()
    {
        _t = transform;
        prevPos = _t.position;
    }

    void Update()
    {
        if (_t.position == prevPos)
        {
            moveVector = Vector3.zero;
        }
        else
        {
            moveVector = _t.position - prevPos;
        }
        GetSpeed = moveVector.magnitude / Time.deltaTime;
        // Normalizing a zero vector leaves it zero, so a still object reports no direction.
        moveVector.Normalize();
        prevPos = _t.position;
    }
}
