using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Builds the level in the Game scene: the level data from its JSON, the letter buttons, the answer
/// grid and the level's animal.
/// </summary>
public class MapLoader : MonoBehaviour
{
	public GameObject letterPrefab;
	public Transform lettersContainer;

	public GameObject rowPrefab;
	public GameObject letterResultPrefab;
	public Transform panelResult;

	public AnimalSpineController[] animals;

	public LevelClass LoadMap(TextAsset jsonFile)
	{
		LevelClass level = new LevelClass();
		JSONNode json = JSON.Parse(jsonFile.text);

		level.letters = json["letters"];
		level.background = json["background"].AsInt;
		level.vegetableName = json["letterType"];
		level.characterModel = json["characterModel"];
		level.arrayRows = new string[json["words"].Count];

		for (int i = 0; i < level.arrayRows.Length; i++)
		{
			level.arrayRows[i] = json["words"][i];
		}

		return level;
	}

	public void GenerateInputLetters(LevelClass level)
	{
		for (int i = 0; i < level.arrayLetters.Length; i++)
		{
			GameInputLetter letter = Instantiate(letterPrefab, lettersContainer).GetComponent<GameInputLetter>();
			letter.transform.position = GameController.instance.lettersInitialPositions[i];
			letter.targetPosition = letter.transform.position;
			letter.Initialize(level.arrayLetters[i], level.vegetableName);

			GameController.instance.lettersButtons.Add(letter);
		}
	}

	/// <summary>
	/// One row object per grid line, one cell per character; a comma becomes a gap cell.
	/// </summary>
	public void GeneratePanelResult(LevelClass level)
	{
		for (int row = 0; row < level.arrayRows.Length; row++)
		{
			GameObject rowGO = Instantiate(rowPrefab, panelResult);
			List<LetterResult> cells = new List<LetterResult>();

			foreach (char c in level.arrayRows[row])
			{
				LetterResult cell = Instantiate(letterResultPrefab, rowGO.transform).GetComponent<LetterResult>();
				cell.Initialize(c.ToString());
				cells.Add(cell);
			}

			level.AddRowCells(row, cells);
		}
	}

	/// <summary>
	/// Only the animal whose object name matches the level's character model stays active.
	/// </summary>
	public void LoadSpineAnimal(LevelClass level)
	{
		foreach (AnimalSpineController animal in animals)
		{
			bool isLevelAnimal = animal.name == level.characterModel;
			animal.gameObject.SetActive(isLevelAnimal);

			if (isLevelAnimal)
			{
				GameController.instance.animalSpineController = animal;
			}
		}
	}
}
