/// <summary>
/// Key strings for PlayerPrefs, kept in one place so every read and write of a setting uses the
/// same key.
/// </summary>
public static class PlayerPrefsKeys
{
    public static string VOLUME_MUSIC = "PREFS_VOLUME_MUSIC";
    public static string VOLUME_EFFECTS = "PREFS_VOLUME_EFFECTS";
    public static string CONTINUE_LEVEL = "PREFS_CONTINUE_LEVEL";
    public static string HIGHSCORE_LEVEL = "HIGHSCORE_LEVEL";
    public static string NEW_HIGHSCORE_LEVEL = "NEW_HIGHSCORE_LEVEL";
    public static string CURRENT_LEVEL_MODE = "CURRENT_LEVEL_MODE";
}
