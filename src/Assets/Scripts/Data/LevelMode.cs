namespace Assets.Scripts.Data
{
    /// <summary>
    /// The three ways to play a level: colours, white and black, or colours against the clock.
    /// </summary>
    public enum LevelMode
    {
        COLOR,
        MONO,
        COLOR_TIME
    }
}
