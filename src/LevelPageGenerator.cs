using UnityEngine;

/// <summary>
/// Builds level-selection pages as children of this object, each holding a grid of ButtonPrefab
/// instances.
/// </summary>
public class LevelPageGenerator : MonoBehaviour
{

    private float newX;
    private float newY;

    public GameObject ButtonPrefab;
    public int LevelsToEachPage = 9;
    public int divideLevelToRows = 3;
    public float topMargin = 150f;
    public float leftMargin = -150f;
    void Awake()
    {
        int numberOfLevels = 20;

        // Integer division, so a partial last page is not generated: 20 levels at 9 per page gives
        // 2 pages.
        int levelPagesToGenerate = numberOfLevels / LevelsToEachPage;

        // Pages are numbered from 1, matching the LevelsPage_ name.
        for (int i = 1; i <= levelPagesToGenerate; i++)
        {
            GeneratePanel(i);
        }

    }

    //creates a gameobject with which contains levels buttons
    void GeneratePanel(int page)
    {
        //new game object with corresponding positions
        Vector3 pagePositions = Vector3.zero;
        GameObject panel = new GameObject();
        GameObject cPanel = Instantiate(panel, pagePositions, Quaternion.identity);
        Destroy(panel);
        cPanel.name = string.Format("LevelsPage_{0}", page);
        cPanel.transform.SetParent(transform, true);
        // Reset after parenting so the page sits at the parent's origin at unit scale, whatever
        // the parent's world transform is.
        cPanel.transform.localPosition = Vector2.zero;
        cPanel.transform.localScale = Vector2.one;
        GenerateLevelButton(cPanel);
    }

    //generate button grid for each Parent
    void GenerateLevelButton(GameObject parent)
    {
        // newX and newY are fields shared by every page, so each grid restarts from the margins.
        newX = leftMargin;
        newY = topMargin;
        int levelCountVertical = 0;

        // Buttons are numbered 1..LevelsToEachPage on every page, so button names repeat across
        // pages.
        for (int i = 1; i <= LevelsToEachPage; i++)
        {
            //create a new row after each multiple of divideLevelToRows
            if ((i - 1) % divideLevelToRows == 0)
            {
                // Reached on the first index of each row (1, 4, 7 by default); each row sits
                // topMargin below the one before.
                // divideLevelToRows must be nonzero or the modulo throws.
                newX = leftMargin;
                newY = newY - (levelCountVertical > 0 ? topMargin : 0);
                Vector2 pos = new Vector2(newX, newY);
                GameObject cButton = Instantiate(ButtonPrefab, pos, Quaternion.identity);
                cButton.transform.SetParent(parent.transform, true);
                cButton.name = string.Format("Level_{0}", i);
                // Set after parenting so pos is relative to the page, not to the world.
                cButton.transform.localPosition = pos;
                levelCountVertical++;
                continue;
            }
            else
            {
                //continue the next column, topMargin to the right in the same row
                newX += topMargin;

                Vector2 pos = new Vector2(newX, newY);
                GameObject cButton = Instantiate(ButtonPrefab, pos, Quaternion.identity);
                cButton.transform.SetParent(parent.transform, true);
                cButton.name = string.Format("Level_{0}", i);
                cButton.transform.localPosition = pos;
            }
        }
    }
}
