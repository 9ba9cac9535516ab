/*
 * Runs a recipe word-unscrambling mini game: Initialize loads one recipe JSON picked by a saved
 * index, turns each line of its "words" array into a row of answer words, and builds one UI row of
 * scrambled letter tiles per line, with only the first row visible. Dropping a dragged tile raises
 * LetterResult.OnEndDragLetter, which reaches ReattachLetter; it moves the tile within its word's
 * span and calls CheckAnswer. Solving every word in a row reveals the next row, and each reveal or
 * the full solve raises completedRows, which UpdateButtons turns into reward text. m_rowsAnswers
 * indices must line up with each tile's idRow and setIdOnRow and with the row order under
 * scrambleWordsPanelParent.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecipeMiniGameController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// One expected answer word; guessed turns true only in CheckAnswer, and only rebuilding the
    /// list in GetAnswers resets it.
    /// </summary>
    public class RecipeWord
    {
        public bool guessed = false;
        public string answerString = string.Empty;

        public RecipeWord(string answerStringParam)
        {
            answerString = answerStringParam;
        }
    }

    /// <summary>
    /// Assigned in Initialize, not Start, so it stays null until Initialize has run.
    /// </summary>
    public static RecipeMiniGameController instance;
    
    public GameObject recipePanel;
    public GameObject lettersRowPrefab;
    public GameObject letterPrefab;

    /// <summary>
    /// Outer index is the row (a tile's idRow and its row's child index under
    /// scrambleWordsPanelParent); inner index is the word within that row (a tile's setIdOnRow).
    /// </summary>
    public List<List<RecipeWord>> m_rowsAnswers = new List<List<RecipeWord>>();

    public Button hintButton;
    public GameObject giveUpButton;
    public GameObject claimButton;
    public Text textReward;
    public Text titleRecipe;

    public Transform scrambleWordsPanelParent;

    private const int maxCharAcross = 12;
    /// <summary>
    /// Reward per completed row; with 3 completed rows UpdateButtons shows "x150".
    /// </summary>
    private const int rewardForRowCompleted = 50;
    private int numTotalRows;
    private int completedRows;
    private bool completed;
    #endregion

    #region Methods

    public void Start()
    {
        
    }
    
    public void Initialize()
    {
        instance = this;

        completedRows = 0;
        completed = false;

        recipePanel.SetActive(true);

        m_rowsAnswers.Clear();

        GetAnswers();

        foreach (var list in m_rowsAnswers)
        {
            foreach (RecipeWord recipeWord in list)
            {
                Debug.Log("RowAnswer :" + recipeWord.answerString);
            }
        }

        // Old rows must be removed before SetUpPuzzle, because later code finds rows by child
        // index under this parent.
        ClearScrambledWords();
        SetUpPuzzle();

        UpdateButtons();

        // Paired with the removal in OnDisable, so drops are handled only between Initialize and
        // the object being disabled.
        LetterResult.OnEndDragLetter += ReattachLetter;
    }

    void OnDisable()
    {
        LetterResult.OnEndDragLetter -= ReattachLetter;
    }

    /// <summary>
    /// Walks the row's tiles left to right, counting into desiredIndex the tiles of earlier words
    /// and fixed tiles met before the dragged word, then the dragged word's tiles the pointer has
    /// passed; after the word is entered, a fixed tile ends the walk one slot earlier. Example:
    /// tiles "AB", spacer, "CDE" at indices 0..5, a word-1 tile dropped between index 3 and 4 gives
    /// 2 + 1 + 1 = 4.
    /// </summary>
    public void ReattachLetter(GameObject letterDragged, float mousePosX)
    {
        int desiredIndex = 0;
        int oldIndex = letterDragged.transform.GetSiblingIndex();
        int iDSetOnRow = letterDragged.GetComponent<LetterResult>().setIdOnRow;

        bool hadGrabbed = false;
        foreach (Transform childTransform in letterDragged.transform.parent.transform)
        {
            if (childTransform.GetComponent<LetterResult>().setIdOnRow < iDSetOnRow || childTransform.GetComponent<LetterResult>().FixedInGrid)
            {
                if (!hadGrabbed)
                {
                    desiredIndex++;
                    continue;
                }
            }

            if (mousePosX < childTransform.transform.position.x)
            {
                if (childTransform.GetComponent<LetterResult>().FixedInGrid)
                {
                    desiredIndex--;
                }
                break;
            }
            else if (hadGrabbed && childTransform.GetComponent<LetterResult>().FixedInGrid)
            {
                desiredIndex--;
                break;
            }

            if (childTransform.GetComponent<LetterResult>().setIdOnRow == iDSetOnRow && !childTransform.GetComponent<LetterResult>().FixedInGrid)
            {
                hadGrabbed = true;
                desiredIndex++;
            }
        }

        letterDragged.transform.SetParent(letterDragged.transform.parent.transform);
        letterDragged.transform.SetSiblingIndex(desiredIndex);
        // Sound and answer check run only when the tile actually changed position.
        if (oldIndex != letterDragged.transform.GetSiblingIndex())
        {
            AudioManager.PlaySound("Button-004");
            CheckAnswer(letterDragged.transform.parent.transform, letterDragged.GetComponent<LetterResult>().idRow, letterDragged.GetComponent<LetterResult>().setIdOnRow);
        }
    }

    /// <summary>
    /// Expects each recipe file under Resources/TextFiles/Recipes to hold a "title" string and a
    /// "words" array with one entry per row.
    /// </summary>
    public void GetAnswers()
    {
        TextAsset[] filesRecipesAsset = Resources.LoadAll<TextAsset>("TextFiles/Recipes");
        JSONNode words = JSON.Parse(filesRecipesAsset[GetRecipeNum(filesRecipesAsset)].text);

        titleRecipe.text = words["title"];
        string[] recipeWordsUpperCase = new string[words["words"].Count];
        for (int i = 0; i < recipeWordsUpperCase.Length; i++)
        {
            recipeWordsUpperCase[i] = words["words"][i];
        }

        m_rowsAnswers.Clear();

        foreach (string str in recipeWordsUpperCase)
        {
            // Spaces and commas both separate words, so "OLIVE OIL" becomes a row of two answers,
            // "OLIVE" and "OIL".
            string[] splitArray = str.Replace(" ", ",").Split(',');
            List<RecipeWord> recipeWords = new List<RecipeWord>();

            for (int i = 0; i < splitArray.Length; i++)
            {
                recipeWords.Add(new RecipeWord(splitArray[i]));
            }

            m_rowsAnswers.Add(recipeWords);
        }
    }

    /// <summary>
    /// Clamps the saved index into the file range, so with 5 files a saved 9 reads as 4. Only at
    /// the last file is nextLevel written back, so index 4 saves 5, and later reads clamp it back
    /// to 4.
    /// </summary>
    public int GetRecipeNum(TextAsset[] recipes)
    {
        int recipeIndex = PlayerPrefs.GetInt("ExtraCurrentLevelKey", 0);
        recipeIndex = Mathf.Clamp(recipeIndex, 0, recipes.Length - 1);
        int nextLevel = recipeIndex + 1;

        if(nextLevel >= recipes.Length)
        {
            PlayerPrefs.SetInt("ExtraCurrentLevelKey", nextLevel);
        }
        return recipeIndex;
    }

    public void ClearScrambledWords()
    {
        CustomUtils.RemoveAllChilds(scrambleWordsPanelParent);
    }

    /// <summary>
    /// First pass copies each answer's characters and passes them to UserManager.RandomizeArray;
    /// second pass builds the tiles. For "OLIVE OIL" a row gets 5 tiles with setIdOnRow 0, one
    /// hidden fixed spacer with setIdOnRow -1, then 3 tiles with setIdOnRow 1.
    /// </summary>
    public void SetUpPuzzle()
    {
        List<List<char[]>> m_rowCharsToUse = new List<List<char[]>>();

        int rowCount = 0;
        foreach (List<RecipeWord> recipeWords in m_rowsAnswers)
        {
            m_rowCharsToUse.Add(new List<char[]>());

            foreach (RecipeWord recipeWord in recipeWords)
            {
                char[] charArray = recipeWord.answerString.ToCharArray();
                UserManager.RandomizeArray(charArray);
                m_rowCharsToUse[rowCount].Add(charArray);
            }

            rowCount++;
        }

        int wordCount = 0;
        int rowsTotalCount = 0;
        foreach (List<char[]> charRows in m_rowCharsToUse)
        {
            wordCount = 0;

            GameObject letterRow = Instantiate(lettersRowPrefab, scrambleWordsPanelParent);

            int letterCount = 0;
            foreach (char[] tmpWord in charRows)
            {
                // Spacers go only between words; being fixed, they are skipped by ReattachLetter
                // and Hint when counting positions.
                if (letterCount > 0)
                {
                    GameObject l = Instantiate(letterPrefab, letterRow.transform);
                    LetterResult lr = l.GetComponent<LetterResult>();
                    lr.Initialize(string.Empty, false);
                    lr.SetHidden();
                    lr.FixedInGrid = true;
                    lr.gameObject.GetComponent<Image>().enabled = false;

                    lr.idRow = rowsTotalCount;
                    lr.setIdOnRow = -1;
                }
                foreach (char c in tmpWord)
                {
                    GameObject l = Instantiate(letterPrefab, letterRow.transform);
                    LetterResult lr = l.GetComponent<LetterResult>();
                    lr.Initialize(c.ToString(), false);
                    lr.SetVisible(true);

                    lr.idRow = rowsTotalCount;
                    lr.setIdOnRow = wordCount;
                }
                wordCount++;
                letterCount++;
            }

            // Only the first row starts visible; UnlockNextRow shows the others in order.
            if(rowsTotalCount != 0)
            {
                letterRow.SetActive(false);
            }

            rowsTotalCount++;
        }
    }

    /// <summary>
    /// Concatenates that word's tile letters in hierarchy order and matches only if they equal the
    /// lowercased answer exactly. A match fixes those tiles so they can no longer be moved or
    /// hinted.
    /// </summary>
    public void CheckAnswer(Transform rowParent, int idRow, int idWordOnRow)
    {
        List<LetterResult> myLetters = new List<LetterResult>();
        string letters = string.Empty;

        foreach (var letter in rowParent.GetComponentsInChildren<LetterResult>())
        {
            if (letter.setIdOnRow == idWordOnRow)
            {
                myLetters.Add(letter);
                letters += letter.letterStr;
            }
        }

        if (m_rowsAnswers[idRow][idWordOnRow].answerString.ToLower() == letters)
        {
            Debug.Log("Found recipe word! " + m_rowsAnswers[idRow][idWordOnRow].answerString.ToUpper());
            m_rowsAnswers[idRow][idWordOnRow].guessed = true;

            foreach (var item in myLetters)
            {
                item.FixedInGrid = true;
                item.GetComponent<Animator>().SetTrigger("PopAgain");
            }

            AudioManager.PlaySound("Word_Correct");

            CheckAfterMove(idRow, idWordOnRow);
        }
    }

    /// <summary>
    /// The full-solve check runs first, so finishing a row that also solves the puzzle takes the
    /// completion branch instead of unlocking a row past the end.
    /// </summary>
    public void CheckAfterMove(int idRow, int idWordOnRow)
    {
        if (!CheckIfCompletedPuzzle())
        {
            if (CheckRow(m_rowsAnswers[idRow]))
            {
                UnlockNextRow(idRow);

            }
        }
        else
        {
            completedRows++;
            completed = true;
            UpdateButtons();
        }
    }

    public bool CheckIfCompletedPuzzle()
    {
        bool allGuessed = true;

        foreach (var rowGroup in m_rowsAnswers)
        {
            foreach (var word in rowGroup)
            {
                if (!word.guessed)
                {
                    allGuessed = false;
                }

            }

        }

        Debug.Log("Completed : " + allGuessed);

        return allGuessed;
    }

    public bool CheckRow(List<RecipeWord> rowAnswers)
    {
        bool allGuessed = true;
        foreach (RecipeWord word in rowAnswers)
        {
            if (!word.guessed)
            {
                allGuessed = false;
                break;
            }
        }

        return allGuessed;
    }
    /// <summary>
    /// Child idRow + 1 is the next row because SetUpPuzzle creates rows in m_rowsAnswers order.
    /// </summary>
    public void UnlockNextRow(int idRow)
    {
        scrambleWordsPanelParent.GetChild(idRow + 1).gameObject.SetActive(true);
        completedRows++;
        UpdateButtons();
    }

    /// <summary>
    /// With no completed rows only give-up is offered; otherwise claim shows rewardForRowCompleted
    /// times completedRows.
    /// </summary>
    public void UpdateButtons()
    {
        if(completedRows == 0)
        {
            giveUpButton.SetActive(true);
            claimButton.SetActive(false);
        }
        else
        {
            giveUpButton.SetActive(false);
            claimButton.SetActive(true);
            textReward.text = "x" + (rewardForRowCompleted * completedRows).ToString();
        }

        // The field is set once the whole puzzle is solved.
        hintButton.interactable = !completed;
    }

    public void WatchVideoForHint()
    {
        AdsManager.ShowRewardedVideo(AdsManager.RewardTypes.HintRecipe);
    }

    /// <summary>
    /// Picks the first unguessed word in row order, then counts the tiles before that word's first
    /// unfixed tile. That count is the target sibling index, and the number of fixed tiles in the
    /// word is the next answer letter's position. Example: answer "OIL" with its "o" already fixed
    /// after 6 earlier tiles gives index 7 and letter 'i'.
    /// </summary>
    public void Hint()
    {
        RecipeWord unguessedWord = null;
        int notGuessedIdWord = 0;
        int rowToUse = 0;
        foreach (var rowGroup in m_rowsAnswers)
        {
            notGuessedIdWord = 0;
            foreach (var word in rowGroup)
            {
                if (!word.guessed)
                {
                    unguessedWord = word;
                    break;
                }
                notGuessedIdWord++;
            }

            if (unguessedWord != null)
            {
                break;
            }
            rowToUse ++;
        }
        
        if (unguessedWord == null)
        {
            // Every word is guessed, so there is nothing to hint.
            return;
        }

        GameObject rowGO = scrambleWordsPanelParent.GetChild(rowToUse).gameObject;

        int increaseLetterIndex = 0;
        int alreadyGuessedLetters = 0;
    
        foreach (var letter in rowGO.GetComponentsInChildren<LetterResult>())
        {
            if (letter.setIdOnRow != notGuessedIdWord)
            {
                increaseLetterIndex ++;
                continue;
            }

            if (!letter.FixedInGrid)
            {
                break;
            }
            else
            {
                alreadyGuessedLetters ++;
                increaseLetterIndex ++;
                continue;
            }
        }

        foreach (var item in rowGO.GetComponentsInChildren<LetterResult>())
        {
            if (item.setIdOnRow == notGuessedIdWord && !item.FixedInGrid)
            {
                // The first unfixed tile of this word whose letter matches the next answer letter
                // is moved into place and fixed; later duplicates are left alone.
                if (unguessedWord.answerString[alreadyGuessedLetters].ToString().ToLower() == item.letterStr)
                {
                    item.transform.SetSiblingIndex(increaseLetterIndex);
                    item.FixedInGrid = true;
                    break;
                };
            }
        }

        // Lets the hinted letter complete the word when it was the last one missing.
        CheckAnswer(rowGO.transform, rowToUse, notGuessedIdWord);
    }

    #endregion
}
