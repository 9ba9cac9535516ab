// The start: stands in for the Unity player. Starts the game server stand-in, loads the first scene
// and runs the frame loop in real time until stopped, printing the log.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(serverUrl))
        {
            serverUrl = GameServer.DefaultAddress;
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        }
        GameServer.Start(serverUrl);
        Debug.Log("Game server stand-in on " + serverUrl + ", saved data in " + Application.persistentDataPath);

        Scenes.Register();
        SceneManager.LoadScene(Scenes.First);

        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double last = 0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)(now - last));
            last = now;
            Thread.Sleep(16);
        }
    }
}
