/*
 * Volume sliders for music and effects. Start gathers the AudioSources on the two tagged
 * controller objects and sets each slider from its stored PlayerPrefs value, or full volume 1 if
 * none was saved. Each setter stores the new value and then applies it to every gathered source.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    /// <summary>
    /// These start out as empty lists rather than null, so the setters' loops simply run zero times
    /// when Start found nothing.
    /// </summary>
    private List<AudioSource> musicAudioSources = new List<AudioSource>();
    private List<AudioSource> effectsAudioSources = new List<AudioSource>();

    public Slider musicSlider;
    public Slider effectsSlider;

    void Start()
    {
        //add all audio sources to volume sliders
        GameObject musicController = GameObject.FindGameObjectWithTag(Tags.AUDIO_MUSIC_CONTROLLER);
        GameObject effectsController = GameObject.FindGameObjectWithTag(Tags.AUDIO_EFFECTS_CONTROLLER);

        // If the controller is missing, its list stays empty.
        if (musicController != null)
        {
            // GetComponents reads only the controller object itself, not its children.
            musicAudioSources = musicController.GetComponents<AudioSource>().ToList();
        }

        if (effectsController != null)
        {
            effectsAudioSources = effectsController.GetComponents<AudioSource>().ToList();
        }

        InitializeMusicVolume();
        InitializeEffectsVolume();
    }

    public void InitializeMusicVolume()
    {
        this.musicSlider.value = PlayerPrefs.GetFloat(PlayerPrefsKeys.VOLUME_MUSIC, 1f);
    }

    public void InitializeEffectsVolume()
    {
        effectsSlider.value = PlayerPrefs.GetFloat(PlayerPrefsKeys.VOLUME_EFFECTS, 1f);
    }

    public void SetMusicVolume(float musicVolume)
    {
        // Saved before the early return, so the choice persists even when no music sources were
        // found.
        PlayerPrefs.SetFloat(PlayerPrefsKeys.VOLUME_MUSIC, musicVolume);

        if (!this.musicAudioSources.Any())
            return;

        //update all audio sources
        foreach (AudioSource musicAudioSource in musicAudioSources)
        {
            musicAudioSource.volume = musicVolume;
        }

    }

    public void SetEffectsVolume(float effectsVolume)
    {
        // The value is stored first, so it persists even if the effects list is empty.
        PlayerPrefs.SetFloat(PlayerPrefsKeys.VOLUME_EFFECTS, effectsVolume);

        //update all audio sources
        foreach (AudioSource effectAudioSource in effectsAudioSources)
        {
            if (!this.effectsAudioSources.Any())
                return;

            effectAudioSource.volume = effectsVolume;
        }

    }
}
