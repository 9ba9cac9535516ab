using System;
using System.IO;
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
        Assert.Equal(2, LogCount("Bundle downloaded!"));
        Assert.Equal(1, LogCount("Reporting event: NewLevelsDownloaded > versionControl > 2"));
        Assert.Equal(2, PlayerPrefs.GetInt("latestBundleLevelVersionControl"));
        loader.LoadMenu();
        Step(2);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void StartWithoutTheServerShowsNoInternet()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/");
        Load("AppLoad");
        AppLoader loader = Find<AppLoader>();

        RunUntil(() => loader.panelNoInternet.activeSelf);
        Assert.Equal("AppLoad", Scene);
    }
}
