/*
 * Keeps the player profile and progress in static fields. Initialize loads them from PlayerPrefs
 * once per session, and SaveLocalUserData writes them back after each mutator changes a field.
 * Initialize must run before DecodeFacebookUser, which fills the FacebookUser object it creates.
 * Removing ads is signalled through the onNoAdsEnabled event.
 */
using UnityEngine;
using SQLite4Unity3d;


public class UserManager
{
	public delegate void UserManagerAction();
	public static event UserManagerAction onNoAdsEnabled = delegate{};


	public class FacebookUser{
		public string first_name;
		public string id;
	}


	public enum UserTypes
	{
		Guest = 0,
		Facebook = 1
	}




	public static bool userInitialized = false;

	public static UserTypes userType;
	public static FacebookUser facebookUser;
	public static Sprite userFacebookAvatar;

	public static string userName = "Guest";
	public static int lastLevelUnlocked = 0;
	public static int nextLevelForStarsReward = 10;
	public static int nextLevelForRateUs = 35;
	public static int extraWords = 0;
	public static int extraWordsObjective = 0;
	public static int interstitialCounter = 0;
	static int userAge = 0;
	public static int UserAge{
		get{
			return userAge;
		}
		set{
			userAge=value;
		}
	}

	//NOADS
	static bool noAdsEnabled;
	public static bool NoAdsEnabled
	{
		get
		{
			return noAdsEnabled;
		}
		set
		{
			noAdsEnabled = value;
			if (noAdsEnabled) {
				// The event fires each time the flag is set to true. Clearing the flag raises
				// nothing, and this setter never writes PlayerPrefs.
				onNoAdsEnabled();
			}
		}
	}

	public static bool notificationsEnabled;





	public static void Initialize()
	{

		if (userInitialized)
			return;

		// The FirstTime key records that the 50-coin starting grant has been paid, so it is given
		// once per PlayerPrefs store.
		if (!PlayerPrefs.HasKey ("FirstTime")) {
			StorageManager.AddCurrency (StorageManager.Currencies.Coins, 50);
			PlayerPrefs.SetInt ("FirstTime", 1);
		}

		userName = PlayerPrefs.GetString ("userName", "Guest");
		lastLevelUnlocked = PlayerPrefs.GetInt ("lastLevelUnlocked", 0);
		nextLevelForStarsReward = PlayerPrefs.GetInt ("nextLevelForStarsReward", 10);
		nextLevelForRateUs = PlayerPrefs.GetInt ("nextLevelForRateUs", 35);
		extraWords = PlayerPrefs.GetInt ("extraWords", 0);
		if (extraWords < 0) {
			extraWords = 0;
		}
		// The objective is not read from storage but fixed at 25, the same value
		// CalculateExtraWordsObjective sets.
		extraWordsObjective = 25;
		// The key spelling matches the one in SaveLocalUserData; if the two differ, the counter
		// resets to 0.
		interstitialCounter = PlayerPrefs.GetInt ("instertitialCounter", 0);
		UserAge = PlayerPrefs.GetInt ("userAge", 0);
		if (PlayerPrefs.GetInt ("noAdsEnabled", 0) == 1) {
			// This assigns the backing field directly, so loading a saved no-ads state does not
			// raise onNoAdsEnabled.
			noAdsEnabled = true;
		}

		// A missing key defaults to 1, so notifications start enabled.
		if (PlayerPrefs.GetInt ("notificationsEnabled", 1) == 1) {
			notificationsEnabled = true;
		} else {
			notificationsEnabled = false;
		}

		CalculateExtraWordsObjective ();

		if (facebookUser == null) {
			facebookUser = new FacebookUser ();
		}

		if (SocialManager.isLoggedIn) {
			userType = UserTypes.Facebook;
		} else {
			userType = UserTypes.Guest;
		}

		// A stored Facebook id with no live session triggers a login attempt.
		if (PlayerPrefs.HasKey ("FacebookUserId") && !SocialManager.isLoggedIn) {
			SocialManager.LoginOnFacebook ();
		}

		userInitialized = true;
	}

	public static Sprite GetUserAvatar()
	{
		Sprite userAvatar = null;

		// A Facebook user whose avatar has not been set yet gets null rather than the default
		// sprite.
		if (userType == UserTypes.Facebook) {
			if (userFacebookAvatar != null) {
				userAvatar = userFacebookAvatar;
			}
		} else {
			userAvatar = Resources.Load<Sprite> ("User/default-avatar");
		}
		return userAvatar;
	}

