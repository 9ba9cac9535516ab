/*
 * Loads sceneName delayTime seconds after Start, using Invoke, which finds LoadScene by its name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneWithDelay : MonoBehaviour {

	public string sceneName = "AppLoad";
	public float delayTime = 2f;
	// Use this for initialization
	void Start () {
		Invoke("LoadScene",delayTime);
	}

	void LoadScene(){
		SceneManager.LoadScene (sceneName);
	}
}
