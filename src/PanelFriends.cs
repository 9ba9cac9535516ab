/*
 * Shows the player's Facebook friends. If not logged in, it starts a login and stops; otherwise it
 * clears the grid, asks the Graph API for the friend list and adds one entry per friend through
 * PushNewFriend. The panel opens right away, before the asynchronous result arrives.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class PanelFriends : MonoBehaviour
{
    public static PanelFriends instance;

    public Transform gridContent;

    public GameObject prefabFriendEntry;

    public void Initialize()
    {
        instance = this;
        if (!FB.IsLoggedIn)
        {
            SocialManager.LoginOnFacebook();
            return;
        }
        Debug.Log("Getting friends...");
        // Clearing first keeps a repeated Initialize from duplicating entries.
        CustomUtils.RemoveAllChilds(gridContent);
        string query = "/me/friends";
        FB.API(query, HttpMethod.GET, delegate(IGraphResult result)
        {
            // On an error or cancellation, the grid stays empty.
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                return;
            }
            Dictionary<string, object> dictionary = (Dictionary<string, object>)Json.Deserialize(result.RawResult);
            List<object> list = (List<object>)dictionary["data"];
            foreach (object item in list)
            {
                SocialManager.User user = new SocialManager.User();
                user.userName = CustomUtils.GetFirstName((string)((Dictionary<string, object>)item)["name"]);
                user.userId = (string)((Dictionary<string, object>)item)["id"];
                // The Graph id fills both userId and facebookId.
                user.facebookId = (string)((Dictionary<string, object>)item)["id"];
                PushNewFriend(user);
            }
        }, null);
        // This runs before the callback fires, so the panel may open empty and fill in later.
        base.gameObject.SetActive(true);
    }

    public void PushNewFriend(SocialManager.User friend)
    {
        // A null friend is skipped and adds no entry.
        if (friend != null)
        {
            GameObject obj = CustomUtils.InstantiateGameObjectOnParent(prefabFriendEntry, gridContent);
            FriendUIEntry component = obj.GetComponent<FriendUIEntry>();
            component.Initialize(friend);
        }
    }

    public void ClosePanel()
    {
        base.gameObject.SetActive(false);
    }
}
