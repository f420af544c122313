/*
 * Plays one looping clip through a persistent AudioSource only while a scene listed in musicScenes
 * is loaded. The clip keeps running between listed scenes and stops in any other scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    public AudioClip musicClip;
    private AudioSource audioSource;

    private string[] musicScenes = { "OpeningCutscene", "TitleScreen" };

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            audioSource = GetComponent<AudioSource>();
            // Only the surviving instance subscribes, so each scene load is handled once.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (System.Array.IndexOf(musicScenes, scene.name) >= 0)
        {
            // Playback is not restarted when music is already playing, so moving between listed
            // scenes continues the same track.
            if (!audioSource.isPlaying)
            {
                audioSource.clip = musicClip;
                audioSource.loop = true;
                audioSource.Play();
            }
        }
        else
        {
            audioSource.Stop();
        }
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
