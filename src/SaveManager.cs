/*
 * Saves and loads game data through SaveGameFree with encryption, a JSON serializer, a simple
 * encoder and UTF-8, all under the persistent data path. Level progress lives in one dictionary on
 * GameConfigManager, keyed by each level's generated key. The update methods change that
 * dictionary in place and then write the whole dictionary under the "Levels" key.
 * InitNewLevelSaveFile builds a starting save with level 1 unlocked in each of three modes.
 */
using BayatGames.SaveGameFree;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;
using UnityEngine;
using Assets.Scripts.Data;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Managers;

public static class SaveManager
{
    static string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
    static ISaveGameSerializer saveGameSerializer = new SaveGameJsonSerializer();

    public static string LEVELS_SAVE = "Levels";
    /// <summary>
    /// Read once, when the class is first initialized, so GameConfigManager.instance must already
    /// exist before any SaveManager member is used.
    /// </summary>
    static GameConfigManager _gameConfigManager = GameConfigManager.instance;

    public static void SaveFile<T>(string key, T data)
    {
        Debug.Log("Trying to create save game file with key and save to:" + Application.persistentDataPath);

        //this method allows saving any csharp POCO 
        SaveGame.Save(key, data, true, EncryptionKey, saveGameSerializer, new SaveGameSimpleEncoder(), Encoding.UTF8, SaveGamePath.PersistentDataPath);
    }

    public static T LoadFile<T>(string key) where T : new()
    {
        if (SaveGame.Exists(key, SaveGamePath.PersistentDataPath))
        {
            Debug.Log("Trying to load save game file with key from:" + Application.persistentDataPath);
            return SaveGame.Load<T>(key, new T(), true, EncryptionKey, saveGameSerializer, new SaveGameSimpleEncoder(), Encoding.UTF8, SaveGamePath.PersistentDataPath);
        }

        // A missing save yields a fresh object instead of null, so callers can use the result
        // directly.
        return new T();
    }

    //Call this program when the program download the level
    public static void SaveOrUpdateLevels(Level[] levels)
    {
        //get existing scores
        foreach (Level newData in levels)
        {
            string levelKey = newData.GenerateKey();
            // Indexer assignment adds a new key or replaces the stored level, so downloaded levels
            // overwrite older entries. If two input levels share a key, the later one wins.
            _gameConfigManager.savedLevels.Data[levelKey] = newData;
        }

        SaveManager.SaveFile(SaveManager.LEVELS_SAVE, _gameConfigManager.savedLevels);
    }

    //Call this program when the player complete a level
    public static void SaveOrUpdateLevel(Level level)
    {
        string levelKey = level.GenerateKey();
        _gameConfigManager.savedLevels.Data[levelKey] = level;

        // The whole dictionary is rewritten, not just this level.
        SaveManager.SaveFile(SaveManager.LEVELS_SAVE, _gameConfigManager.savedLevels);
    }

    public static Levels InitNewLevelSaveFile()
    {
        //default new level
        Level firstLevelColorMode = new Level()
        {
            BuildIndex = 1,
            LevelMode = LevelMode.COLOR,
            UnlockedLevel = true,
            HighScore = 0,
            HasCompletedLevel = false
        };

        Level firstLevelMonoMode = new Level()
        {
            BuildIndex = 1,
            LevelMode = LevelMode.MONO,
            UnlockedLevel = true,
            HighScore = 0,
            HasCompletedLevel = false
        };

        Level firstLevelColorTimeMode = new Level()
        {
            BuildIndex = 1,
            LevelMode = LevelMode.COLOR_TIME,
            UnlockedLevel = true,
            HasCompletedLevel = false,
            HighScore = 0
        };

        Levels levels = new Levels()
        {
            Data = new Dictionary<string, Level> {
                {firstLevelColorMode.GenerateKey(), firstLevelColorMode},
                {firstLevelMonoMode.GenerateKey(), firstLevelMonoMode},
                { firstLevelColorTimeMode.GenerateKey(), firstLevelColorTimeMode}
            }
        };

        SaveFile<Levels>(LEVELS_SAVE, levels);

        return levels;
    }
}
