/*
 * Drives the level-select menu. Start collects every LevelEntity under the panel wrappers and
 * unlocks and styles the ones that have a saved record, or all of them in devMode. LoadLevel reads
 * the clicked button. It uses the matching saved Level, or a fresh unlocked one, as
 * GameConfigManager.activeLevel, then loads that scene asynchronously. The mode setters only
 * change activeLevelMode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Assets.Scripts.Managers;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using Assets.Scripts.Data;
using TMPro;

public class LevelManager : MonoBehaviour
{
    GameConfigManager _gameConfigManager;

    public List<GameObject> LevelPanelsWrappers;
    public GameObject loadingSlider;
    public Sprite colorLevelSprite;
    public Sprite colorTimeLevelSprite;
    public bool devMode;

    List<LevelEntity> levelEntities;
    // Start is called before the first frame update
    void Start()
    {
        levelEntities = new List<LevelEntity>();
        // Passing true includes inactive children, so buttons on hidden panels are collected too.
        LevelPanelsWrappers.ForEach(x => levelEntities.AddRange(x.GetComponentsInChildren<LevelEntity>(true)));
        _gameConfigManager = GameConfigManager.instance;

        SetActiveLevelsToPanels();
    }

    public void SetActiveLevelModeToColor()
    {
        _gameConfigManager.activeLevelMode = LevelMode.COLOR;
    }

    public void SetActiveLevelModeToMono()
    {
        _gameConfigManager.activeLevelMode = LevelMode.MONO;
    }
    
    public void SetActiveLevelModeToTime()
    {
        _gameConfigManager.activeLevelMode = LevelMode.COLOR_TIME;
    }
    

    public void SetActiveLevelsToPanels()
    {
        Dictionary<string, Level> savedLevels = _gameConfigManager.savedLevels.Data;

        foreach (var level in levelEntities)
        {
            // A button is unlocked exactly when a saved record exists for its key. Locked buttons
            // keep their authored look.
            if (savedLevels.ContainsKey(level.GenerateKey()) || devMode)
            {
                level.UnlockedLevel = true;

                SetButtonStyle(level.LevelMode, level);
            }
            else
            {
                level.UnlockedLevel = false;
            }
        }
    }

    protected void SetButtonStyle(LevelMode levelmode, LevelEntity level)
    {
        // Modes not listed here leave the button's look unchanged.
        switch (levelmode)
        {
            case LevelMode.COLOR:
                Image img = level.GetComponent<Image>();
                img.sprite = colorLevelSprite;
                img.color = Color.white;
                level.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                break;

            case LevelMode.MONO:
                level.GetComponent<Image>().color = Color.white;
                level.GetComponentInChildren<TextMeshProUGUI>().color = Color.black;
                break;

            case LevelMode.COLOR_TIME:
                Image image = level.GetComponent<Image>();
                image.sprite = colorTimeLevelSprite;
                image.type = Image.Type.Sliced;
                image.color = Color.white;
                level.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                break;
        }
    }

    public void LoadLevel()
    {
        // Reads the level from whichever UI object the EventSystem has selected, so that object
        // must carry a LevelEntity.
        LevelEntity lvlEntity = EventSystem.current.currentSelectedGameObject.GetComponent<LevelEntity>();

        if (lvlEntity.UnlockedLevel)
        {
            // A build index outside the build settings is only logged, and nothing loads.
            if (SceneManager.sceneCountInBuildSettings > lvlEntity.BuildIndex)
            {
                _gameConfigManager.activeLevelMode = lvlEntity.LevelMode;
                
                // Dictionary keys are unique, so at most one pair matches. With no match, the
                // default pair has a null Value.
                Level _level = _gameConfigManager.savedLevels.Data.SingleOrDefault(x => x.Key.Equals(lvlEntity.GenerateKey())).Value;
                if (_level == null)
                {
                    _level = new Level()
                    {
                        BuildIndex = lvlEntity.BuildIndex,
                        HighScore = 0,
                        LevelMode = lvlEntity.LevelMode,
                        UnlockedLevel = true,
                        HasCompletedLevel = false
                    };
                }

                // When found, this is the same Level object held in savedLevels.Data, so later
                // HighScore changes on activeLevel also show there.
                _gameConfigManager.activeLevel = _level;
                Debug.Log("Loading Level with build index: " + lvlEntity.BuildIndex + " and key" + lvlEntity.GenerateKey());

                StartCoroutine(MyUtils.LoadLevelAsync(lvlEntity.BuildIndex, loadingSlider));
            }
            else
            {
                Debug.Log($"Level with build index: {lvlEntity.BuildIndex} not found.");
            }
        }
    }

    IEnumerator LoadLevelAsync(int buildIndex)
    {
        return MyUtils.LoadLevelAsync(buildIndex, loadingSlider);
    }
}
