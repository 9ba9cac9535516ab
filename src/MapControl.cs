/*
 * Builds a vertically scrolling level map from a pool of five region blocks and recycles them as
 * the player scrolls. Start calls InitMap, which stacks two blocks above and two below a central
 * block whose region comes from the last unlocked level. Each LateUpdate finds the pooled block
 * nearest the world origin. When that block changes, the other four are moved one and two block
 * heights above and below it, and their region indices are set relative to it. The avatar follows
 * through a zero-delay Invoke, and Start opens at most one end-of-map, reward or rating pop-up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapControl : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake. A second MapControl destroys its own GameObject.
    /// </summary>
    public static MapControl instance = null;

    [System.Serializable]
    public class RegionClass
    {
        public Sprite bckSprite;
    }

    public enum RegionType
    {
        Normal,
        River
    }

    /// <summary>
    /// Integer division of total levels by the pool size. For example, 100 levels / 5 gives 20, and
    /// 103 levels also gives 20 because the remainder is dropped.
    /// </summary>
    public int NumTotalRegions
    {
        get
        {
            return AppConfig.totalGameLevels / numContainers;
        }
    }

    public GameObject blockRegion;
    public GameObject ContentScrollView;
    public ScrollRect scrollRect;

    /// <summary>
    /// Region the map centres on. Awake sets it, and RecenterMap reuses it, so recentering always
    /// returns to the player's region and not to the region currently on screen.
    /// </summary>
    private int currentRegionIndex;
    /// <summary>
    /// Size of the block pool, also used as the divisor in NumTotalRegions and Awake. The wrap
    /// logic in GetNextPart and GetPreviousPart assumes blockRegionsList holds exactly this many
    /// entries.
    /// </summary>
    private int numContainers = 5;

    public Image CenterSprite;

    public Transform avatarImage;
    public Transform currentPosAvatar;
    public Transform prevPosAvatar;

    [HideInInspector] public Transform currentLevelButton;

    private GameObject centralBlockRegion;
    private GameObject above1BlockRegion;
    private GameObject above2BlockRegion;
    private GameObject below1BlockRegion;
    private GameObject below2BlockRegion;

    /// <summary>
    /// Pool in creation order: index 0 is the centre, 1 and 2 sit above it, 3 and 4 below it.
    /// Entries never move within the list; only their positions and region assignments change.
    /// </summary>
    private List<GameObject> blockRegionsList;

    public int closestContainerId;
    public GameObject closestContainer;
    public int previous1Id;
    public int previous2Id;
    public int next1Id;
    public int next2Id;

    private float timeToRecenter;

    public RegionClass[] regionsConfig;
    public RegionClass regionBottom;

    public Sprite[] houseSprites;

    public LevelPopUp levelPopUp;
    public StarPopUp starPopUp;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject); // Destroy current map control if there is already an instance.
        }

        // Integer division groups five levels per region. Levels 0 to 4 map to region 0, and level
        // 12 maps to region 2.
        currentRegionIndex = UserManager.lastLevelUnlocked / numContainers;

        // The banner is hidden here and shown again at the end of Start, after the map and pop-ups
        // are set up.
        AdsManager.HideBanner();
    }

    /// <summary>
    /// The index is assigned before activation, so it is already in place when the pop-up becomes
    /// active.
    /// </summary>
    public void ShowLevelPopUp(int lvlIndex)
    {
        levelPopUp.levelIndex = lvlIndex;
        levelPopUp.gameObject.SetActive(true);
    }

    private void Start()
    {
        // Time.timeScale is global and persists across scene loads, so it is reset here so the map
        // runs at normal speed.
        Time.timeScale = 1.0f;
        blockRegionsList = new List<GameObject>();
        InitMap();

        // Recorded after the pool exists, so LateUpdate reacts only to later changes of the
        // nearest block.
        closestContainerId = GetClosestFarmContainer();

        RectTransform contentScrollViewRect = ContentScrollView.GetComponent<RectTransform>();
        // Adds 500 units to the content height on top of its authored size.
        contentScrollViewRect.sizeDelta = new Vector2(contentScrollViewRect.sizeDelta.x, contentScrollViewRect.sizeDelta.y + 500);

        avatarImage.GetChild(0).GetComponent<Image>().sprite = UserManager.GetUserAvatar();

        // The if/else chain guarantees at most one of these pop-ups per map load. The end-of-map
        // message takes priority over the star reward, which takes priority over the rating
        // request.
        if (GameController.reachedAndCompletedLastLevel)
        {
            PopUpMessageManager.OpenMessagePanel(true, "Congratulations, you completed the last level of Word Farm! But don't worry, there will be more fun levels soon!", null, null, PanelMessage.MessageType.EndOfMap);
        }
        else if(GameController.regionCompletedWaitingForReward)
        {
            starPopUp.gameObject.SetActive(true);
        }
        else if(GameController.WaitingForRateUs)
        {
            // The flag is cleared before the panel opens, so the rating prompt is shown only once
            // for each time the flag is set.
            GameController.WaitingForRateUs = false;
            PopUpMessageManager.OpenMessagePanel(true, "Are you having fun? Please rate this game to help us!", null, null, PanelMessage.MessageType.RateUs);
        }

        AdsManager.ReloadAndShowBanner();
    }

    public Sprite defaultImageButton;
    public Sprite currentImageButton;
    public Sprite lockedImageButton;
    public Sprite startImageButton; // Sprite for the first level of the game.

    private void LateUpdate()
    {
        int closest = GetClosestFarmContainer();
        if (closestContainerId != closest)
        {
            // checking if an update is already in progress
            if (timeToRecenter > 0.0f) return;

            //recenter containers
            closestContainerId = closest;
            // "Previous" and "next" are neighbours in the pool, with wrap-around. For closest = 0:
            // previous1 = 4, previous2 = GetPreviousPart(-1) = -2 + 5 = 3, next1 = 1, next2 = 2.
            // For closest = 4: previous1 = 3, previous2 = 2, next1 = 0, next2 = GetNextPart(5) =
            // 1.
            previous1Id = GetPreviousPart(closestContainerId);
            previous2Id = GetPreviousPart(closestContainerId - 1);
            next1Id = GetNextPart(closestContainerId);
            next2Id = GetNextPart(closestContainerId + 1);

            closestContainer = blockRegionsList[closestContainerId];

            // Previous blocks go above (+1 and +2 heights) and next blocks go below, measured from
            // the nearest block. Every offset uses the central block's height, so all blocks are
            // treated as the same size.
            blockRegionsList[previous1Id].GetComponent<RectTransform>().anchoredPosition =  new Vector2(0, centralBlockRegion.GetComponent<RectTransform>().rect.height) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;
            blockRegionsList[previous2Id].GetComponent<RectTransform>().anchoredPosition =  new Vector2(0, centralBlockRegion.GetComponent<RectTransform>().rect.height * 2.0f) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;
            blockRegionsList[next1Id].GetComponent<RectTransform>().anchoredPosition =  new Vector2(0, -centralBlockRegion.GetComponent<RectTransform>().rect.height) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;
            blockRegionsList[next2Id].GetComponent<RectTransform>().anchoredPosition =  new Vector2(0, -centralBlockRegion.GetComponent<RectTransform>().rect.height * 2.0f) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;

            // The new centre's region comes from the nearest block itself. Blocks above get +1 and
            // +2 and blocks below get -1 and -2, so region numbers grow upward.
            int centerRegionIndex = blockRegionsList[closestContainerId].GetComponent<BlockRegionControl>().index;

            blockRegionsList[previous1Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex + 1, TopOrBottom.Neither);
            blockRegionsList[previous2Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex + 2, TopOrBottom.Neither);
            blockRegionsList[next1Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex - 1, TopOrBottom.Neither);
            blockRegionsList[next2Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex - 2, TopOrBottom.Neither);
            blockRegionsList[closestContainerId].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex, TopOrBottom.Neither);


            // Invoke calls the method by name, so renaming UpdatePositionAvatar requires changing
            // this string too.
            Invoke("UpdatePositionAvatar", 0.0f);
        }
    }
    /// <summary>
    /// Repeats the LateUpdate layout, but the centre region is taken from currentRegionIndex
    /// instead of the block's own index. The view then scrolls back to the current level button.
    /// </summary>
    public void RecenterMap()
    {
        int centerRegionIndex = currentRegionIndex;

        closestContainerId = GetClosestFarmContainer();
        previous1Id = GetPreviousPart(closestContainerId);
        previous2Id = GetPreviousPart(closestContainerId - 1);
        next1Id = GetNextPart(closestContainerId);
        next2Id = GetNextPart(closestContainerId + 1);

        blockRegionsList[previous1Id].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, centralBlockRegion.GetComponent<RectTransform>().rect.height) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;
        blockRegionsList[previous2Id].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, centralBlockRegion.GetComponent<RectTransform>().rect.height * 2.0f) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;
        blockRegionsList[next1Id].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -centralBlockRegion.GetComponent<RectTransform>().rect.height) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;
        blockRegionsList[next2Id].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -centralBlockRegion.GetComponent<RectTransform>().rect.height * 2.0f) + blockRegionsList[closestContainerId].GetComponent<RectTransform>().anchoredPosition;

        blockRegionsList[closestContainerId].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex, TopOrBottom.Neither);
        blockRegionsList[previous1Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex + 1, TopOrBottom.Neither);
        blockRegionsList[previous2Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex + 2, TopOrBottom.Neither);
        blockRegionsList[next1Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex - 1, TopOrBottom.Neither);
        blockRegionsList[next2Id].GetComponent<BlockRegionControl>().UpdateRegion(centerRegionIndex - 2, TopOrBottom.Neither);

        CenterOnCurrentButton();
        Invoke("UpdatePositionAvatar", 0.0f);
    }

    /// <summary>
    /// Moves the content one local unit per step, opposite to the side of zero the button is on. It
    /// repeats until the button's world y reaches or passes 0. A button exactly at 0 causes no
    /// movement.
    /// </summary>
    public void CenterOnCurrentButton()
    {
        RectTransform target = ContentScrollView.GetComponent<RectTransform>();

        if (currentLevelButton.position.y > 0)
        {
            while (currentLevelButton.position.y > 0)
            {
                target.localPosition += Vector3.down;
            }
        }
        else if (currentLevelButton.position.y < 0)
        {
            while (currentLevelButton.position.y < 0)
            {
                target.localPosition += Vector3.up;
            }
        }
    }

    /// <summary>
    /// The central block must be created first, because every other block reads its rect height and
    /// anchored position. The order of the Add calls fixes the pool indices that LateUpdate and
    /// RecenterMap rely on.
    /// </summary>
    public void InitMap()
    {
        centralBlockRegion = Instantiate(blockRegion, ContentScrollView.transform);
        centralBlockRegion.GetComponent<BlockRegionControl>().UpdateRegion(currentRegionIndex, TopOrBottom.Neither);
        blockRegionsList.Add(centralBlockRegion);

        above1BlockRegion = Instantiate(blockRegion, ContentScrollView.transform);
        above1BlockRegion.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, centralBlockRegion.GetComponent<RectTransform>().rect.height) + centralBlockRegion.GetComponent<RectTransform>().anchoredPosition;
        above1BlockRegion.GetComponent<BlockRegionControl>().UpdateRegion(currentRegionIndex + 1, TopOrBottom.Neither);
        blockRegionsList.Add(above1BlockRegion);

        above2BlockRegion = Instantiate(blockRegion, ContentScrollView.transform);
        above2BlockRegion.GetComponent<RectTransform>().anchoredPosition =  new Vector2(0, centralBlockRegion.GetComponent<RectTransform>().rect.height * 2.0f) + centralBlockRegion.GetComponent<RectTransform>().anchoredPosition;
        above2BlockRegion.GetComponent<BlockRegionControl>().UpdateRegion(currentRegionIndex + 2, TopOrBottom.Neither);
        blockRegionsList.Add(above2BlockRegion);

        below1BlockRegion = Instantiate(blockRegion, ContentScrollView.transform);
        below1BlockRegion.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -centralBlockRegion.GetComponent<RectTransform>().rect.height) + centralBlockRegion.GetComponent<RectTransform>().anchoredPosition;
        below1BlockRegion.GetComponent<BlockRegionControl>().UpdateRegion(currentRegionIndex - 1, TopOrBottom.Neither);
        blockRegionsList.Add(below1BlockRegion);

        below2BlockRegion = Instantiate(blockRegion, ContentScrollView.transform);
        below2BlockRegion.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -centralBlockRegion.GetComponent<RectTransform>().rect.height * 2.0f) + centralBlockRegion.GetComponent<RectTransform>().anchoredPosition;
        below2BlockRegion.GetComponent<BlockRegionControl>().UpdateRegion(currentRegionIndex - 2, TopOrBottom.Neither);
        blockRegionsList.Add(below2BlockRegion);

        // Moving the avatar to the end of its parent's child list makes it draw after its
        // siblings.
        avatarImage.SetAsLastSibling();
        CenterOnCurrentButton();
        Invoke("UpdatePositionAvatar", 0.0f);
    }

    /// <summary>
    /// Handles a single wrap only, so fromId must lie between -1 and 8. For example, 4 wraps to 0
    /// and 5 wraps to 1.
    /// </summary>
    private int GetNextPart(int fromId) // If the current container is already the last one, return the first one of the pool.
    {
        int target = fromId + 1;
        if (target >= numContainers)
        {
            target = target - numContainers;
        }
        return target;
    }
    /// <summary>
    /// Handles a single wrap only. For example, 0 becomes 4, and -1 becomes -2 + 5 = 3.
    /// </summary>
    private int GetPreviousPart(int fromId) // If the current container is already the first one, return the last one of the pool.
    {
        int target = fromId - 1;
        if (target < 0)
        {
            target = numContainers + target;
        }
        return target;
    }
    /// <summary>
    /// Adds an offset and wraps once in either direction. For example, (3, 4) gives 7, which wraps
    /// to 2, and (1, -3) gives -2, which wraps to 3.
    /// </summary>
    private int GetFarmContainerIdBySumRest(int fromId, int value)
    {
        int target = fromId + value;
        if (target < 0)
        {
            target = numContainers + target;
        }
        else if (target >= numContainers)
        {
            target = target - numContainers;
        }
        return target;
    }
    /// <summary>
    /// Measures each block's world position against the world origin. Because the comparison is
    /// strict, a tie keeps the lower pool index.
    /// </summary>
    private int GetClosestFarmContainer()
    {
        int closest = 0;
        float closestDist = Mathf.Infinity;

        for (int i = 0; i < numContainers; i++)
        {
            float dist = Vector2.Distance(blockRegionsList[i].GetComponent<RectTransform>().position, new Vector3(0, 0, 0));
            if (dist < closestDist)
            {
                closestDist = dist;
                closest = i;
            }
        }
        return closest;
    }

    public void UpdatePositionAvatar()
    {
        // Copies the world position of the marker currentPosAvatar onto the avatar.
        avatarImage.position = currentPosAvatar.position;
    }

    public void LoadMainHomeMenu()
    {
        // The scene is loaded by name, so it must exist under that name in the build's scene list.
        SceneManager.LoadScene("MainMenu");
    }
}