	public static void DecodeFacebookUser(string json)
	{
		// This overwrites fields of the existing facebookUser. The id is stored so the next
		// Initialize can log in again.
		JsonUtility.FromJsonOverwrite(json, facebookUser);

		userName = facebookUser.first_name;
		userType = UserTypes.Facebook;
		PlayerPrefs.SetString ("FacebookUserId", facebookUser.id);
		Debug.Log ("Facebook User assigned: " + facebookUser.first_name);
		SaveLocalUserData ();
	}

	public static void SaveLocalUserData(){
		PlayerPrefs.SetString ("userName", userName);
		PlayerPrefs.SetInt ("lastLevelUnlocked", lastLevelUnlocked);
		PlayerPrefs.SetInt ("extraWords", extraWords);
		PlayerPrefs.SetInt ("extraWordsObjective", extraWordsObjective);
		PlayerPrefs.SetInt ("instertitialCounter", interstitialCounter);
		PlayerPrefs.SetInt ("nextLevelForStarsReward", nextLevelForStarsReward);
		PlayerPrefs.SetInt ("nextLevelForRateUs", nextLevelForRateUs);

		if (noAdsEnabled) {
			PlayerPrefs.SetInt ("noAdsEnabled", 1);
		} else {
			PlayerPrefs.SetInt ("noAdsEnabled", 0);
		}

		if (notificationsEnabled) {
			PlayerPrefs.SetInt ("notificationsEnabled", 1);
		} else {
			PlayerPrefs.SetInt ("notificationsEnabled", 0);
		}
	}

	public static void ToogleNotificationsEnabled(){
		notificationsEnabled = !notificationsEnabled;
		UserManager.SaveLocalUserData ();
		AnalyticsManager.ReportEvent ("NotificationsState", "state", notificationsEnabled.ToString ());
	}

	public static void SetNoAdsEnabled()
	{
		Debug.Log ("SetNoAdsEnabled");
		NoAdsEnabled = true;

		AdsManager.HideBanner ();

		if (noAdsEnabled) {
			PlayerPrefs.SetInt ("noAdsEnabled", 1);
		} else {
			PlayerPrefs.SetInt ("noAdsEnabled", 0);
		}
	}



	public static void SetLastLevelUnlocked(int levelId){
		lastLevelUnlocked = levelId;
		SaveLocalUserData ();
	}

	public static void IncreaseNextLevelForStarsReward(){
		StorageManager.AddCurrency (StorageManager.Currencies.Stars, AppConfig.rewardStarsPerRegion);
		// Stars are granted first, then the threshold moves on by 10, for example from 10 to 20.
		nextLevelForStarsReward += 10;
		SaveLocalUserData ();
	}

	public static void IncreaseNextLevelForRateUs(){
		nextLevelForRateUs += 10;
		SaveLocalUserData ();
	}

	public static void AddMyExtraWords()
	{
		extraWords += 1;
		SaveLocalUserData ();
	}

	public static void CleanExtraWords()
	{
		// Spends 25 words, clamped at zero: 30 becomes 5 and 10 becomes 0. The view refresh needs
		// GameController.instance to exist.
		extraWords -= 25;
		if (extraWords < 0) {
			extraWords = 0;
		}
		SaveLocalUserData ();
		GameController.instance.viewController.UpdateExtraWordsValue ();
	}

	public static void CalculateExtraWordsObjective(){
		extraWordsObjective = 25;
	}
	  

	public static void RandomizeArray(char[] arr)
	{    
		// With int arguments Range excludes i, so each position swaps with one at a strictly lower
		// index. Empty and one-element arrays are left unchanged.
		for (var i = arr.Length - 1; i > 0; i--) {        
			var r = UnityEngine.Random.Range (0, i);        
			var tmp = arr [i];        
			arr [i] = arr [r];        
			arr [r] = tmp;    
		}
	}

	public static void RandomizeArray(string[] arr)
	{    
		// The same in-place shuffle as the char overload.
		for (var i = arr.Length - 1; i > 0; i--) {        
			var r = UnityEngine.Random.Range (0, i);        
			var tmp = arr [i];        
			arr [i] = arr [r];        
			arr [r] = tmp;    
		}
	}

}
