using UnityEngine;

/// <summary>
/// Holds the scene's main parts and the game clock, which starts at 9:00.
/// </summary>
public class Game : MonoBehaviour
{
    public enum EndDayReasons
    {
        None,
        Abort
    }

    public static Game Instance { get; private set; }

    public Conversations conversations;
    public Player PC;
    public TrafficManager trafficManager;
    public GameCamera gameCamera;
    public StoryManager storyManager;
    public Shadows shadows;
    public SceneManager sceneManager;
    public People people;

    /// <summary>
    /// Game seconds that pass in one scaled second.
    /// </summary>
    public float timeRate = 60.0f;

    private float _seconds = 9 * 3600;
    private bool _dayEnded;

    /// <summary>
    /// Play is paused while the scene shows anything but gameplay.
    /// </summary>
    public static bool IsPaused
    {
        get { return Instance != null && Instance.sceneManager.State != GameState.Gameplay; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!IsPaused && Globals.ProcessingEnabled)
        {
            _seconds += timeRate * Time.deltaTime;
        }

        if (Globals.EndDay != EndDayReasons.None && !_dayEnded)
        {
            _dayEnded = true;
            sceneManager.ChangeState(GameState.EndDay);
        }
    }

    /// <summary>
    /// The clock as HHMM, so 9:30 gives 930.
    /// </summary>
    public static int CurrentGameTime()
    {
        var seconds = (int)Instance._seconds;
        return seconds / 3600 * 100 + seconds % 3600 / 60;
    }

    public static int MilitaryTimeToSeconds(int time)
    {
        return time / 100 * 3600 + time % 100 * 60;
    }

    public void SkipToTime(int seconds)
    {
        _seconds = seconds;
    }

    public static void ShowColliders(bool value)
    {
        Physics2D.alwaysShowColliders = value;
    }
}
