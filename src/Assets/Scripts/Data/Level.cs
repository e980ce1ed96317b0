using System;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Saved progress of one level in one mode.
    /// </summary>
    [Serializable]
    public class Level
    {
        public int BuildIndex { get; set; }
        public LevelMode LevelMode { get; set; }
        public bool UnlockedLevel { get; set; }
        public bool HasCompletedLevel { get; set; }
        public int HighScore { get; set; }

        /// <summary>
        /// One key per mode and build index, such as COLOR_1.
        /// </summary>
        public string GenerateKey()
        {
            return LevelMode + "_" + BuildIndex;
        }
    }
}
