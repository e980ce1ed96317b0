/*
 * Plays the configured music tracks one after another in an endless cycle, through one instance
 * kept across scene loads. Awake keeps the first instance and gives each Audio entry an
 * AudioSource at the saved music volume. Start plays the track at audioIndex and starts a
 * coroutine that polls every 0.01 seconds until that track stops, then moves to the next index,
 * plays it and starts a fresh poll.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioMusicController : MonoBehaviour
{
    public Audio[] audioClips;

    public static AudioMusicController instance;

    public int audioIndex = 0;

    float timeToWait;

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
            // The saved music volume, 1 when the key is unset, replaces the entry's own volume set
            // above.
            audioClip.audioSource.volume = PlayerPrefs.GetFloat(PlayerPrefsKeys.VOLUME_MUSIC, 1);
        }
    }

    public void Start()
    {
        // Needs at least one clip and audioIndex within range, or the lookup throws.
        Play(audioClips[audioIndex].name);
        StartCoroutine(WaitForTrackToEnd());
    }

    public void Play(string name)
    {
        Audio audioClip = Array.Find(audioClips, (audioclip) => audioclip.name == name);

        if (audioClip == null)
        {
            Debug.Log("Sound not found. Name:" + name);
            return;
        }

        audioClip.audioSource.Play();
    }

    private IEnumerator WaitForTrackToEnd()
    {
         // A source whose clip is set to loop keeps isPlaying true, so the cycle stays on that
         // track.
         while (audioClips[audioIndex].audioSource.isPlaying)
        {
            timeToWait -= Time.deltaTime;
            Debug.Log(timeToWait);
            yield return new WaitForSeconds(0.01f);
        }

        // Wraps to the first track after the last: with three clips, index 2 moves to 0.
        audioIndex = audioIndex < audioClips.Length - 1 ? audioIndex + 1 : 0;
        Play(audioClips[audioIndex].name);
        StartCoroutine(WaitForTrackToEnd());
    }
}
