// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over real HTTP. The setting
// GAME_SERVER_URL (an environment variable with the game server stand-in's base address) sends
// every http(s) address to that server, keeping the path. file:// and Android's streaming-assets
// address (jar:file://<dataPath>!/assets/<name>) read Assets/StreamingAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : IWaitable, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            const string streamingAssets = "!/assets/";
            // File and streaming-asset addresses are read synchronously, so isDone is already true
            // when the constructor returns, while Unity's WWW loads them in the background.
            if (url.StartsWith("jar:file://") && url.Contains(streamingAssets))
            {
                ReadFile(Path.Combine(Application.dataPath, "StreamingAssets", url.Substring(url.IndexOf(streamingAssets) + streamingAssets.Length)));
            }
            else if (url.StartsWith("file://"))
            {
                ReadFile(url.Substring("file://".Length));
            }
            else
            {
                Task.Run(() => Request(url, form));
            }
        }

        public bool isDone
        {
            get { return done; }
        }

        bool IWaitable.Done
        {
            get { return done; }
        }

        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        // Nothing native is held here to release.
        public void Dispose()
        {
        }

        static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                return url;
            }
            return new Uri(new Uri(server), new Uri(url).PathAndQuery).ToString();
        }

        void ReadFile(string path)
        {
            if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                error = "Couldn't open file " + path;
            }
            done = true;
        }

        async Task Request(string url, WWWForm form)
        {
            try
            {
                string target = Redirect(url);
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(target)
                    : await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }
    }
}
