/*
 * Waits nextSceneLoadDelay seconds (three by default) after Start, then loads the scene named
 * nextSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    public string nextSceneName;

    public float nextSceneLoadDelay = 3f;

    private void Start()
    {
        Invoke("LoadNextScene", nextSceneLoadDelay);
    }

    private void LoadNextScene()
    {
        SceneManager.LoadScene(nextSceneName);
    }
}
