/*
 * Plays background music and short sound effects, and keeps the two mute switches in PlayerPrefs.
 * Start fills a pool of numSources child AudioSources, loads the saved mute flags and applies
 * them. The static PlaySound overloads write each new clip into the source at currentSource and
 * then advance it, wrapping to 0. When the pool wraps, a clip still playing on a reused source is
 * replaced. Update copies the music position into prevTime every frame and OnDisable saves the
 * clip name, so the next instance's Start can resume the same clip at that position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Sets the pool size in Start and the wrap point in the PlaySound methods, so both read the
    /// same value.
    /// </summary>
    public static int numSources = 10;
    public static AudioManager _main;
    /// <summary>
    /// Written by OnDisable and compared by CheckPreviousMusic; it is static, so it lasts after
    /// this instance is gone.
    /// </summary>
    public static string prevMusicClipName = string.Empty;
    public static bool music_mute;
    public static bool sound_mute;

    public AudioSource[] musicSource;

    public static AudioSource[] sources;
    public AudioSource[] sources_extra;
    /// <summary>
    /// Index of the source the next effect will use, kept between 0 and numSources - 1.
    /// </summary>
    public static int currentSource;

    public GameObject toogleButtonsViewController;

    public static float prevTime;

    public void OnDisable() {		
		// Needs musicSource[0] and its clip to be set, or this dereference throws.
		prevMusicClipName = musicSource[0].clip.name;
	}

	public void CheckPreviousMusic(){
		// Resumes only when the clip is the same one that was playing before; a different clip
		// starts from its beginning.
		if(prevMusicClipName == musicSource[0].clip.name ){
			musicSource[0].time = prevTime;
		}
	}


    void Start() {
        _main = this;

        // Runs before the pool is built, because only the music source is needed here.
        CheckPreviousMusic();

        //you can set how many soundFx sound are going to be played in the same time
        sources = new AudioSource[numSources];

        currentSource = 0;
        for (int i = 0; i < numSources; i++) {
            GameObject sourceGo = new GameObject();
            AudioSource source = sourceGo.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.volume = 0.6f;
            // Parenting the sources to this object means they are destroyed along with it.
            sourceGo.transform.parent = transform;
            sources[i] = source;
        }

        // When a key was never saved, the static flag keeps its current value, which is false on a
        // fresh run.
        if (PlayerPrefs.HasKey("MUSIC_MUTE")) {
            if (PlayerPrefs.GetInt("MUSIC_MUTE") == 1) {
                music_mute = true;
            }
            else {
                music_mute = false;
            }
        }
        if (PlayerPrefs.HasKey("SOUND_MUTE")) {
            if (PlayerPrefs.GetInt("SOUND_MUTE") == 1) {
                sound_mute = true;
            }
            else {
                sound_mute = false;
            }
        }
        
        // Runs after the pool exists, so the newly made effect sources get the sound mute too.
        UpdateMusicMute();
        UpdateSoundFxsMute();

    }

    void Update() {
        if (musicSource[0].isPlaying)
            prevTime = musicSource[0].time;
    }

    private void UpdateMusicMute() {
        
        if (musicSource != null) {
            foreach (AudioSource source in musicSource) {
                if (source != null) {
                    source.mute = music_mute;
                }
            }
        }
    }

    private void UpdateSoundFxsMute() {
        if (sources != null) {
            foreach (AudioSource source in sources) {
                if (source != null) {
                    source.mute = sound_mute;
                }
            }
        }

        if (sources_extra != null) {
            foreach (AudioSource source in sources_extra) {
                if (source != null) {
                    source.mute = sound_mute;
                }
            }
        }
    }

    public void ToogleMusicMute() {
        music_mute = !music_mute;
        UpdateMusicMute();

        // Saved as 1 or 0 so that Start can restore the choice on the next launch.
        if (music_mute)
            PlayerPrefs.SetInt("MUSIC_MUTE", 1);
        else
            PlayerPrefs.SetInt("MUSIC_MUTE", 0);

		AnalyticsManager.ReportEvent ("MusicMuted", "state", music_mute.ToString()); 

        // DontRequireReceiver stops Unity from logging an error when no child handles the message.
        if (toogleButtonsViewController != null)
            toogleButtonsViewController.BroadcastMessage("UpdateToogleSoundButtons", SendMessageOptions.DontRequireReceiver);
    }

    public void ToogleSoundFxsMute() {
        sound_mute = !sound_mute;
        UpdateSoundFxsMute();

        if (sound_mute)
            PlayerPrefs.SetInt("SOUND_MUTE", 1);
        else
            PlayerPrefs.SetInt("SOUND_MUTE", 0);

		AnalyticsManager.ReportEvent ("SoundFxMuted", "state", sound_mute.ToString()); 

        if (toogleButtonsViewController != null)
            toogleButtonsViewController.BroadcastMessage("UpdateToogleSoundButtons", SendMessageOptions.DontRequireReceiver);
    }

    public void PlaySoundPublic(string cual) {
        PlaySound(cual);
    }

    //reproducir sonido de efecto
    public static void PlaySound(string cual) {
        if (sound_mute) {
            return;
        }

        AudioClip clip = (AudioClip)Resources.Load("Sounds/" + cual);
        if (clip == null) {
            Debug.LogWarning("Sound not founded: " + cual);
            return;
        }
        // Example with 10 sources: with currentSource 9, the clip plays on sources[9], the index
        // becomes 10 and wraps to 0.
        if (clip != null && sources != null && sources[currentSource]!=null) {
            sources[currentSource].clip = clip;
            sources[currentSource].Play();
            currentSource++;
            if (currentSource >= numSources) {
                currentSource = 0;
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine, so it must be started with StartCoroutine; the mute check is made after
    /// the wait.
    /// </summary>
    public static IEnumerator PlaySoundWithDelay(string cual, float delayTime) {
        yield return new WaitForSeconds(delayTime);
        PlaySound(cual);
    }

    /// <summary>
    /// A null clip is still assigned and clears the current source, but nothing plays and the index
    /// does not move.
    /// </summary>
    public static void PlaySound(AudioClip cual) {
        if (sound_mute || sources == null || sources[currentSource] == null) {
            return;
        }
        sources[currentSource].clip = cual;
        if (cual != null) {
            sources[currentSource].Play();
            currentSource++;
            if (currentSource >= numSources) {
                currentSource = 0;
            }
        }
    }

    /// <summary>
    /// Instance counterpart of PlaySound(AudioClip), rotating through the same shared pool.
    /// </summary>
    public void PlaySoundClip(AudioClip cual) {
        if (sound_mute || sources == null) {
            return;
        }
        sources[currentSource].clip = cual;
        if (cual != null) {
            sources[currentSource].Play();
            currentSource++;
            if (currentSource >= numSources) {
                currentSource = 0;
            }
        }
    }
    public static void PlaySoundGenericButton() {
        PlaySound("Button-001");
    }

}
