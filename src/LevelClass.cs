using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: the data read from its JSON and the rules of its answer grid. Each entry of arrayRows
/// is one line of the grid, and a comma in it is a gap cell between two words on that line.
/// </summary>
public class LevelClass
{
	public class LevelWord
	{
		public string word;
		public int row;
		public int startIndex;
		public List<LetterResult> cells = new List<LetterResult>();
	}

	public string letters;
	public int background;
	public string vegetableName;
	public string characterModel;
	public string[] arrayRows;

	public string[] arrayLetters;
	public List<LevelWord> levelWords = new List<LevelWord>();
	public List<string> arrayWordsCompleted = new List<string>();
	public int combinationsCount = 0;

	public void Initialize()
	{
		arrayLetters = new string[letters.Length];
		for (int i = 0; i < letters.Length; i++)
		{
			arrayLetters[i] = letters[i].ToString();
		}

		levelWords.Clear();
		arrayWordsCompleted.Clear();

		for (int row = 0; row < arrayRows.Length; row++)
		{
			int startIndex = 0;
			foreach (string word in arrayRows[row].Split(','))
			{
				levelWords.Add(new LevelWord { word = word, row = row, startIndex = startIndex });
				// The next word starts after this one and its gap cell
				startIndex += word.Length + 1;
			}
		}

		combinationsCount = levelWords.Count;
	}

	/// <summary>
	/// Hands the cells of one grid line, in order, to the words on that line.
	/// </summary>
	public void AddRowCells(int row, List<LetterResult> cells)
	{
		foreach (LevelWord levelWord in levelWords)
		{
			if (levelWord.row == row)
			{
				levelWord.cells = cells.GetRange(levelWord.startIndex, levelWord.word.Length);
			}
		}
	}

	LevelWord FindWord(string word)
	{
		return levelWords.Find(w => w.word == word);
	}

	public bool HasWord(string word)
	{
		return FindWord(word) != null;
	}

	/// <summary>
	/// A level word not found yet is revealed and counted; a word found before, or no level word,
	/// returns false.
	/// </summary>
	public bool CheckWord(string word, bool save)
	{
		LevelWord levelWord = FindWord(word);

		if (levelWord == null || arrayWordsCompleted.Contains(word))
		{
			return false;
		}

		foreach (LetterResult cell in levelWord.cells)
		{
			if (!cell.isVisible)
			{
				cell.SetVisible();
			}
		}

		CompleteWord(levelWord, save);
		return true;
	}

	void CompleteWord(LevelWord levelWord, bool save)
	{
		arrayWordsCompleted.Add(levelWord.word);

		if (save)
		{
			PlayerPrefs.SetString(SavedWordsKey(), string.Join(",", arrayWordsCompleted));
		}
	}

	static string SavedWordsKey()
	{
		return "LevelSavedWords_" + GameController.currentLevelNumber;
	}

	public void CheckWordsOnSavedGame()
	{
		foreach (string word in PlayerPrefs.GetString(SavedWordsKey(), string.Empty).Split(','))
		{
			CheckWord(word, false);
		}
	}

	public void RestartLevelSavedData()
	{
		PlayerPrefs.SetString(SavedWordsKey(), string.Empty);
	}

	/// <summary>
	/// Reveals the first hidden letter of the first word not found yet.
	/// </summary>
	public void CallPowerUp_Hint()
	{
		foreach (LevelWord levelWord in levelWords)
		{
			LetterResult hidden = levelWord.cells.Find(cell => !cell.isVisible);

			if (hidden != null)
			{
				hidden.SetVisible();
				break;
			}
		}

		CompleteWordsShownByHints();
		GameController.instance.CheckForLevelCompleted();
	}

	public void CallPowerUp_RevealWord()
	{
		LevelWord levelWord = levelWords.Find(w => !arrayWordsCompleted.Contains(w.word));

		if (levelWord != null)
		{
			CheckWord(levelWord.word, true);
		}

		GameController.instance.CheckForLevelCompleted();
	}

	/// <summary>
	/// The caller checks the level afterwards, together with the current selection.
	/// </summary>
	public void CallPowerUp_FirstLetters()
	{
		foreach (LevelWord levelWord in levelWords)
		{
			if (!levelWord.cells[0].isVisible)
			{
				levelWord.cells[0].SetVisible();
			}
		}

		CompleteWordsShownByHints();
	}

	public bool CheckIfAllFirstLettersAreVisible()
	{
		return levelWords.TrueForAll(w => w.cells[0].isVisible);
	}

	/// <summary>
	/// A word whose letters all show counts as found.
	/// </summary>
	void CompleteWordsShownByHints()
	{
		foreach (LevelWord levelWord in levelWords)
		{
			if (!arrayWordsCompleted.Contains(levelWord.word) && levelWord.cells.TrueForAll(cell => cell.isVisible))
			{
				CompleteWord(levelWord, true);
			}
		}
	}
}
