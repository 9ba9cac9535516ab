/*
 * Destroys its own GameObject on enable unless AppConfig.devMode is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Facebook.Unity;

public class DevModeTeller : MonoBehaviour
{
    public void OnEnable()
    {
        if (!AppConfig.devMode)
        {
            Destroy(this.gameObject);
        }
    }
}
