using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;

public class LevelPopUp : MonoBehaviour
{
    public Text numLvlText;
    public List<GameObject> fruits;
    public GameObject animalsContainer;
    public int levelIndex;

    public GameObject inputLetterPrefab;
    public Transform inputLettersRotator;
    public Transform inputLettersContainer;
    public Transform inputLetterSpawnPosition;

    /// <summary>
    /// Initialize runs on every activation, so levelIndex must be set before the popup is shown.
    /// </summary>
    public void OnEnable()
    {
        Initialize();

    }

    public void Initialize()
    {
        numLvlText.text = "Level " + levelIndex.ToString();

        // Remove any previous preview in the pop up
        foreach (GameObject fruitTransform in fruits)
        {
            fruitTransform.SetActive(false);
        }

        // Cancels any preview still loading, so a slower earlier load cannot fill the popup with
        // another level.
        StopAllCoroutines();
        StartCoroutine(LoadlLevelPreview());
    }

    IEnumerator LoadlLevelPreview()
    {
        // Load the Asset Bundle dynamically with the level to preview it
        yield return StartCoroutine(AssetsBundleManager.LoadLevelCoroutine(levelIndex.ToString()));

        LevelClass currentLevel;

        // If the json was loaded previusly
        if (AssetsBundleManager.loadingLevelState == AssetsBundleManager.LoadingLevelStates.Loaded)
        {
            currentLevel = LoadMap(AssetsBundleManager.levelTextAsset);
        }

        else
        {
            Debug.Log("Cancelling load map because no level json");
            yield break;            // Is an empty or simple return with no value like this: "return;"
        }

        currentLevel.Initialize();
        GenerateInputLetters(currentLevel);
        SelectAnimalToShow(currentLevel);
    }


    public void Hide()
    {
        this.gameObject.SetActive(false);
    }



    // Execute this when pre-loading a level with the pop-up
    public void SelectAnimalToShow(LevelClass level)
    {
        // Only the child named exactly like characterModel stays active. If no name matches, no
        // animal is shown.
        foreach (Transform animalTransform in animalsContainer.transform)
        {
            if (animalTransform.name == level.characterModel)
            {
                animalTransform.gameObject.SetActive(true);
            }

            else
            {
                animalTransform.gameObject.SetActive(false);
            }
        }
    }


    public void OpenLevel()
    {
        Debug.Log("You are going to play level: " + levelIndex);
        // The static field carries the chosen level into the Game scene.
        GameController.currentLevelNumber = levelIndex;
        SceneManager.LoadScene("Game");
    }

    public LevelClass LoadMap(TextAsset jsonFile)
    {
        // In order to get the level data we need to convert the JSON into a C# object
        // In this function we get a specific Level JSON when entering a level
        // To do this, we need to transform the JSON level into an object that represents a level (LevelClass)

        LevelClass currentLevel = new LevelClass();


        // A null file returns an empty LevelClass with default field values.
        if (jsonFile != null)
        {
            // First we Parse the JSON
            JSONNode json = JSON.Parse(jsonFile.text);

            // Store the basic data in the level object
            currentLevel.letters = json["letters"];
            currentLevel.background = json["background"].AsInt;
            currentLevel.vegetableName = json["letterType"];
            currentLevel.characterModel = json["characterModel"];

            // This will be the size of our placement array
            currentLevel.arrayRows = new string[json["words"].Count];

            for (int i = 0; i < currentLevel.arrayRows.Length; i++)
            {
                // We store in the array all the possible words to place in the level
                currentLevel.arrayRows[i] = json["words"][i];
                
            }
        }

        return currentLevel;
    }

    public void GenerateInputLetters(LevelClass level)
    {
        int i = 0;
        // Shuffles a copy so the level's own letter order is left unchanged.
        string[] randomLetters = (string[])level.arrayLetters.Clone();
        UserManager.RandomizeArray(randomLetters);
        Sprite[] letterSprites = Resources.LoadAll<Sprite>("Vegetables/"+ level.vegetableName);

        // The fruits list needs at least as many entries as there are letters. Every letter uses
        // the third sprite of the folder, so the folder needs at least three sprites.
        foreach (string letter in randomLetters)
        {
            fruits[i].SetActive(true);
            fruits[i].GetComponent<Image>().sprite = letterSprites[2];
            fruits[i].GetComponentInChildren<Text>().text = letter.ToUpper();
            i++;
        }
    }


}
