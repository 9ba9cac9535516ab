/*
 * Lays out one map region: its background, its level buttons, or a bottom or top cap. UpdateRegion
 * sets the region index and mode, and gives each LevelButton a global level number. It picks the
 * sprite from MapControl's shared region config. Every frame, Update checks the mode, and a cap
 * region clamps the shared scroll view so its marker stays within a fixed world height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class BlockRegionControl : MonoBehaviour
{

    public Text numberText;
    public int index = 0;
    public List<Button> levelButtons;
    public Image bckImage;
    public Sprite comingSoonSprite;
    public RectTransform top;
    public RectTransform bottom;
    public GameObject levelButtonsContainer;
    public GameObject comingSoonPanel;

    /// <summary>
    /// UpdateRegion sets this mode and Update reads it each frame to pick the edge check; Neither
    /// runs no check.
    /// </summary>
    TopOrBottom topOrBottom;

    // Use this for initialization
    void Start()
    {
        top.gameObject.SetActive(false);
        bottom.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        if (topOrBottom == TopOrBottom.Bottom)
        {
            CheckIfHittedBottom();
        }

        else if (topOrBottom == TopOrBottom.Top)
        {
            CheckIfHittedTop();
        }
    }

    public void CheckIfHittedTop()
    {
        // When the marker drops below 5.5 world units, scrolling stops and the content rises one
        // unit per step. The marker is a child, so it rises too, which ends the loop.
        if (top.transform.position.y < 5.5f)
        {
            Debug.Log("Hitting Top!");
            MapControl.instance.scrollRect.StopMovement();

            var contentRectTransf = MapControl.instance.ContentScrollView.GetComponent<RectTransform>();
            while (top.transform.position.y < 5.5f)
            {
                contentRectTransf.localPosition += Vector3.up;
            }
            
        }
    }

    public void CheckIfHittedBottom()
    {
        // This mirrors the top check: the content moves down until the marker is at or below -5.5.
        if (bottom.transform.position.y > -5.5f)
        {
            Debug.Log("Hitting Bottom!");
            MapControl.instance.scrollRect.StopMovement();

            var contentRectTransf = MapControl.instance.ContentScrollView.GetComponent<RectTransform>();
            while (bottom.transform.position.y > -5.5f)
            {
                contentRectTransf.localPosition += Vector3.down;
            }
        }
    }

    // This method is used to define how the region will look
    public void UpdateRegion(int i, TopOrBottom itIsTopOrBottom = TopOrBottom.Neither)
    {
        numberText.text = string.Empty;
        index = i;
        SetupLevelButtons();
        topOrBottom = itIsTopOrBottom;

        // Here we get the corresponding background image based on the region index
        int bckImageIndex = Mathf.Abs((i % MapControl.instance.regionsConfig.Length));
        bckImage.sprite = MapControl.instance.regionsConfig[bckImageIndex].bckSprite;
         
        // Index -1 is the cap below the first region: it shows only the bottom marker and uses the
        // dedicated bottom sprite.
        if (i == -1)
        {
            topOrBottom = TopOrBottom.Bottom;
            bottom.gameObject.SetActive(true);
            top.gameObject.SetActive(false);
            levelButtonsContainer.SetActive(false);
            comingSoonPanel.SetActive(false);
            bckImage.sprite = MapControl.instance.regionBottom.bckSprite;
        }

        else if (i == MapControl.instance.NumTotalRegions)
        {
            // The top cap sits one past the last real region and shows the coming-soon panel and
            // sprite at unit scale.
            topOrBottom = TopOrBottom.Top;
            bottom.gameObject.SetActive(false);
            top.gameObject.SetActive(true);
            levelButtonsContainer.SetActive(false);
            comingSoonPanel.SetActive(true);
            bckImage.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            bckImage.sprite = comingSoonSprite;
        }

        else
        {
            topOrBottom = TopOrBottom.Neither;
            bottom.gameObject.SetActive(false);
            top.gameObject.SetActive(false);
            levelButtonsContainer.SetActive(true);
            comingSoonPanel.SetActive(false);
        }


    }

    public void SetupLevelButtons()
    {
        // Config level buttons for this region
        for (int j = 0; j < levelButtons.Count; j++)
        {
            // Level numbers are global and 1-based: with 5 buttons, region 2 gets levels 11 to 15.
            levelButtons[j].GetComponent<LevelButton>().Initialize(this.index * levelButtons.Count + j + 1);
        }
    }


}
