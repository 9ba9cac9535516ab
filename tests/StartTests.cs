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
        Assert.Equal(10, PlayerPrefs.GetInt("totalGameLevels"));
        Assert.Equal("50", MenuController.instance.textCurrencyCoins.text);
        Assert.Equal("0", MenuController.instance.textCurrencyStars.text);
        Assert.Equal("Guest", MenuController.instance.textUserName.text);
        Assert.Equal("default-avatar", MenuController.instance.userAvatar.sprite.name);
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
