/*
 * Tests that play the recipe mini game through its controller singleton. Open plays level 2,
 * initializes the controller and steps one frame. Letters reads a row's tiles as text, and Drag
 * fakes a mouse drag that only moves the pointer's x. Spell combines these to fill a word from its
 * answer string, and the tests then check the guessed flags, which rows are unlocked, the buttons
 * and the reward text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The first recipe is "Apple Pie" with the rows "apple,flour,sugar", "butter eggs" and "salt".
public class RecipeTests : GameTest
{
    static RecipeMiniGameController Recipe
    {
        get { return RecipeMiniGameController.instance; }
    }

    static Transform Row(int row)
    {
        return Recipe.scrambleWordsPanelParent.GetChild(row);
    }

    static string Letters(int row)
    {
        // A tile with an empty letter reads as a comma, so a finished first row reads
        // "apple,flour,sugar".
        return string.Concat(Row(row).GetComponentsInChildren<LetterResult>().Select(letter => letter.letterStr == string.Empty ? "," : letter.letterStr));
    }

    static void Drag(LetterResult letter, float x)
    {
        letter.BeginDrag();
        // Only the mouse x set between BeginDrag and Drag decides where the tile lands:
        // Screen.width sends it to the right end of its word and 0 to the left end.
        Input.mousePosition = new Vector3(x, 0, 0);
        letter.Drag();
        letter.EndDrag();
    }

    // Drags each loose letter of the word, in order, to the end of the word's tiles.
    static void Spell(int row, int word)
    {
        foreach (char c in Recipe.m_rowsAnswers[row][word].answerString)
        {
            // Only tiles of this word that are not FixedInGrid are picked; a character with no
            // loose match is skipped.
            LetterResult letter = Row(row).GetComponentsInChildren<LetterResult>().FirstOrDefault(l => l.setIdOnRow == word && !l.FixedInGrid && l.letterStr == c.ToString());
            if (letter != null)
            {
                // Each tile is sent to the end in answer order, so the word ends up spelled left
                // to right.
                Drag(letter, Screen.width);
            }
        }
    }

    static void Open()
    {
        PlayLevel(2);
        Find<RecipeMiniGameController>().Initialize();
        Step();
    }

    [Fact]
    public void DraggedLettersCompleteWordsAndACompletedRowUnlocksTheNext()
    {
        Open();

        Assert.Equal("Apple Pie", Recipe.titleRecipe.text);
        Assert.Equal(3, Recipe.scrambleWordsPanelParent.childCount);
        Assert.False(Row(1).gameObject.activeSelf);
        Assert.True(Recipe.giveUpButton.activeSelf);

        Spell(0, 0);
        Assert.True(Recipe.m_rowsAnswers[0][0].guessed);
        Assert.StartsWith("apple,", Letters(0));
        Spell(0, 1);
        Spell(0, 2);
        Assert.Equal("apple,flour,sugar", Letters(0));
        Assert.True(Row(1).gameObject.activeSelf);
        Assert.True(Recipe.claimButton.activeSelf);
        Assert.False(Recipe.giveUpButton.activeSelf);
        // One finished row shows x50; after all three rows the second test expects x150.
        Assert.Equal("x50", Recipe.textReward.text);
        Assert.Equal("eggs", Recipe.m_rowsAnswers[1][1].answerString);

        // The video hint needs two frames, then reveals and fixes exactly one letter of row 1, the
        // "b" of butter.
        Recipe.WatchVideoForHint();
        Step(2);
        Assert.StartsWith("b", Letters(1));
        Assert.Equal(1, Row(1).GetComponentsInChildren<LetterResult>().Count(letter => letter.FixedInGrid && letter.letterStr != string.Empty));
    }

    [Fact]
    public void ALetterStaysInItsWordAndTheLastRowCompletesThePuzzle()
    {
        Open();
        LetterResult flourLetter = Row(0).GetComponentsInChildren<LetterResult>().First(letter => letter.setIdOnRow == 1);
        // A letter of flour cannot leave its word. Dragged to x = 0 it lands at index 6, the "f"
        // slot, after "apple" (0 to 4) and the comma (5). Dragged to Screen.width it lands at 10,
        // the "r" slot.
        Drag(flourLetter, 0);
        Assert.Equal(6, flourLetter.transform.GetSiblingIndex());
        Drag(flourLetter, Screen.width);
        Assert.Equal(10, flourLetter.transform.GetSiblingIndex());

        for (int row = 0; row < 3; row++)
        {
            for (int word = 0; word < Recipe.m_rowsAnswers[row].Count; word++)
            {
                Spell(row, word);
            }
        }
        Assert.Equal("salt", Letters(2));
        Assert.True(Recipe.CheckIfCompletedPuzzle());
        Assert.Equal("x150", Recipe.textReward.text);
        // A hint on a finished puzzle changes no tiles.
        Recipe.Hint();
        Assert.Equal("salt", Letters(2));
    }
}
