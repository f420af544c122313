/*
 * Keeps one persistent audio player across scene loads and plays named music and sound effects
 * looked up in inspector-filled Sound arrays. The first instance survives loads, and each later
 * instance hands its scene's BGMtoPlay to that instance and destroys itself. Music uses a Sound's
 * first clip on a looping source. Effects pick a random clip, played either as a one-shot on a
 * shared 2D source or on a temporary spawned copy of sfxTempObj.
 */
using UnityEngine;
using System;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [Tooltip("Name of the music track that should play on scene start. Leave empty to play nothing. Playing the same track as the previous scene will prevent interruption. Find music track names under 'Music Clips' dropdown on AudioManager.")]
    public string BGMtoPlay;

    public Sound[] musicClips, sfxClips;
    public AudioSource musicSource, sfxSource, sfxTempObj;

    private void Awake()
    {
        // Only the first instance is kept. A duplicate in a newly loaded scene forwards its track
        // choice, so an identical track can keep running uninterrupted.
        if (Instance == null)
        {
            Instance = this;
            PlayMusic(BGMtoPlay);
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Instance.BGMtoPlay = BGMtoPlay;
            Instance.PlayMusic(Instance.BGMtoPlay);
            Destroy(gameObject);
        }
    }

    public void PlayMusic(string name)
    {
        Sound sound = Array.Find(musicClips, x => x.name == name);
        
        // An empty name stops the current music before the lookup result is checked.
        if(name == "")
        {
            musicSource.Stop();
            Debug.Log("Music field left blank... stopping existing music!");
        }

        if(sound == null)
        {
            Debug.Log("Sound (BGM) Not Found");
            return;
        }

        // Playback restarts only when the clip differs, so a scene asking for the current track
        // keeps it playing from where it is.
        if(sound.clip[0] != musicSource.clip)
        {
            musicSource.clip = sound.clip[0];
            musicSource.loop = true;
            musicSource.Play();
        }
    }

    public void PlaySFX2D(string name)
    {
        Sound sound = Array.Find(sfxClips, x => x.name == name);

        if(sound == null)
        {
            Debug.Log("Sound (SFX) Not Found");
            return;
        }

        // Integer Random.Range excludes the upper bound, so with three variants this yields 0, 1
        // or 2.
        int sfxVariantnum = UnityEngine.Random.Range(0, sound.clip.Count);
        sfxSource.PlayOneShot(sound.clip[sfxVariantnum]);
    }

    //"Spawns" an object for three dimensional playback
    public void PlaySFXOneShot3D(Transform spawnTransform, string name, float sfxVol)
    {
        Sound sound = Array.Find(sfxClips, x => x.name == name);

        if(sound == null)
        {
            Debug.Log("Sound (SFX) Not Found");
            return;
        }
 
        // The copy is placed at the transform's position but not parented, so it stays put if that
        // object moves. It is destroyed after the chosen clip's length.
        AudioSource oSoundSource = Instantiate(sfxTempObj, spawnTransform.position, Quaternion.identity);

        oSoundSource.spatialBlend = 0.8f;
        oSoundSource.spatialize = true;
        oSoundSource.dopplerLevel = 0.0f;

        int sfxVariantnum = UnityEngine.Random.Range(0, sound.clip.Count);
        AudioClip oClip = sound.clip[sfxVariantnum];
        oSoundSource.clip = oClip;
        oSoundSource.Play();
        Destroy(oSoundSource.gameObject, oClip.length);
    }

    public void StopSFX3D(GameObject gameObjectSource)
    {
        AudioSource audioObjectInfo = gameObjectSource.GetComponent< AudioSource >();

        if(audioObjectInfo == null)
        {
            Debug.Log("No 3d AudioSource to stop!");
            return;
        }

        audioObjectInfo.Stop();
    }
}
