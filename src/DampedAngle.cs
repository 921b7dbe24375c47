using UnityEngine;

/// <summary>
/// An angle in degrees that follows the angle set only when it moves by more than Tolerance, so
/// small wobbles do not flicker between animations.
/// </summary>
public struct DampedAngle
{
    public float Tolerance;

    private float _damped;

    public float Damped
    {
        get { return _damped; }
    }

    public void SetDirect(float angle)
    {
        if (Mathf.Abs(angle - _damped) > Tolerance)
            _damped = angle;
    }
}
