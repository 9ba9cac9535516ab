/*
 * Tests for the start scene, where AppLoader fetches game settings and the level bundle before
 * opening the main menu. Environment variables and Serve choose what the server answers, and
 * Application.internetReachability fakes being offline. The tests check the downloaded levels
 * file, stored level counts and versions, first-run menu values, the new-levels panel and the
 * no-internet panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartDownloadsTheLevelsAndOpensTheMainMenu()
    {
        Load(Scenes.First);
        RunUntil(() => Scene == "MainMenu");
        Step();

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "levels")));
        Assert.Equal(15, PlayerPrefs.GetInt("totalGameLevels"));
        Assert.Equal("50", MenuController.instance.textCurrencyCoins.text);
        Assert.Equal("0", MenuController.instance.textCurrencyStars.text);
        Assert.Equal("Guest", MenuController.instance.textUserName.text);
        Assert.Equal("default-avatar", MenuController.instance.userAvatar.sprite.name);

        // A later start finds newer levels on the server, downloads them again and says so.
        Environment.SetEnvironmentVariable("LEVELS_VERSION", "2");
        Load("AppLoad");
        AppLoader loader = Find<AppLoader>();
        RunUntil(() => loader.panelNewLevels.activeSelf);
        // One download per start, two in total. Only the second start reports new levels, with
        // version 2.
        Assert.Equal(2, LogCount("Bundle downloaded!"));
        Assert.Equal(1, LogCount("Reporting event: NewLevelsDownloaded > versionControl > 2"));
        Assert.Equal(2, PlayerPrefs.GetInt("latestBundleLevelVersionControl"));
        loader.LoadMenu();
        Step(2);
        Assert.Equal("MainMenu", Scene);
    }

    static void StartShowsNoInternet()
    {
        Load("AppLoad");
        AppLoader loader = Find<AppLoader>();
        RunUntil(() => loader.panelNoInternet.activeSelf);
    }

    [Fact]
    public void StartWithoutTheServerOrItsLevelsShowsNoInternet()
    {
        // The server address is saved here and restored once the unreachable case is done.
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // Port 1 on localhost refuses the connection, so the loader finds no server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/");
        StartShowsNoInternet();
        Assert.Equal("AppLoad", Scene);

        // An offline device asks the server nothing more.
        Application.internetReachability = NetworkReachability.NotReachable;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
        StartShowsNoInternet();
        // The pause and the extra frames let any request run before the log is checked.
        Thread.Sleep(300);
        Step(3);
        Assert.DoesNotContain("From game settings", Log);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // A failing query.php shows the no-internet panel. The next case answers with a valid
        // level count, yet the bundle download fails and the app still stays in AppLoad.
        Serve(new Dictionary<string, string> { { "get_time.php", "OK" }, { "query.php", "Server busy" } });
        StartShowsNoInternet();
        Serve(new Dictionary<string, string> { { "get_time.php", "OK" }, { "query.php", "OK_{\"numLevels\":15,\"levelsVersionControl\":1}" } });
        StartShowsNoInternet();
        Assert.Contains("Bundle download error!", Log);
        Assert.Equal("AppLoad", Scene);
    }
}
