// Stand-in for the AppAdvisory sharing plugin (AppAdvisory.SharingSystem): the share sheet.
// A screenshot is a blank screen-sized texture delivered on a later frame; sharing only logs.
using System;
using UnityEngine;

namespace AppAdvisory.SharingSystem
{
    public enum ShareType
    {
        Native
    }

    public class VSSHARE
    {
        public static readonly VSSHARE self = new VSSHARE();

        public bool useCustomShareText;

        public string customShareText;

        public static event Action<Texture2D> OnScreenshotTaken;

        private VSSHARE()
        {
        }

        public static void DOTakeScreenShot()
        {
            Engine.NextFrame(() =>
            {
                Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
                Action<Texture2D> handler = OnScreenshotTaken;
                if (handler != null)
                {
                    handler(screenshot);
                }
            });
        }

        public static void DOShareScreenshot(string text, ShareType shareType)
        {
            Debug.Log("Share stand-in (" + shareType + "): " + text);
        }
    }
}
