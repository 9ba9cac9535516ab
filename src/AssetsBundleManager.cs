/*
 * Downloads the levels asset bundle to local storage and later loads single level text assets from
 * it. Both operations report through static state fields rather than return values: callers start
 * the coroutine, then read bundleDownloadState or loadingLevelState. A loaded level is left in
 * levelTextAsset. The downloaded file is always written under the fixed name levels, which is the
 * file LoadLevelCoroutine opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AssetsBundleManager : MonoBehaviour
{

    public enum BundleDownloadStates
    {
        None,
        Downloading,
        Error,
        Done
    }

    public enum LoadingLevelStates
    {
        None,
        Loading,
        Error,
        Loaded
    }

    public static AssetBundle bundle;
    public static BundleDownloadStates bundleDownloadState;
    public static LoadingLevelStates loadingLevelState;
    public static TextAsset levelTextAsset;


    public static bool CheckIfExistsOnLocal(string bundleName)
    {
        string path = LocalStorage.GetLocalPath() + bundleName;

        if (System.IO.File.Exists(path))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the server folder for the running platform. Any platform other than Android, iPhone
    /// and the macOS editor falls back to windows.
    /// </summary>
    public static string GetPlatformPrefix()
    {
        string platformPrefix = "windows";


        if (Application.platform == RuntimePlatform.Android)
        {
            platformPrefix = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformPrefix = "ios";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            platformPrefix = "osx";
        }
        return platformPrefix;

    }




  

    public static IEnumerator DownloadBundle()
    {
        bundleDownloadState = BundleDownloadStates.Downloading;

        // Example on Android: url_assetBundles + "android/" + assetBundleLevelsName.
        string filePath = AppConfig.url_assetBundles + GetPlatformPrefix() + "/" + AppConfig.assetBundleLevelsName;

        Debug.Log("Start downloading bundle: " + filePath);

        WWW www = new WWW(filePath);

        yield return www;

        if (www.error != null)
        {
            Debug.Log("Getting bundle: " + www.error);
            bundleDownloadState = BundleDownloadStates.Error;
        }
        else
        {


            Debug.Log("Getting bundle OK: " + filePath);

            string localPath = LocalStorage.GetLocalPath() + "levels";
            // Overwrites any earlier bundle file, and Done is set only after the write returns.
            System.IO.File.WriteAllBytes(localPath, www.bytes);
            bundleDownloadState = BundleDownloadStates.Done;
        }
    }



    public static IEnumerator LoadLevelCoroutine(string levelId)
    {
        // Unloads loaded bundles first so the same file can be opened again. Passing false keeps
        // assets already taken from them, such as an earlier levelTextAsset.
        AssetBundle.UnloadAllAssetBundles(false);


        loadingLevelState = LoadingLevelStates.Loading;

        string path = System.IO.Path.Combine(LocalStorage.GetLocalPath(), "levels");

        AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(path);

        yield return bundleRequest;

 

        if (bundleRequest == null || bundleRequest.assetBundle == null)
        {
            Debug.Log("Loading Bundle from local: Null!");
            loadingLevelState = LoadingLevelStates.Error;
        }
        else
        {
            Debug.Log("Loading Bundle from local: OK!");


        
            // levelId is the asset name inside the bundle. LoadAsset is synchronous, so the yield
            // below only waits one frame.
            levelTextAsset = bundleRequest.assetBundle.LoadAsset<TextAsset>(levelId);



            yield return levelTextAsset;

            if (levelTextAsset != null)
            {
                Debug.Log("Level " + levelId + " loaded from bundle!");
                loadingLevelState = LoadingLevelStates.Loaded;
            }
            else
            {
                loadingLevelState = LoadingLevelStates.Error;
                Debug.LogWarning("Level in Bundle is empty!");
            }

        }

        // Unloading with false leaves levelTextAsset usable after the bundle is closed.
        AssetBundle.UnloadAllAssetBundles(false);

    }


}
