/*
 * Groups stateless helpers: epoch and string time conversion, number and text formatting, screen
 * size checks, UI alpha and scroll tweaks, and JSON files under the app's persistent data folder.
 * CheckInternetConnection is a coroutine whose result goes into AppConfig.isOnline. It does not
 * return the result to its caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class CustomUtils {

	public CustomUtils () {
	}


	public static void CleanCache(){

		// Collecting first drops unreachable managed references, so UnloadUnusedAssets can find
		// more assets that nothing references.
		System.GC.Collect ();
		Resources.UnloadUnusedAssets ();
	}
		
	public static int GetDateNowOnTimeStamp() {
        // Gives whole seconds since 1970-01-01 UTC, with the fraction cut off by the cast to
        // Int32.
        return (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
	}

	public static String GetDateOnStringFormat(DateTime dateTime){
		// HH gives a 24-hour clock, so 3 pm prints as 15.
		return dateTime.ToString ("yyyy-MM-dd HH:mm:ss");
	}

	public static DateTime GetDateTimeFromString(string dateStr){
		DateTime date;
		// If parsing fails, date is left as DateTime.MinValue and is returned as it is.
		DateTime.TryParse(dateStr, out date);		

		return date;
	}

    public static string GetTimeRemainingFromMinutes(float minutes) {
        if (minutes < 60) {
            // For 45 this returns "45 min.". For 150, 2.5 hours rounds to 2 because
            // Mathf.RoundToInt sends halves to the even number, and 90 (1.5) rounds to 2 as well.
            return minutes + " min.";
        } else {
            int hours = Mathf.RoundToInt(minutes / 60);
            return hours + " h.";
        }
    }

	public static void RemoveAllChilds(Transform parent){
		// Destroy only takes effect at the end of the frame, so childCount and the child indexes
		// stay fixed during this loop.
		for (int i = 0; i <= parent.childCount - 1; i++) {
			UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
		}
	}

	public static Sprite ConvertBytesIntoSprite(Byte[] bytes, int imgWidth, int imgHeight){
		Sprite sprite = null;

		// An empty array returns null. LoadImage resizes the texture to the decoded image, so
		// imgWidth and imgHeight only set the starting size.
		if (bytes.Length > 0) {
			Texture2D texture = new Texture2D (imgWidth, imgHeight, TextureFormat.ARGB32, false);
			texture.filterMode = FilterMode.Bilinear;
			texture.LoadImage (bytes);

			if (texture != null) {
				sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f), 1);
			}
		}

		return sprite;
	}

    public static bool isTablet() {
        //Get the screen size in inchesheight
        float screenInchesWidth = Screen.width / Screen.dpi;
        // If Screen.dpi reports 0, both divisions give infinity and the device counts as a tablet.
        float screenInchesheight = Screen.height / Screen.dpi;

        //Calculate the hypotenuse of the screensize
        float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenInchesWidth, 2) + Mathf.Pow(screenInchesheight, 2));

        // Example: 1080x1920 at 480 dpi is 2.25 by 4 inches, a 4.59 inch diagonal, so this returns
        // false.
        if (diagonalInches > 6f) {
            return true;
        }
        else {
            return false;
        }
    }

    public static bool isRetina() {
        bool isRetina = false;
        if (Screen.dpi > 250f) {
            isRetina = true;
        }
        return isRetina;
    }

    public static string GetIntFormated(int num) {
        string format = "0";
        // The "#,#" format prints nothing for zero, so zero keeps the literal "0". 1234567 prints
        // as "1,234,567", with the group separator taken from the current culture.
        if (num != 0) {
            format = num.ToString("#,#");
        }

        return format;
    }

    /// <summary>
    /// The fraction is rounded away: 1234.6 gives "1,235". Below one half it rounds to "0".
    /// </summary>
    public static string GetIntFormated(float num) {
        string format = "0";
        if (Math.Abs(num) >= 0.5f) {
            format = num.ToString("#,#");
        }
        
        return format;
    }

    public static string GetFirstName(string fullName) {
        // A name with no space comes back whole. A leading space makes the first element an empty
        // string.
        string[] arrayName = fullName.Split(new char[] { ' ' });
        return arrayName[0];
    }

    public static string ClampStringLengthIfBigger(string str, int maxLength, string sufix = "...") {
        string newString = str;
        // Null comes back unchanged. For "Hello world" with maxLength 5, the result is "Hello...",
        // so it can be longer than maxLength.
        if (newString != null && newString.Length > maxLength) {
            newString = newString.Substring(0, maxLength) + sufix;
        }

        return newString;
    }

    /// <summary>
    /// Must be run with StartCoroutine. Only a reply whose body contains "OK" sets isOnline to
    /// true.
    /// </summary>
    public static IEnumerator CheckInternetConnection() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            AppConfig.isOnline = false;
            yield break;
        }
        else {
            Debug.Log("Loading... checking for internet...");
            using WWW www = new WWW("http://studio.example/word-farm/get_time.php");
            yield return www;

            if (www.error != null) {
                Debug.Log("No internet..." + www.error);
                AppConfig.isOnline = false;
            }
            else if (www.text.Contains("OK")) {
                Debug.Log("We got Internet..." + www.text);
                AppConfig.isOnline = true;
            }
            else {
                Debug.Log("No internet..." + www.error);
                AppConfig.isOnline = false;
            }
        }
    }


    public static void MinimizeApp() {
        // Works only on Android, because it calls the current activity's moveTaskToBack through
        // the Java bridge.
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call<bool>("moveTaskToBack", true);
    }

    public static void SetAlphaToUIGameObject(GameObject go, float value, bool alsoChildrens = false) {
        if (go != null) {
            Image image = go.GetComponent<Image>();
            if (image != null) {
                // Overwrites any tint with white and the given alpha. Only direct children are
                // reached, not deeper levels.
                image.color = new Color(1, 1, 1, value);
            }
            if (alsoChildrens) {
                for (int i = 0; i <= go.transform.childCount - 1; i++) {
                    image = go.transform.GetChild(i).gameObject.GetComponent<Image>();
                    if (image != null) {
                        image.color = new Color(1, 1, 1, value);
                    }
                }
            }
        }
    }

    public static void ScrollRectMoveToScrollValue(ScrollRect scrollRect, float value = 1) {
        if (scrollRect != null) {
            // In ScrollRect, a vertical value of 1 is the top and 0 is the bottom.
            scrollRect.verticalNormalizedPosition = value;
        }
    }

    //Get Coordinates on Screen
    public static Vector2 GetScreenCoordinates(RectTransform uiElement) {
        Vector3[] worldCorners = new Vector3[4];
        uiElement.GetWorldCorners(worldCorners);
        // GetWorldCorners fills the corners clockwise from bottom-left, so index 0 is the
        // bottom-left corner in world space.
        return new Vector2(worldCorners[0].x, worldCorners[0].y);
    }

    public static string GetFacebookImageUrl(string userId, int imgWidth, int imgHeight, string imageType = "large") {
        string URL = "https://graph.facebook.com/" + userId + "/picture?type=" + imageType + "&width=" + imgWidth + "&height=" + imgHeight;
        Debug.Log(URL);
        return URL;

    }


    //for generic list
    public static int ClampedIntForGenericList<T>(int value, List<T> list) {
        // Example: with a list of 3 items, a value of 7 becomes 2 and a value of -1 becomes 0.
        return Mathf.Clamp(value, 0, list.Count - 1);
    }

    //Json from file
    public static TypeOfValue ReadAndLoadJson<TypeOfValue>(TypeOfValue objectParam, string filePath) {
        // Joined by plain concatenation, so filePath must be relative and must not start with a
        // separator. If the file is missing, the result is default, which is null for class types.
        filePath = LocalStorage.GetLocalPath() + filePath;
        if (System.IO.File.Exists(filePath)) {
            string dataJson = System.IO.File.ReadAllText(filePath);
            objectParam = JsonUtility.FromJson<TypeOfValue>(dataJson);
            Debug.Log("Json loaded");
        }
        else {
            objectParam = default(TypeOfValue);
            Debug.Log("Such file is not created");
        }
        return objectParam;
    }

    public static string SaveToJSON<TypeOfValue>(TypeOfValue objecParam, string filePath) {
        // WriteAllText replaces any existing file at destination.
        string contentJson = JsonUtility.ToJson(objecParam);
        string destination = LocalStorage.GetLocalPath() + filePath;

        System.IO.File.WriteAllText(destination, contentJson);

        return contentJson;
    }

    [System.Serializable]
    public struct JsonDateTime {
        public long value;
        public static implicit operator DateTime(JsonDateTime jdt) {
            return DateTime.FromFileTime(jdt.value);
        }
        public static implicit operator JsonDateTime(DateTime dt) {
            JsonDateTime jdt = new JsonDateTime ();
            jdt.value = dt.ToFileTimeUtc();
            return jdt;
        }
    }


}
