using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Persistent singleton holding the saved levels, the level being played and its score.
    /// </summary>
    public class GameConfigManager : MonoBehaviour
    {
        public static GameConfigManager instance;

        public Level activeLevel;
        public LevelMode activeLevelMode;
        public Levels savedLevels;
        public int lastLevelScore;

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);

            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this.gameObject);
                return;
            }

            // SaveManager captures the instance when it is first touched, so it is only reached
            // from here on.
            LoadSavedLevels();
        }

        void LoadSavedLevels()
        {
            savedLevels = SaveManager.LoadFile<Levels>(SaveManager.LEVELS_SAVE);

            if (savedLevels.Data.Count == 0)
            {
                savedLevels = SaveManager.InitNewLevelSaveFile();
            }
        }

        public void ResetLatestLevelScore()
        {
            lastLevelScore = 0;
        }
    }
}
