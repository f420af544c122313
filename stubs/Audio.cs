// A stand-in for the Unity engine: audio clips, audio sources and the audio mixer. No sound is made;
// each keeps what its callers set, and a source plays for its clip's length of game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    // Play starts the clip at the current game time; isPlaying holds until the clip's length has passed
    // (for ever when looping), or until Stop. PlayOneShot only records the clip in `OneShots`.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float spatialBlend;
        public bool spatialize;
        public float dopplerLevel = 1f;

        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;
        [NonSerialized] AudioClip playingClip;

        [field: NonSerialized] public List<AudioClip> OneShots { get; } = new List<AudioClip>();
        [field: NonSerialized] public int PlayCount { get; private set; }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (loop) return true;
                return Time.time - startedAt < playingClip.length;
            }
        }

        public void Play()
        {
            PlayCount++;
            playingClip = clip;
            playing = clip != null;
            startedAt = Time.time;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(string name) { this.name = name; }
    }

    // SetFloat keeps the value for GetFloat; TransitionToSnapshots keeps the snapshots, weights and time.
    public class AudioMixer : Object
    {
        public Dictionary<string, float> Floats { get; } = new Dictionary<string, float>();
        public AudioMixerSnapshot[] Snapshots { get; private set; }
        public float[] SnapshotWeights { get; private set; }
        public float TransitionTime { get; private set; }

        public bool SetFloat(string name, float value)
        {
            if (name == null) return false;
            Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return name != null && Floats.TryGetValue(name, out value);
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            Snapshots = (AudioMixerSnapshot[])snapshots?.Clone();
            SnapshotWeights = (float[])weights?.Clone();
            TransitionTime = timeToReach;
        }
    }
}
