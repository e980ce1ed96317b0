/*
 * Picks a colour palette for the active level and colours the player and the destroyable parts of
 * each rotatable. Awake collects every object tagged rotatable with the Colorables beneath it,
 * counts them, starts the timed recolouring coroutine and, when changeColorByTime is set, shows
 * the time slider and animates it. Start picks the palette from the level mode, then colours the
 * player before the destroyables, because destroyables copy the player's colour. The first
 * eligible destroyable of each rotatable always takes the player's colour, and outside the two
 * colour modes colours are set only once.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Managers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ColorChangerController : MonoBehaviour
{
    /// <summary>
    /// Index of the chosen palette within the loaded set; MONO mode leaves it unchanged.
    /// </summary>
    private int activePallet = 1;
    private ColorPalletsJson colorPalletes;


    /// <summary>
    /// Modes in which colours may change again after the first colouring.
    /// </summary>
    private HashSet<LevelMode> validLevelModesForColors = new HashSet<LevelMode>{ LevelMode.COLOR, LevelMode.COLOR_TIME };

    /// <summary>
    /// Count of active Colorables of any tag found under rotatables in Awake; this class does not
    /// update it later.
    /// </summary>
    public int destroyablesCount;

    public List<GameObject> colorables;

    public Colorable playerColorable;

    public IList<string> currentPallet;

    public bool changeColorByTime = false;

    public float changeColorEverySeconds = 1;

    /// <summary>
    /// Chance for each eligible destroyable after the first to copy the player's colour; at 0.5,
    /// about half of them match.
    /// </summary>
    [Range(0, 1)] public float chanceForSameColorWithPlayer = 0.5f;

    public bool devmode = false;

    [SerializeField]
    private GameObject slider;

    private TimeSlider timeSlider;

    private GameConfigManager _gameConfigManager;

    /// <summary>
    /// Maps each rotatable to the Colorables found under it in Awake; the arrays are not refreshed
    /// afterwards.
    /// </summary>
    private Dictionary<GameObject, Colorable[]> destroyables;

    /// <summary>
    /// Once set, colour changes are refused outside the colour modes unless devmode is on.
    /// </summary>
    private bool hasSettedDestroyablesColorsAtLeastOneTime = false;

    public int GetActivePallet()
    {
        return activePallet;
    }

    public void SetActivePallet(int value)
    {
        activePallet = value;
    }

    private void Awake()
    {
        _gameConfigManager = GameConfigManager.instance;
        colorables = GameObject.FindGameObjectsWithTag(Tags.ROTATABLE).ToList();

        destroyables = new Dictionary<GameObject, Colorable[]>();

        // slider has to be assigned and carry a TimeSlider, or Awake stops here.
        timeSlider = slider.GetComponent<TimeSlider>();

        colorables.ForEach(x => {
            destroyables.Add(x, x.GetComponentsInChildren<Colorable>());
        });
       
        destroyablesCount = destroyables.Sum(x => x.Value.Length);

        // Its loop is entered only when changeColorByTime is already true at this point.
        StartCoroutine(DestroyablesColorSwifter());

        if (changeColorByTime && !timeSlider.gameObject.activeInHierarchy)
        {
            timeSlider.gameObject.SetActive(true);
            StartCoroutine(UpdateColorSwifterProgress());
        } 
    }

    void Start() {
        SetCurrentColorPalleteBasedOnSelectedLevelMode();
        ResetGameplayColors();
    }

    public void SetCurrentColorPalleteBasedOnSelectedLevelMode()
    {
        if (!devmode)
        {
            // COLOR, COLOR_TIME and any other mode pick a random palette; MONO uses only white and
            // black.
            switch (_gameConfigManager.activeLevel.LevelMode)
            {
                case LevelMode.COLOR:
                    colorPalletes = new ColorPalletes().GetColorPalletes();
                    // The integer overload excludes the upper bound: with four palettes the index
                    // is 0 to 3, and at least one palette must exist.
                    activePallet = UnityEngine.Random.Range(0, colorPalletes.pallets.Count);
                    currentPallet = colorPalletes.pallets[activePallet];
                    break;

                case LevelMode.COLOR_TIME:
                    colorPalletes = new ColorPalletes().GetColorPalletes();
                    activePallet = UnityEngine.Random.Range(0, colorPalletes.pallets.Count);
                    currentPallet = colorPalletes.pallets[activePallet];
                    break;

                case LevelMode.MONO:
                    currentPallet = new[] { "#FFFFFF", "#000000" }.ToList();
                    break;

                default:
                    colorPalletes = new ColorPalletes().GetColorPalletes();
                    activePallet = UnityEngine.Random.Range(0, colorPalletes.pallets.Count);
                    currentPallet = colorPalletes.pallets[activePallet];
                    break;
            }
        } else
        {
            colorPalletes = new ColorPalletes().GetColorPalletes();
            activePallet = UnityEngine.Random.Range(0, colorPalletes.pallets.Count);
            currentPallet = colorPalletes.pallets[activePallet];
        }
    }

    public void SetDestoyablesColor()
    {

        if (IsValidColorChangingOperation())
        {

            foreach (var rotatable in colorables)
            {

                // Linear search that throws unless exactly one key equals the rotatable, which
                // holds for the objects gathered in Awake.
                Colorable[] destroyableColorables = destroyables.Single(x => x.Key.Equals(rotatable)).Value;

                // A rotatable with no Colorables is hidden, and the loop below then has nothing to
                // colour.
                if (destroyableColorables.Length == 0)
                {
                    rotatable.SetActive(false);
                }
                
                var playerColorSetted = false;
                foreach (var destroyableColorable in destroyableColorables)
                {
                    // Only the two destroyable tags qualify; the retag below turns a color-time
                    // destroyable into a plain destroyable at its first recolouring.
                    bool isValidColorable = destroyableColorable.tag.Equals(Tags.DESTROYABLE) || destroyableColorable.tag.Equals(Tags.DESTROYABLE_COLOR_TIME);
                    if (isValidColorable && destroyableColorable.isActiveAndEnabled)
                    {

                        float randoValue = UnityEngine.Random.Range(0f, 1f);
                        // The roll is drawn for each eligible destroyable, including the first
                        // one, which matches the player anyway.
                        var sameColorWithPlayer = randoValue < chanceForSameColorWithPlayer;

                        var randoColor = GetRandomColorFromActivePallete();
                        destroyableColorable.tag = Tags.DESTROYABLE;

                        // With three eligible destroyables at a chance of 0.5, the first always
                        // matches the player and the other two match only when their roll is under
                        // 0.5; in devmode all three match.
                        if(!playerColorSetted || sameColorWithPlayer || devmode)
                        {
                            randoColor = playerColorable.ActiveColor;
                            playerColorSetted = true;
                        }

                        destroyableColorable.ActiveColor = randoColor;
                        SpriteRenderer spriteRenderer = destroyableColorable.GetComponent<SpriteRenderer>();
                        spriteRenderer.color = randoColor;
                    }
                    
                }               
            }

            hasSettedDestroyablesColorsAtLeastOneTime = true;
        }
    }

    public bool IsValidColorChangingOperation()
    {
        // devmode always allows; COLOR and COLOR_TIME always allow; any other mode, such as MONO,
        // allows only until destroyables are first coloured, so Start's call passes and later
        // calls do nothing.
        return !devmode ? validLevelModesForColors.Contains(_gameConfigManager.activeLevel.LevelMode) ||
                        !hasSettedDestroyablesColorsAtLeastOneTime :
                        true; //In devmode the chances are free ;) 
        
    }

    public void ResetGameplayColors()
    {
        SetPlayerColor();
        SetDestoyablesColor();
    }

    public void SetPlayerColor()
    {
        if (IsValidColorChangingOperation())
        {
            // Has to run after the palette is chosen; MONO gives a white player, any other mode a
            // random palette colour.
            Color color = (_gameConfigManager.activeLevel.LevelMode.Equals(LevelMode.MONO)) ? MyUtils.GetColorFromHexColor("#FFFFFF") : GetRandomColorFromActivePallete();
            playerColorable.ActiveColor = color;
            // Expects the player's sprite under its first child.
            SpriteRenderer spriteRenderer = playerColorable.transform.GetChild(0).GetComponentInChildren<SpriteRenderer>();
            spriteRenderer.color = color;
        }
    }

    public Color GetRandomColorFromActivePallete()
    {
        // Every palette entry has an equal chance; the upper bound is excluded, so the index
        // always stays within the palette.
        var hexColor = currentPallet[UnityEngine.Random.Range(0, currentPallet.Count)];
        return MyUtils.GetColorFromHexColor(hexColor);
    }

    IEnumerator DestroyablesColorSwifter()
    {
        
        // Waits first: Start gives the first colours, once the palette is picked.
        while (changeColorByTime)
        {
            // Waits before each recolouring, so a change of changeColorEverySeconds takes effect
            // from the next wait.
            yield return new WaitForSeconds(changeColorEverySeconds);
            SetDestoyablesColor();
        }
           
    }

    IEnumerator UpdateColorSwifterProgress()
    {

        while (changeColorByTime && timeSlider.activeTime < changeColorEverySeconds)
        {
            float activeTime = timeSlider.activeTime + Time.deltaTime;
            // With changeColorEverySeconds 2 and one second elapsed, activeTime is 1 and the
            // progress is 0.5.
            float percent = activeTime / changeColorEverySeconds;

            timeSlider.SetProgress(percent);
            timeSlider.activeTime = activeTime;
            yield return null;
        }

        // A full interval has passed, so the slider starts again from empty.
        timeSlider.activeTime = 0;
        timeSlider.SetProgress(0);
        // Restarts only while colours change by time; a new coroutine whose loop cannot run would
        // restart itself without yielding.
        if (changeColorByTime) StartCoroutine(UpdateColorSwifterProgress());

    }
}
