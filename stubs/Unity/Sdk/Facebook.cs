// Stand-in for the Facebook SDK (Facebook.Unity): sign-in with one fixed local user, no network.
// Every callback is delivered on a later frame through Engine.NextFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public delegate void FacebookDelegate<in T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    internal class LocalResult : IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        private const string UserJson = "{\"name\":\"Local Player\",\"first_name\":\"Local\",\"id\":\"1000000000\"}";

        private static bool initCalled;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        // As the SDK, a second call only warns: its callback never comes.
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            if (initCalled)
            {
                Debug.LogWarning("FB stand-in: FB.Init() has already been called.");
                return;
            }
            initCalled = true;
            Debug.Log("FB stand-in: Init");
            Engine.NextFrame(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
        {
            Debug.Log("FB stand-in: log in as the local user");
            Engine.NextFrame(() =>
            {
                IsLoggedIn = true;
                if (callback != null)
                {
                    callback(new LocalResult { RawResult = "{\"user_id\":\"1000000000\",\"access_token\":\"local-token\"}" });
                }
            });
        }

        public static void LogOut()
        {
            Debug.Log("FB stand-in: log out");
            IsLoggedIn = false;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            Debug.Log("FB stand-in: API " + method + " " + query);
            // The method and form data are ignored and nothing is sent. Paths starting with me get
            // fixed answers, with me/picture tested first because it also starts with me, and
            // other paths get an error, where the SDK queries the Graph API.
            string path = query == null ? string.Empty : query.TrimStart('/');
            LocalResult result = new LocalResult();
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in";
            }
            else if (path.StartsWith("me/picture", StringComparison.Ordinal))
            {
                result.Texture = new Texture2D(128, 128);
                result.RawResult = "{\"picture\":\"local\"}";
            }
            else if (path.StartsWith("me", StringComparison.Ordinal))
            {
                result.RawResult = UserJson;
            }
            else
            {
                result.Error = "Unknown query: " + query;
            }
            Deliver(callback, result);
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IResult> callback)
        {
            Debug.Log("FB stand-in: app request \"" + title + "\": " + message);
            Deliver(callback, new LocalResult { RawResult = "{\"request\":\"local-request\",\"to\":[]}" });
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IResult> callback)
        {
            Debug.Log("FB stand-in: share link " + contentURL + " \"" + contentTitle + "\": " + contentDescription);
            Deliver(callback, new LocalResult { RawResult = "{\"postId\":\"local-post\"}" });
        }

        // Takes any FacebookDelegate<IResult> or FacebookDelegate<IGraphResult> (the delegate is contravariant).
        private static void Deliver(FacebookDelegate<LocalResult> callback, LocalResult result)
        {
            Engine.NextFrame(() =>
            {
                if (callback != null)
                {
                    callback(result);
                }
            });
        }
    }
}
