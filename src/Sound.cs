/*
 * An inspector-serializable entry that names a sound and lists its clip variants. AudioManager
 * plays the first clip for music and a random one for effects.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class Sound
{
    public string name;
    public List<AudioClip> clip;

    [Range(0.85f, 1.15f)]
    [Tooltip("Range of possible playback pitches for this sound.")]
    public float pitchVariance;

    [Range(0.85f, 1.15f)]
    [Tooltip("Range of possible playback volume for this sound.")]
    public float volumeVariance;
}
