/// <summary>
/// A pigeon's states, from idle and flying through dying to dead.
/// </summary>
public enum PigeonState
{
    None,
    Idle,
    Walking,
    Cleaning,
    Flying,
    Following,
    Landing,
    Dying,
    Dead
}
