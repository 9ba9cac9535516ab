using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using AppAdvisory.SharingSystem;

public class ScreenshotManager : MonoBehaviour {

    public static string ScreenshotName = "screen.png";
    public static bool isProcessing;

    public static string GetSavedScreenshotUri() {
        return System.IO.Path.Combine(Application.persistentDataPath, ScreenshotName);
    }

	// En realidad no solo captura, lo guarda.
    public static IEnumerator CaptureScreenshot() {
        
        //after we captured a screenshot we are not going to start another one
        //sometimes we get ui jump screen when we share content
        //if the external app call back to our app and another screenshot is taken      
        if (isProcessing) {
            yield break;
        }

        isProcessing = true;

        //Create a Texture2D with the size of the rendered image on the screen.
        yield return new WaitForEndOfFrame ();
        Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenTexture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply ();

        byte[] dataToSave = screenTexture.EncodeToPNG ();   
        Destroy (screenTexture);
        string destination = System.IO.Path.Combine (Application.persistentDataPath, ScreenshotName);
        System.IO.File.WriteAllBytes (destination, dataToSave);
        // Set back to false only after the write. If encoding or writing throws, the flag stays
        // true and later captures exit at once.
        isProcessing = false;
    }



    public void ShareScreenshotWithText(string text) {

        VSSHARE.self.useCustomShareText = true;
        VSSHARE.self.customShareText = text;

        VSSHARE.DOTakeScreenShot();

        // Removing the handler before adding it means repeated calls register it only once.
        VSSHARE.OnScreenshotTaken -= AppAdvisory_SharingSystem_VSSHARE_OnScreenshotTaken;
        VSSHARE.OnScreenshotTaken += AppAdvisory_SharingSystem_VSSHARE_OnScreenshotTaken;
    }

    public void AppAdvisory_SharingSystem_VSSHARE_OnScreenshotTaken(Texture2D tex) {

        Debug.Log("Sharing...");
        // Shares with the text stored in ShareScreenshotWithText.
        VSSHARE.DOShareScreenshot(VSSHARE.self.customShareText, ShareType.Native);
    }

}
