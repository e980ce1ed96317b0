using System;
using UnityEngine;

/// <summary>
/// One configured clip and the AudioSource created for it.
/// </summary>
[Serializable]
public class Audio
{
    public string name;
    public AudioClip clip;
    [Range(0, 1)] public float volume = 1;
    public float pitch = 1;
    public bool loop;
    public AudioSource audioSource;
}
