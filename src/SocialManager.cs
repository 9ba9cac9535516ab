using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using P31RestKit.LitJson;

public class SocialManager : MonoBehaviour
{
	public delegate void logInAction ();
	//this is used to know when a user is loggedin with facebook ... so that i do not have to use facebook unity elsewhere
	public static event logInAction OnLogged = () => {};
	public static bool isLoggedIn = false;

	/// <summary>
	/// Tells HandleGenericCall which request the incoming result belongs to, so it must be set
	/// before each FB call that uses that handler.
	/// </summary>
	public static FacebookActionsRequests facebookActionRequest;
	
	/// <summary>
	/// First Start
	/// </summary>
	public static void InitializeSocial()
	{
		FB.Init(OnInitComplete, OnHideUnity);
	}
	
	/// <summary>
	/// Decide if there is a valid fb session 
	/// else perform the FB login
	/// </summary>
	public static void LoginOnFacebook()
	{
		//we are starting loggin process
		facebookActionRequest = FacebookActionsRequests.Login;

		// When FB is not initialised, this only starts init. OnInitComplete then sees Login still
		// pending and calls back here.
		if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn == false)
            {
				//thease are the permitions needed
				var perms = new List<string>() {"email","user_friends"};
				FB.LogInWithReadPermissions(perms, HandleGenericCall);
				AnalyticsManager.ReportEvent("LoginOnFacebook", string.Empty, string.Empty);
            }
            else
            {
				//we are now loggin in
				StartGettingUserData();
            }
        }
		else
		{
			InitializeSocial();
		}
	}
	
	/// <summary>
	/// Logout from facebook
	/// </summary>
	public static void LogoutFromFacebook()
	{
		AnalyticsManager.ReportEvent("LogoutFromFacebook", string.Empty, string.Empty);
		// isLoggedIn is cleared here; LoginOnFacebook does not read it.
		FB.LogOut();
		isLoggedIn = false;
	}
	
	
	//Facebook actions....
	public enum FacebookActionsRequests
	{
		None,
		Login,
		Me,
		GetEvents,
		GetAvatar
	}

	public static void StartGettingUserData()
	{
		facebookActionRequest = FacebookActionsRequests.Me;
		FB.API("/me?fields=name,first_name,id", HttpMethod.GET, HandleGenericCall);
	}
	
	/// <param name="result">Result.</param>
	public static void HandleGenericCall(IResult result)
	{
		if(result == null)
		{
			Debug.Log("FB: Null response");
			return;
		}
		
		if(!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("FB: Error: " + result.Error);
		}
		else if(result.Cancelled)
		{
			Debug.Log("FB: Cancelled: " + result.RawResult);
		}
		else if(!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log("FB: Success: "+facebookActionRequest+" >> " + result.RawResult);
			
			// Each step chains to the next: a login success requests /me, and a /me success
			// requests the avatar.
			if(facebookActionRequest == FacebookActionsRequests.Login)
            {
				//if the login is successful
                isLoggedIn = true;
				//we can start getting Facebook result
				StartGettingUserData();
            }
            else if (facebookActionRequest == FacebookActionsRequests.Me)
            {
				UserManager.DecodeFacebookUser(result.RawResult);
				//start consigging the avatar picture
				facebookActionRequest = FacebookActionsRequests.GetAvatar;
				// The avatar result goes to GetFacebookAvatar, not to HandleGenericCall, and that
				// handler fires OnLogged.
				FB.API("me/picture?type=square&height=128&width=128", HttpMethod.GET, GetFacebookAvatar, null);
				isLoggedIn = true;
            }
		}
        else
        {
			Debug.Log("FB: Empty response");
        }
	}
	
	public static void OnInitComplete()
	{
		Debug.Log("FB: Init complete");

		if (facebookActionRequest == FacebookActionsRequests.Login)
		{
			LoginOnFacebook();
		}
	}

	
	/// <param name="isGameShown">If set to <c>true</c> is game shown.</param>
	public static void OnHideUnity(bool isGameShown)
	{
			Debug.Log("FB: Is game shown: " + isGameShown);
	}

	
	/// <param name="result">Result.</param>
	public static void GetFacebookAvatar(IGraphResult result)
	{
		if (result.Texture != null)
			{
				Debug.Log("Image from collected");
	            //Avatar image
	            UserManager.userFacebookAvatar = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
			}
            else
            {
				UnityEngine.Debug.LogWarning("Image from FB is null");
            }

		// Fires whether or not a texture arrived.
		OnLogged();
	}
    
	public static void InviteFriends()
	{
		// When FB is not initialised or the user is not logged in, this only starts that step and
		// returns; the invite is not sent on this call.
		if (!FB.IsInitialized)
		{
			InitializeSocial();
        		return;
		}
		
		if (!FB.IsLoggedIn)
		{
			LoginOnFacebook();
			return;
		}

		FB.AppRequest("I'm playing Word Farm Animal Kingdom! Come and join me!", null, null, null, null, null, "Word Farm Animal Kingdom", result => {
			Debug.Log($"App request:{result.RawResult}");
			// The 250-coin reward is granted once: InvitedFriendsKey becomes 1 after the first
			// request that succeeds without being cancelled.
			if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && PlayerPrefs.GetInt("InvitedFriendsKey", 0) == 0)
			{
				StorageManager.AddCurrency(StorageManager.Currencies.Coins, 250);
				PlayerPrefs.SetInt("InvitedFriendsKey", 1);
				//update the UI
				if (GameController.instance != null)
					GameController.instance.viewController.UpdateSocialUI();
			}
		});
	}

	/// <summary>
	/// Methid to share the game
	/// caption = descrpition
	/// </summary>
	/// <param name="shareDescription">Share description.</param>
	/// <param name="shareImage">Share image.</param>
	public static void ShareGame(string shareDescription, System.Uri shareImage = null)
	{
		// As with invites, a missing init or login only starts that step; nothing is shared on
		// this call.
		if (!FB.IsInitialized)
		{
			InitializeSocial();
        		return;
		}
		
		if (!FB.IsLoggedIn)
		{
			LoginOnFacebook();
			return;
		}
		
		FB.ShareLink(new System.Uri("http://renrimex.com/word-farm-animal-kingdom"), "Word Farm Animal Kingdom", shareDescription, shareImage, HandleGenericCall);
	}
	
}
