/// <summary>
/// Build settings. ExpoMode is set only by an expo build.
/// </summary>
public static class GameSettings
{
    public static bool ExpoMode = false;
}
