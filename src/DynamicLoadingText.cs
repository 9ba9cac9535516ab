/*
 * Cycles a label through "Loading" with zero to three dots, one step per second, while the active
 * scene is named AppLoad. The coroutine starts on enable and is stopped on disable, so re-enabling
 * restarts the cycle from the beginning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class DynamicLoadingText : MonoBehaviour
{

    public Text loadingText;


    public void OnEnable()
    {
        StartCoroutine("DynamicLoadingCoroutine");
    }

    public void OnDisable()
    {
        StopAllCoroutines();
    }

    public IEnumerator DynamicLoadingCoroutine()
    {
        // The scene name is checked only once per five-second cycle, so the loop can run up to one
        // full cycle after the scene changes.
        while (SceneManager.GetActiveScene().name == "AppLoad")
        {
            
            yield return new WaitForSeconds(1f);
            loadingText.text = "Loading";
            yield return new WaitForSeconds(1f);
            loadingText.text = "Loading.";
            yield return new WaitForSeconds(1f);
            loadingText.text = "Loading..";
            yield return new WaitForSeconds(1f);
            loadingText.text = "Loading...";
            yield return new WaitForSeconds(1f);
        }

    }

}
