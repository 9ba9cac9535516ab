/*
 * A debug panel whose public methods are hooks for showing ads and message pop-ups, granting coins
 * and switching the no-ads flag while testing.
 */
using UnityEngine;

public class TestAds : MonoBehaviour {



	public Sprite testImage;

	static StorageManager.Currencies Currency;

	void Start () {
		// Outside dev mode the whole GameObject is removed, so none of these hooks can be reached.
		if (!AppConfig.devMode) {
			Destroy (this.gameObject);
		}
	}

	void Update () {
		
	}

	public void ShowBanner(){
	}

	public void HideBanner(){
	}

	public void ShowInterstitial(){
		AdsManager.ShowInterstitial ();
	}

	public void ShowRewardedVideo(){
		AdsManager.ShowRewardedVideo (AdsManager.RewardTypes.FreeCoinsForVideo);
	}

	public void EnableAds(){
		// Only setting the flag to true raises onNoAdsEnabled, and neither setter call here saves
		// the flag to PlayerPrefs.
		UserManager.NoAdsEnabled = false;
	}

	public void DisableAds(){
		UserManager.NoAdsEnabled = true;
	}

	public void ShowMessageWithouthImage(){
		PopUpMessageManager.OpenMessagePanel (false, "This is a test text for message panel without a image", null, null, PanelMessage.MessageType.Normal);
	}

	public void ShowMessageWithImage(){
		PopUpMessageManager.OpenMessagePanel (true, "This is a test text for message panel with a image", testImage, null, PanelMessage.MessageType.Normal);
	}

	public void CheatCoins(int i){
		StorageManager.AddCurrency (StorageManager.Currencies.Coins, i);
	}
}
