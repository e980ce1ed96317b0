/*
 * Builds the tutorial text for the active mode by cloning a template row under a panel, one row
 * per instruction, each placed further down. The rows are always built. The canvas is shown, and
 * the game paused, only for the level at build index 1 that has not yet been completed.
 * DisableTutorialPanel restores the hidden UI and normal time.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialManager : MonoBehaviour
{
    GameConfigManager _gameConfigManager;
    public GameObject _instructionsWrapper;
    public GameObject _canvas;
    public GameObject _panel;
    private GameObject[] _removableUI;

    /// <summary>
    /// Row counter starting at 1, so the first clone sits one margin below the template.
    /// </summary>
    int instructions = 1;

    // Start is called before the first frame update
    void Start()
    {
         _gameConfigManager = GameConfigManager.instance;
         // Cached before hiding, since tag lookup finds only active objects.
         _removableUI = GameObject.FindGameObjectsWithTag(Tags.REMOVEABLE_UI);

        CreateTutorialPanel();

        Level _level = _gameConfigManager.activeLevel;
        // Only the level at build index 1 shows the tutorial, and only until it has been
        // completed.
        if (_level.BuildIndex == 1 && !_level.HasCompletedLevel)
        {
            EnableTutorialPanel();
        }
    }

    public void EnableTutorialPanel()
    {
        MyUtils.DisableObjects(_removableUI);

        _canvas.SetActive(true);
        // Timescale 0 freezes scaled-time code, but unscaled loops such as
        // ColorCanvasLerpController keep animating.
        Time.timeScale = 0f;
    }

    public void DisableTutorialPanel()
    {
        MyUtils.EnableObjects(_removableUI);

        _canvas.SetActive(false);
        Time.timeScale = 1f;
    }

    public void CreateTutorialPanel()
    {

        // Switches on activeLevelMode, not activeLevel.LevelMode. Any other mode gets no rows.
        switch (_gameConfigManager.activeLevelMode)
        {
            case LevelMode.COLOR:
                CreateTutorialForColor();
                break;

            case LevelMode.COLOR_TIME:
                CreateTutorialForColorTime();
                break;

            case LevelMode.MONO:
                CreateTutorialForMono();
                break;
        }


    }


    protected void CreateTutorialForColor()
    {
        CreateNewInstruction("Try to strike same coloured parts", Color.white, Color.clear, 380f, true);
        CreateNewInstruction("Do not touch other colours", Color.white, Color.clear, 380f, true);
        CreateNewInstruction("Reach the center", Color.white, Color.clear, 380f, true);
    }

    protected void CreateTutorialForColorTime()
    {
        // TextMeshPro renders the color tags as rich text.
        CreateNewInstruction("Striking the same colour earns you <color=#49edc6>2 seconds</color>", Color.white, Color.clear, 380f, true);
        CreateNewInstruction("Striking the wrong colour will cost you <color=#ed5149>4 seconds</color>", Color.white, Color.clear, 380f, true);
        CreateNewInstruction("Do not run out of time", Color.white, Color.clear, 380f, true);
    }

    protected void CreateTutorialForMono()
    {
        CreateNewInstruction("Strike only WHITE coloured parts", Color.white, Color.clear, 380f, true);
        CreateNewInstruction("Avoid <color=#000000>BLACK</color> coloured parts", Color.white, Color.clear, 380f, true);
        CreateNewInstruction("Reach the center", Color.white, Color.clear, 380f, true);
    }

    protected void CreateNewInstruction(string text, Color textColor, Color BgColor, float margin = 380f, bool asciiBullet = true)
    {
        string bulletPoint = asciiBullet ? "• " : string.Empty;

        GameObject _clonedInstructions = Instantiate(_instructionsWrapper);

        TextMeshProUGUI tmpro = _clonedInstructions.GetComponentInChildren<TextMeshProUGUI>();

        RectTransform clonedRT = _clonedInstructions.GetComponent<RectTransform>();
        RectTransform originRT = _instructionsWrapper.GetComponent<RectTransform>();

        // SetParent keeps world position by default, so the layout values are copied from the
        // template again below.
        _clonedInstructions.transform.SetParent(_panel.transform);

        clonedRT.anchorMax  = originRT.anchorMax;
        clonedRT.anchorMin  = originRT.anchorMin;
        clonedRT.position   = originRT.position;
        // localPosition is set after position and overrides it.
        clonedRT.localPosition = originRT.localPosition;
        clonedRT.localScale = originRT.localScale;
        clonedRT.offsetMax = originRT.offsetMax;
        clonedRT.offsetMin = originRT.offsetMin;

        _clonedInstructions.transform.localScale = _instructionsWrapper.transform.localScale;

        // Rows stack by margin times the counter. With 380, the three rows sit 380, 760 and 1140
        // units below the template.
        clonedRT.anchoredPosition = new Vector2(originRT.anchoredPosition.x, originRT.anchoredPosition.y - margin * instructions);
        tmpro.text = bulletPoint + text;
        tmpro.color = textColor;
        // The counter is never reset, so calling CreateTutorialPanel again would add rows below
        // the existing ones.
        instructions++;

        // A clear background leaves only the text visible. The clone's root must have an Image
        // component.
        _clonedInstructions.GetComponent<UnityEngine.UI.Image>().color = BgColor;
    }
}
