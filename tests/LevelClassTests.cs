/*
 * Tests LevelClass's word checking on level 2. It covers finding a word once, keeping separate
 * cells for two words on one row, and counting a word as found once hints have shown all its
 * letters. It also saves found words and restores them across a reload of the Game scene.
 */
using System.Linq;
using Xunit;

// Level 2 is "star" with the rows "rat,art" and "star".
public class LevelClassTests : GameTest
{
    static LevelClass Level
    {
        get { return GameController.instance.currentLevel; }
    }

    static bool Shows(string word)
    {
        // This is true only when every cell of the named word is visible. For a word not in the
        // level, Find returns null and the call throws.
        return Level.levelWords.Find(w => w.word == word).cells.All(cell => cell.isVisible);
    }

    [Fact]
    public void ALevelWordIsFoundOnceAndOtherWordsAreNot()
    {
        PlayLevel(2);

        // CheckWord is true only the first time a level word is given. A repeat and a word outside
        // the level both give false.
        Assert.True(Level.CheckWord("star", true));
        Assert.True(Shows("star"));
        Assert.False(Level.CheckWord("star", true));
        Assert.True(Level.HasWord("star"));
        Assert.False(Level.CheckWord("tar", true));
        Assert.False(Level.HasWord("tar"));
        Assert.Equal(new[] { "star" }, Level.arrayWordsCompleted);
        Assert.Equal(3, Level.combinationsCount);
    }

    [Fact]
    public void TwoWordsOnOneRowKeepTheirOwnCells()
    {
        PlayLevel(2);

        // Rat and art share a row, yet finding art leaves rat hidden. levelWords[1] is art, which
        // follows the row order "rat,art".
        Level.CheckWord("art", true);

        Assert.True(Shows("art"));
        Assert.False(Shows("rat"));
        Assert.Equal("art", string.Concat(Level.levelWords[1].cells.Select(cell => cell.letterStr)));
    }

    [Fact]
    public void AWordWhoseLettersAllShowThroughHintsCountsAsFound()
    {
        PlayLevel(2);

        // Each hint shows a letter of rat. After two hints the word is still not completed; the
        // third completes it, and CheckWord then treats it as already found.
        Level.CallPowerUp_Hint();
        Level.CallPowerUp_Hint();
        Assert.Empty(Level.arrayWordsCompleted);
        Level.CallPowerUp_Hint();

        Assert.Equal(new[] { "rat" }, Level.arrayWordsCompleted);
        Assert.False(Level.CheckWord("rat", true));
    }

    [Fact]
    public void ProgressIsSavedAndRestoredWithTheLevel()
    {
        PlayLevel(2);
        Level.CheckWord("rat", true);

        // The reload reads the saved progress back. RestartLevelSavedData clears that progress, so
        // the next reload starts empty.
        Load("Game");
        WaitForLevel();

        Assert.Equal(new[] { "rat" }, Level.arrayWordsCompleted);
        Assert.True(Shows("rat"));
        Level.RestartLevelSavedData();
        Load("Game");
        WaitForLevel();
        Assert.Empty(Level.arrayWordsCompleted);
    }
}
