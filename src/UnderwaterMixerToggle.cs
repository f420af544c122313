/*
 * Switches the main audio mixer between two snapshots while any player is inside this trigger
 * volume. A Player entering plays a splash and blends to the second snapshot over 0.1 seconds.
 * Leaving, dying or being destroyed removes that player from the tracked list, and only when the
 * list empties does UpdateAudioFilter blend back to the first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class UnderwaterMixerToggle : MonoBehaviour
{
    /// <summary>
    /// Blend weights paired by index with audioMixerSnapshots, so the first two snapshots must be
    /// the dry and underwater mixes; {1, 0} means fully the first.
    /// </summary>
    private float[] weights = { 1.0f, 0.0f }; 
    List<GameObject> playersInTrigger = new List<GameObject>();

    public AudioMixer mainMixer;
    public AudioMixerSnapshot[] audioMixerSnapshots;
    
    void Start()
    {
    }


    void Update()
    {
        // check for any players that may have died underwater
        for (int i = 0; i < playersInTrigger.Count; i++)
        {

            // A destroyed player compares equal to null in Unity. It is dropped here, and the rest
            // of the list waits until the next frame.
            if (playersInTrigger[i] == null)
            {
                playersInTrigger.Remove(playersInTrigger[i]);
                UpdateAudioFilter();
                return;
            }

            if (playersInTrigger[i].GetComponent<PlayerController>().dead)
            {
                playersInTrigger.Remove(playersInTrigger[i]);
                UpdateAudioFilter();
                Debug.Log("player has died in water... players left in water trigger: " + playersInTrigger.Count);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            AudioManager.Instance.PlaySFX2D("SFX_Water_Splash_Oneshot");
            Debug.Log("Player has entered water trigger");

            weights[0] = 0.0f;
            weights[1] = 1.0f;
            mainMixer.TransitionToSnapshots(audioMixerSnapshots, weights, 0.1f);

            // Keeps a repeated enter from listing the same object twice, so a single removal is
            // enough to bring the count down to zero.
            if (!playersInTrigger.Contains(other.gameObject))
            {
                playersInTrigger.Add(other.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            AudioManager.Instance.PlaySFX2D("SFX_Water_Splash_Oneshot");

            // if a player has been killed by drowning, they will leave the trigger with trigger exit
            if (playersInTrigger.Contains(other.gameObject))
            {
                playersInTrigger.Remove(other.gameObject);
                UpdateAudioFilter();
                Debug.Log("player left the water! players left in water trigger: " + playersInTrigger.Count);
            }
        }
    }

    private void UpdateAudioFilter()
    {
        // no more players underwater, move audio back out
        if (playersInTrigger.Count == 0)
        {
            weights[0] = 1.0f;
            weights[1] = 0.0f;
            mainMixer.TransitionToSnapshots(audioMixerSnapshots, weights, 0.1f);
        }
    }
}
