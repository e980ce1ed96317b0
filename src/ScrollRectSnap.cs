/*
 * Paged scroll view of level panels that snaps to the nearest page. Panel i sits at content x of
 * -i times the spacing measured between the first two panels. Each frame Update finds the panel
 * closest to the center marker. While not dragging, it eases the content toward that panel; while
 * dragging, it keeps only that panel active. A row of bullet characters highlights the current
 * page using TextMeshPro alpha tags.
 */
using System;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Managers;
using TMPro;
using UnityEngine;

public class ScrollRectSnap : MonoBehaviour
{
    public RectTransform panel;
    public RectTransform[] panels;
    public RectTransform center;
    public GameObject panelIndicatorPrefab;
    public GameObject panelIndicator;

    private float[] distance;
    private bool dragging = false;

    private int panelDistance;
    private int lastPanelNumber;
    private GameConfigManager _configManager;
    private int activePanelNumber;

    private void Start()
    {
        int amountOfPanels = panels.Length;
        distance = new float[amountOfPanels];
        // Needs at least two panels, and this one spacing is used for every page; panels at x 0
        // and 800 give 800.
        panelDistance = (int)Mathf.Abs(panels[1].anchoredPosition.x - panels[0].anchoredPosition.x);
        DisableAllPanels();

        //get the level from user preferences and mode for selecting the last played level panel
        _configManager = GameConfigManager.instance;
        var activeLevelMode = _configManager.activeLevelMode;

        // Requires at least one saved level in the active mode, because Max throws on an empty
        // sequence.
        int latestUnlockedLevelNumber = _configManager.savedLevels.Data.Values.Where(x => x.LevelMode.Equals(activeLevelMode)).Max(x => x.BuildIndex);

        // Integer division picks the page: build index 23 gives panel 2, and 9 gives panel 0.
        activePanelNumber = latestUnlockedLevelNumber / 10;

        CreateCounterPanelIndicators();
        SetIndicatorsForActivePanel(activePanelNumber);
        CenterAndEnablePanelNumber(activePanelNumber, activePanelNumber * -(panelDistance));
    }

    protected void CreateCounterPanelIndicators()
    {
        panelIndicator = Instantiate(panelIndicatorPrefab);
        panelIndicator.transform.SetParent(center.parent);

        RectTransform rect = panelIndicator.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.5f, 1);
        rect.anchorMax = new Vector2(0.5f, 1);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.localScale = Vector2.one;

        // Full panel width and 50 units tall, pinned to the top centre of the parent.
        rect.sizeDelta = new Vector2(this.panel.rect.size.x, 50);
        rect.localPosition = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;


    }

    protected void SetIndicatorsForActivePanel(int activePanelNumber)
    {
        char bulletPointChar = '•';
        char[] bulletPoints = new string(bulletPointChar, this.panels.Length).ToCharArray();
        StringBuilder newText = new StringBuilder();

        for (int i = 0; i < bulletPoints.Length; i++)
        {
            // With three panels and page 1 active, the text is a dim bullet, a full bullet and a
            // dim bullet; #FF is fully opaque and #22 nearly transparent.
            if (i == activePanelNumber)
            {
                //opaque / highlight the letter
                newText.Append("<alpha=#FF>");
                newText.Append(bulletPoints[i]);
            }
            else
            {
                //transparent / dim the letter
                newText.Append("<alpha=#22>");
                newText.Append(bulletPoints[i]);
            }
        }

        var textMeshPro = panelIndicator.GetComponent<TextMeshProUGUI>();
        textMeshPro.characterSpacing = 2f;
        textMeshPro.text = newText.ToString();
    }

    protected void DisableAllPanels()
    {

        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].gameObject.activeInHierarchy)
            {
                panels[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start, so on first enable the page and spacing are still 0
        // and panel 0 is centred at x 0. Later enables restore the page chosen in Start.
        CenterAndEnablePanelNumber(activePanelNumber, activePanelNumber * -(panelDistance));
    }

    void Update()
    {
        for (int i = 0; i < panels.Length; i++)
        {

            distance[i] = Mathf.Abs(center.transform.position.x - panels[i].transform.position.x);

        }

        float minDistance = Mathf.Min(distance);

        for (int i = 0; i < panels.Length; i++)
        {
            // On an exact tie the later panel wins, since the loop keeps overwriting.
            if (minDistance == distance[i])
            {
                lastPanelNumber = i;
            }


            if (!dragging)
            {
                LerpToPanel(lastPanelNumber * -(panelDistance), lastPanelNumber);
            }
        }

        if (dragging)
        {
            // While dragging, only the nearest panel stays active, so others hide as they move
            // away from the centre.
            DisableAllPanels();
            Debug.Log("last panel number" + lastPanelNumber);
            //make sure the panel is active
            if (!panels[lastPanelNumber].gameObject.activeInHierarchy)
            {
                panels[lastPanelNumber].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Centers and enables the specific panel at given position
    /// 
    /// </summary>
    /// <param name="panelIndex">the panel you want to enable and center</param>
    /// <param name="position">the position you want the panel to be at when it is enabled</param>
    private void CenterAndEnablePanelNumber(int panelIndex, int position)
    {
        Debug.Log("Enable panel with index: " + panelIndex + "in position: " + position);
        Vector2 newPanelPosition = new Vector2(position, panel.anchoredPosition.y);
        panel.anchoredPosition = newPanelPosition;
        // Only this panel is switched on; the other panels keep their current state.
        panels[panelIndex].gameObject.SetActive(true);

        //set the active panel indicator
        if (panelIndicator != null)
        {
            SetIndicatorsForActivePanel(panelIndex);
        }

    }

    private void LerpToPanel(int position, int panelIndex)
    {
        // Each call covers a fraction deltaTime × 10 of the remaining gap, about a sixth at 60
        // fps, so the content slows as it nears the target.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 10f);
        Vector2 newPanelPosition = new Vector2(newX, panel.anchoredPosition.y);
        panel.anchoredPosition = newPanelPosition;

        if (panelIndicator != null)
        {
            SetIndicatorsForActivePanel(panelIndex);
        }

    }

    public void StartDrag()
    {
        dragging = true;

    }

    public void StopDrag()
    {
        dragging = false;

    }
}
