/// <summary>
/// Tags that the scripts find objects by. Each must match the tag set on the objects in the scenes.
/// </summary>
public static class Tags
{
    public static string ROTATABLE = "Rotatable";
    public static string DESTROYABLE = "Destroyable";
    public static string DESTROYABLE_COLOR_TIME = "DestroyableColorTime";
    public static string LEVEL_EXIT = "LevelExit";
    public static string PLAYER_CONTROLLER = "Player";
    public static string REMOVEABLE_UI = "RemoveableUI";
    public static string GAME_OVER_MENU_CONTROLLER = "GameOverMenuController";
    public static string COLOR_TIME_MODE_CONTROLLER = "ColorTimeModeController";
    public static string AUDIO_EFFECTS_CONTROLLER = "AudioEffectsController";
    public static string AUDIO_MUSIC_CONTROLLER = "AudioMusicController";
}
