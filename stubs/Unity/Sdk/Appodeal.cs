// Stand-in for the Appodeal ads SDK (AppodealAds.Unity): ads are always loaded once
// initialised, showing only logs, and a rewarded video completes on a later frame.
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
        void initialize(string appKey, int adTypes);
        bool isLoaded(int adTypes);
        bool show(int adTypes);
        void hide(int adTypes);
        void setRewardedVideoCallbacks(IRewardedVideoAdListener listener);
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoFinished(double amount, string name);
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;
    }
}

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
        private bool initialized;
        private IRewardedVideoAdListener rewardedVideoListener;

        public void initialize(string appKey, int adTypes)
        {
            initialized = true;
            Debug.Log("Ads stand-in: initialised for ad types " + adTypes);
        }

        public bool isLoaded(int adTypes)
        {
            // The ad types are ignored, so every type counts as loaded once initialize has run,
            // while the SDK reports whether an ad of each type has actually loaded.
            return initialized;
        }

        public bool show(int adTypes)
        {
            if (!initialized)
            {
                Debug.Log("Ads stand-in: cannot show ad types " + adTypes + ", not initialised");
                return false;
            }
            bool shown = false;
            if (Has(adTypes, Appodeal.BANNER_BOTTOM))
            {
                Debug.Log("Ads stand-in: banner shows at the bottom");
                shown = true;
            }
            if (Has(adTypes, Appodeal.INTERSTITIAL))
            {
                Debug.Log("Ads stand-in: interstitial shows");
                shown = true;
            }
            if (Has(adTypes, Appodeal.REWARDED_VIDEO))
            {
                Debug.Log("Ads stand-in: rewarded video shows");
                // The listener is taken now, so setting another before the next frame does not
                // change who hears this reward, which is always 1 of "reward" here, not the amount
                // and name the SDK reports.
                IRewardedVideoAdListener listener = rewardedVideoListener;
                Engine.NextFrame(() =>
                {
                    if (listener != null)
                    {
                        listener.onRewardedVideoFinished(1, "reward");
                    }
                });
                shown = true;
            }
            if (!shown)
            {
                Debug.Log("Ads stand-in: nothing to show for ad types " + adTypes);
            }
            return shown;
        }

        public void hide(int adTypes)
        {
            if (Has(adTypes, Appodeal.BANNER_BOTTOM))
            {
                Debug.Log("Ads stand-in: banner hides");
            }
            else
            {
                Debug.Log("Ads stand-in: hide ad types " + adTypes);
            }
        }

        public void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        private static bool Has(int adTypes, int adType)
        {
            return (adTypes & adType) == adType;
        }
    }
}
