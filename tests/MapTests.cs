/*
 * Exercises the level-selector map: the scrolling column of region blocks, how each level button
 * looks for the saved progress, and the pop-up that opens a level. It also covers the pop-ups
 * shown on returning from a region level, the last level and the rating level. OpenMap saves the
 * last unlocked level before booting. Blocks reads every block in the scene ordered by height, and
 * Looks renders a block's buttons as sprite names with a plus when the button's Bouncing flag is
 * on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Fifteen levels make three regions of five: blocks of region -1 and 3 are the bottom and top caps.
public class MapTests : GameTest
{
    static MapControl Map
    {
        get { return MapControl.instance; }
    }

    static void OpenMap(int lastLevelUnlocked)
    {
        // Written before Boot so the map finds it at start.
        PlayerPrefs.SetInt("lastLevelUnlocked", lastLevelUnlocked);
        Boot();
        MenuController.instance.LoadMapLevelSelector();
        Step(2);
    }

    // The blocks from the bottom of the screen up.
    static List<BlockRegionControl> Blocks()
    {
        // Sorting by y gives bottom-to-top order, whatever order the scene holds the blocks in.
        return Engine.objects.Select(go => go.GetComponent<BlockRegionControl>()).Where(b => b != null).OrderBy(b => b.transform.position.y).ToList();
    }

    static string[] Looks(BlockRegionControl block)
    {
        // For example, "LevelCurrent+" is the current level's button, bouncing.
        return block.levelButtons.Select(b => b.image.sprite.name + (b.GetComponent<Animator>().GetBool("Bouncing") ? "+" : "")).ToArray();
    }

    static void Finish(int level, params string[] words)
    {
        PlayLevel(level);
        FinishLevel(words);
        // Every caller expects the finished level to hand back to the map, where its pop-up
        // appears.
        Assert.Equal("LevelSelector", Scene);
    }

    [Fact]
    public void TheMapShowsTheRegionsUpToTheLastLevelAndOpensALevel()
    {
        // With 3 unlocked, level 4 is current: the fourth button of region 0 (levels 1 to 5).
        // Level 5 is locked, and region 1's fifth button, level 10, shows a star.
        OpenMap(3);

        List<BlockRegionControl> blocks = Blocks();
        Assert.Equal(new[] { -2, -1, 0, 1, 2 }, blocks.Select(b => b.index));
        Assert.Equal(new[] { "Region1", "RegionBottom", "Region1", "Region2", "Region1" }, blocks.Select(b => b.bckImage.sprite.name));
        // The bottom cap, index -1, hides its buttons.
        Assert.Equal(new[] { true, false, true, true, true }, blocks.Select(b => b.levelButtonsContainer.activeSelf));
        Assert.Equal(new[] { "LevelOpen", "LevelOpen", "LevelOpen", "LevelCurrent+", "LevelLocked" }, Looks(blocks[2]));
        Assert.Equal(new[] { "LevelLocked", "LevelLocked", "LevelLocked", "LevelLocked", "LevelStar" }, Looks(blocks[3]));
        Assert.Equal("4", Map.currentLevelButton.GetComponentInChildren<Text>().text);
        // The map scrolls so the current button sits at y 0, and the avatar stands 0.9 above it.
        Assert.Equal(0, Map.currentLevelButton.position.y);
        Assert.Equal(Map.currentLevelButton.position + new Vector3(0, 0.9f, 0), Map.avatarImage.position);

        LevelPopUp popUp = Map.levelPopUp;
        // Level 5's button is locked, so OpenLevel on it opens no pop-up.
        blocks[2].levelButtons[4].GetComponent<LevelButton>().OpenLevel();
        Assert.False(popUp.gameObject.activeSelf);
        Map.currentLevelButton.GetComponent<LevelButton>().OpenLevel();
        // The pop-up fills in over frames, so frames run until the first fruit shows.
        RunUntil(() => popUp.fruits[0].activeSelf);
        Assert.Equal("Level 4", popUp.numLvlText.text);
        // The letters of level 4's word, dear, come out sorted: A, D, E, R.
        Assert.Equal("ADER", string.Concat(popUp.fruits.Where(f => f.activeSelf).Select(f => f.transform.GetChild(0).GetComponent<Text>().text).OrderBy(s => s)));
        Assert.Equal(new[] { "chicken" }, popUp.animalsContainer.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        popUp.OpenLevel();
        Step();
        WaitForLevel();
        Assert.Equal("dear", GameController.instance.currentLevel.letters);
    }

    [Fact]
    public void WithEveryLevelDoneTheLastLevelIsTheCurrentOne()
    {
        // With all fifteen levels done, the last button of region 2, level 15, is the current one.
        OpenMap(15);

        BlockRegionControl region = Blocks().Single(b => b.index == 2);
        Assert.Equal(new[] { "LevelOpen", "LevelOpen", "LevelOpen", "LevelOpen", "LevelCurrent+" }, Looks(region));
        Assert.Same(region.levelButtons[4].transform, Map.currentLevelButton);
        Assert.Equal(0, Map.currentLevelButton.position.y);
    }

    [Fact]
    public void TheBlocksFollowTheScrollRecenterAndStopAtTheBottom()
    {
        OpenMap(0);
        Transform content = Map.ContentScrollView.transform;

        // Moving the content down by 12 shifts the window up one block, to indices -1 to 3, spaced
        // 10 apart. Block 3 is the top cap, showing ComingSoon with no buttons.
        content.localPosition += new Vector3(0, -12, 0);
        Step();
        List<BlockRegionControl> blocks = Blocks();
        Assert.Equal(new[] { -1, 0, 1, 2, 3 }, blocks.Select(b => b.index));
        Assert.Equal(new[] { -18f, -8, 2, 12, 22 }, blocks.Select(b => b.transform.position.y));
        Assert.Equal("ComingSoon", blocks[4].bckImage.sprite.name);
        Assert.False(blocks[4].levelButtonsContainer.activeSelf);
        // Recentering returns to the window around level 1, the current level when nothing is
        // unlocked.
        Map.RecenterMap();
        Step();
        Assert.Equal(new[] { -2, -1, 0, 1, 2 }, Blocks().Select(b => b.index));
        Assert.Equal("1", Map.currentLevelButton.GetComponentInChildren<Text>().text);
        Assert.Equal(0, Map.currentLevelButton.position.y);

        // Scrolling up by 30 goes past the bottom. Two frames later, the bottom cap's lower edge
        // is held near y -6.
        content.localPosition += new Vector3(0, 30, 0);
        Step(2);
        Assert.InRange(Blocks().Single(b => b.index == -1).bottom.position.y, -6.5f, -5.5f);
    }

    [Fact]
    public void AfterTheRegionLevelTheMapShowsTheStarsAndLeadsToTheGarden()
    {
        // Level 10 closes region 1 and pays stars (see PlayTests). The map shows the star pop-up
        // with 3 stars, and its button opens the garden panel.
        Finish(10, "flower", "wolf", "flow", "lower");

        Assert.True(Map.starPopUp.gameObject.activeSelf);
        Assert.Equal("3", Map.starPopUp.totalStars.text);
        Map.starPopUp.GoToFarm();
        Step(2);
        Assert.True(MenuController.instance.panelMetagame.activeSelf);
    }

    [Fact]
    public void AfterTheLastLevelTheMapSaysItIsTheEnd()
    {
        // Level 15 is the last level, so the map shows the congratulation message with the normal
        // bottom bar and no star pop-up.
        Finish(15, "wheat", "heat", "what", "hat");

        PanelMessage panel = PopUpMessageManager.panelMessage;
        Assert.StartsWith("Congratulations, you completed the last level", panel.textWithImage.text);
        Assert.True(panel.bottomNormal.activeSelf);
        Assert.False(Map.starPopUp.gameObject.activeSelf);
    }

    [Fact]
    public void AtTheRateLevelTheMapAsksForARatingOnce()
    {
        // Setting nextLevelForRateUs to 1 makes finishing level 1 bring up the rating message.
        // After going home and back, no message panel is set, so the question comes only once.
        PlayerPrefs.SetInt("nextLevelForRateUs", 1);
        Finish(1, "now", "own");

        PanelMessage panel = PopUpMessageManager.panelMessage;
        Assert.StartsWith("Are you having fun?", panel.textWithImage.text);
        Assert.True(panel.bottomRateUs.activeSelf && panel.pig.activeSelf);
        Map.LoadMainHomeMenu();
        Step(2);
        MenuController.instance.LoadMapLevelSelector();
        Step(2);
        Assert.True(PopUpMessageManager.panelMessage == null);
    }
}
