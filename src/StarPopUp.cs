/*
 * Shows the saved star total each time the popup is enabled. Its buttons close it, load MainMenu,
 * or load Game at the level after the last unlocked one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StarPopUp : MonoBehaviour {
    public Text totalStars;

    public void OnEnable() {
        totalStars.text = StorageManager.GetCurrency(StorageManager.Currencies.Stars).ToString();
    }

    public void ClosePanel() {
        this.gameObject.SetActive(false);
    }

    public void GoToFarm() {
        SceneManager.LoadScene("MainMenu");
    }

    public void GoToNextLevel() {
        int nextLevel = UserManager.lastLevelUnlocked + 1;
        Debug.Log("You are going to play level: " + nextLevel);
        GameController.currentLevelNumber = nextLevel;
        SceneManager.LoadScene("Game");
    }
}
