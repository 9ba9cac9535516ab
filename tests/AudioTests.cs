using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    static AudioSource Music
    {
        get { return AudioManager._main.musicSource[0]; }
    }

    [Fact]
    public void MuteIsSavedAndAppliedAndTheMusicGoesOnInTheNextScene()
    {
        Boot();
        AudioManager._main.ToogleMusicMute();
        AudioManager._main.ToogleSoundFxsMute();
        Assert.Equal(1, PlayerPrefs.GetInt("MUSIC_MUTE"));
        Assert.Equal(1, PlayerPrefs.GetInt("SOUND_MUTE"));
        Assert.True(Music.mute);
        Assert.All(AudioManager.sources, source => Assert.True(source.mute));
        Assert.Equal("ToggleOff", MenuController.instance.buttonMusic.sprite.name);
        Assert.Equal("ToggleOff", MenuController.instance.buttonSound.sprite.name);

        // 30 steps of 0.2 s play 6 s of music, so the position passes 5 s.
        Step(30, 0.2f);
        float stoppedAt = Music.time;
        Assert.True(stoppedAt > 5);
        GameController.currentLevelNumber = 2;
        Load("Game");

        // The music keeps its position across the scene load, within half a second.
        Assert.InRange(Music.time, stoppedAt, stoppedAt + 0.5f);
        Assert.True(Music.mute);
        Assert.All(AudioManager.sources, source => Assert.True(source.mute));
        Assert.Equal("ToggleOff", GameController.instance.viewController.buttonMusic.sprite.name);
    }

    [Fact]
    public void ASavedMuteIsReadAtStartAndEffectsRotateThroughTheTenSources()
    {
        PlayerPrefs.SetInt("MUSIC_MUTE", 1);
        Boot();
        Assert.True(Music.mute);
        // 11 effects over 10 sources: the 11th wraps back to source 0, leaving currentSource at 1.
        for (int i = 0; i < 11; i++)
        {
            AudioManager.PlaySound("Coin");
        }
        Assert.Equal(1, AudioManager.currentSource);
        Assert.All(AudioManager.sources, source => Assert.Equal("Coin", source.clip.name));
        Assert.Equal(10, AudioManager.sources.Count(source => source.isPlaying));

        AudioManager.PlaySound("NoSuchSound");
        Assert.Contains("Sound not founded: NoSuchSound", Log);
        AudioManager._main.ToogleSoundFxsMute();
        // With effects muted, neither playing by name nor by clip takes a source, so currentSource
        // stays at 1.
        AudioManager.PlaySound("Claim");
        AudioManager.PlaySound(Resources.Load<AudioClip>("Sounds/Claim"));
        Assert.Equal(1, AudioManager.currentSource);
        Assert.DoesNotContain(AudioManager.sources, source => source.clip.name == "Claim");
    }
}
