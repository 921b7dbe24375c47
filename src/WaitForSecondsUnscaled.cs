using UnityEngine;

/// <summary>
/// Waits the given seconds of unscaled time, so it runs on while the game is slowed or paused.
/// </summary>
public class WaitForSecondsUnscaled : CustomYieldInstruction
{
    private readonly float _until;

    public WaitForSecondsUnscaled(float seconds)
    {
        _until = Time.unscaledTime + seconds;
    }

    public override bool keepWaiting
    {
        get { return Time.unscaledTime < _until; }
    }
}
