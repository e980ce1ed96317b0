/*
 * Plays short sound effects by name through one instance kept across scene loads. Awake keeps the
 * first instance, destroys any later one, and gives each configured Audio entry its own
 * AudioSource that does not play on awake. Play then looks an entry up by name and plays its
 * source.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioEffectsController : MonoBehaviour
{

    public Audio[] audioClips;

    public static AudioEffectsController instance;

    public void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        foreach (Audio audioClip in audioClips)
        {
            audioClip.audioSource = gameObject.AddComponent<AudioSource>();
            audioClip.audioSource.clip = audioClip.clip;
            audioClip.audioSource.volume = audioClip.volume;
            audioClip.audioSource.pitch = audioClip.pitch;
            audioClip.audioSource.loop = audioClip.loop;
            audioClip.audioSource.playOnAwake = false;
            // The saved effects volume, 1 when the key is unset, replaces the entry's own volume
            // set above.
            audioClip.audioSource.volume = PlayerPrefs.GetFloat(PlayerPrefsKeys.VOLUME_EFFECTS, 1);
        }
    }

    public void Play(string name)
    {
        // Takes the first entry with a matching name; an unknown name only logs and returns.
        Audio audioclip = Array.Find(audioClips, (audioclip) => audioclip.name == name);

        if (audioclip == null)
        {
            Debug.Log("Sound not with name " + name + " not found");
            return;
        }

        audioclip.audioSource.Play();
    }
}
