using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a new run of the game would: the game's and the engine's static state as at
// start-up, a saved-data folder of its own, the game server stand-in, and the log captured.
public abstract class GameTest : IDisposable
{
    static readonly string serverUrl;
    static readonly List<(FieldInfo field, object value, object[] items)> statics = new List<(FieldInfo, object, object[])>();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly List<HttpListener> listeners = new List<HttpListener>();

    static GameTest()
    {
        serverUrl = FreeAddress();
        GameServer.Start(serverUrl);
        Scenes.Register();
        foreach (Type type in typeof(GameController).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()))
        {
            if (type.IsGenericTypeDefinition)
            {
                continue;
            }
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral)
                {
                    object value = field.GetValue(null);
                    statics.Add((field, value, value is IEnumerable items && !(value is string) ? items.Cast<object>().ToArray() : null));
                }
            }
        }
    }

    protected GameTest()
    {
        foreach ((FieldInfo field, object value, object[] items) in statics)
        {
            if (!field.IsInitOnly)
            {
                field.SetValue(null, value);
            }
            if (items != null)
            {
                Refill(value, items);
            }
        }
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        Environment.SetEnvironmentVariable("LEVELS_VERSION", null);
        UnityEngine.Random.InitState(1);
        Console.SetOut(log);
    }

    static string FreeAddress()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        return address;
    }

    // A server of the test's own, for answers the game server stand-in never gives: a request whose
    // path ends with a key gets its text, any other is not found. The game's addresses go to it.
    protected void Serve(Dictionary<string, string> answers)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(FreeAddress());
        listener.Start();
        listeners.Add(listener);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", listener.Prefixes.Single());
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                string answer = answers.FirstOrDefault(a => context.Request.Url.AbsolutePath.EndsWith(a.Key)).Value;
                context.Response.StatusCode = answer == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "Not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
    }

    static void Refill(object collection, object[] items)
    {
        if (collection is Array array)
        {
            Array.Copy(items, array, items.Length);
            return;
        }
        collection.GetType().GetMethod("Clear").Invoke(collection, null);
        foreach (object item in items)
        {
            if (collection is IDictionary dictionary)
            {
                dictionary.Add(item.GetType().GetProperty("Key").GetValue(item), item.GetType().GetProperty("Value").GetValue(item));
            }
            else
            {
                collection.GetType().GetMethod("Add").Invoke(collection, new[] { item });
            }
        }
    }

    // A message that threw is logged and the frame went on, as in Unity; no test accepts that.
    public void Dispose()
    {
        Console.SetOut(console);
        listeners.ForEach(listener => listener.Close());
        Assert.DoesNotContain("Exception", log.ToString());
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected int LogCount(string text)
    {
        return Log.Split(text).Length - 1;
    }

    protected static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    protected static void Step(int frames = 1, float deltaTime = 0.1f)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(deltaTime);
        }
    }

    // Runs frames until the condition holds; the server answers in real time.
    protected static void RunUntil(Func<bool> condition)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            Engine.Step(0.1f);
            Thread.Sleep(1);
        }
    }

    // The scene is built at the end of the first frame; its Start messages run on the second.
    protected static void Load(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        Step(2);
    }

    protected static T Find<T>() where T : Component
    {
        return Engine.objects.Select(go => go.GetComponent<T>()).First(c => c != null);
    }

    // The start (AppLoad), as every run of the game begins, up to the main menu.
    protected static void Boot()
    {
        Load("AppLoad");
        RunUntil(() => Scene == "MainMenu");
        Step();
    }

    // Touches the word's letters in turn, as the event system reports them, and releases.
    protected static void Drag(string word)
    {
        List<GameInputLetter> touched = new List<GameInputLetter>();
        foreach (char c in word)
        {
            GameInputLetter letter = GameController.instance.lettersButtons.First(l => l.letter == c.ToString() && !touched.Contains(l));
            touched.Add(letter);
            letter.OnPointerEnter(new PointerEventData());
        }
        Input.ReleaseMouseButton(0);
        Step();
    }

    // Finds the level's words, waits for its end screen and presses next.
    protected static void FinishLevel(params string[] words)
    {
        foreach (string word in words)
        {
            Drag(word);
        }
        Step(13);
        GameController.instance.LoadNextLevel();
        Step(13);
    }

    protected static void PlayLevel(int level)
    {
        Boot();
        GameController.currentLevelNumber = level;
        Load("Game");
        WaitForLevel();
    }

    // Until the Game scene's controller has started and loaded its level.
    protected static void WaitForLevel()
    {
        RunUntil(() => GameController.instance != null && GameController.mapLoaded);
    }
}
