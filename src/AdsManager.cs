/*
 * Wraps one ad client, created once in a static initializer, behind static calls. Initialize
 * registers whatever `instance` holds at that moment as the rewarded-video listener.
 * `ShowRewardedVideo` and the `onRewardedVideoFinished` callback share `pendingReward`: the first
 * stores which reward to pay, and the second reads it.
 */
using AppodealAds.Unity;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

/// <summary>
/// Banners, interstitials and rewarded videos through the ad network's client. A finished video
/// pays the reward it was shown for; no ads stops banners and interstitials.
/// </summary>
public class AdsManager : MonoBehaviour, IRewardedVideoAdListener
{
	public enum RewardTypes
	{
		FreeCoinsForVideo,
		TryBallGameAgain,
		HintRecipe,
		MetaGameSkipGrowing
	}

	public static AdsManager instance;

	static IAppodealAdsClient client = AppodealAdsClientFactory.GetAppodealAdsClient();
	/// <summary>
	/// Only one reward is remembered. If a second `ShowRewardedVideo` runs before the first video
	/// finishes, it overwrites this, so the finished video pays the later type.
	/// </summary>
	static RewardTypes pendingReward;

	public static void Initialize()
	{
		string appKey = "YOUR_APPODEAL_APP_KEY";

		// The three ad types are OR-ed into one flag value, so all three are set up in this single
		// call.
		client.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER_BOTTOM | Appodeal.REWARDED_VIDEO);
		client.setRewardedVideoCallbacks(instance);
	}

	public static void ReloadAndShowBanner()
	{
		// The banner is hidden first. `ShowBanner` returns early under no-ads, so in that case the
		// banner ends up hidden.
		HideBanner();
		ShowBanner();
	}

	public static void ShowBanner()
	{
		if (UserManager.NoAdsEnabled)
			return;

		client.show(Appodeal.BANNER_BOTTOM);
	}

	public static void HideBanner()
	{
		// This is not gated by no-ads, so it can still remove a banner after no-ads is turned on.
		client.hide(Appodeal.BANNER_BOTTOM);
	}

	public static void ShowInterstitial()
	{
		if (UserManager.NoAdsEnabled)
			return;

		client.show(Appodeal.INTERSTITIAL);
	}

	public static void TryToShowAdOnLevelLoad()
	{
		// Unlike `ShowInterstitial`, this shows only an ad that is already loaded. That makes the
		// counter below count only ads actually shown, and the count is saved each time.
		if (UserManager.NoAdsEnabled || !client.isLoaded(Appodeal.INTERSTITIAL))
			return;

		client.show(Appodeal.INTERSTITIAL);
		UserManager.interstitialCounter++;
		UserManager.SaveLocalUserData();
	}

	public static bool IsRewardedVideoAvailable()
	{
		return client.isLoaded(Appodeal.REWARDED_VIDEO);
	}

	public static void ShowRewardedVideo(RewardTypes rewardType)
	{
		// This is set before `show` so that the finish callback can read it.
		pendingReward = rewardType;
		client.show(Appodeal.REWARDED_VIDEO);
	}

	public void onRewardedVideoFinished(double amount, string name)
	{
		Debug.Log("Rewarded video finished: " + pendingReward);

		// The `amount` and `name` passed by the network are not used; the reward is chosen only by
		// `pendingReward`.
		switch (pendingReward)
		{
		case RewardTypes.FreeCoinsForVideo:
			PanelReward.ShowPanelAndReward(AppConfig.rewardCoinsPerFreeVideo);
			break;
		case RewardTypes.TryBallGameAgain:
			GameController.instance.ballsMiniGameController.RestartGame();
			break;
		case RewardTypes.HintRecipe:
			RecipeMiniGameController.instance.Hint();
			break;
		case RewardTypes.MetaGameSkipGrowing:
			MetaGameController.instance.Reduce30Min();
			break;
		}
	}
}
