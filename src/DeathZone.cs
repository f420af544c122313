/*
 * A trigger volume that sends any collider tagged Player to PlayerManager.RespawnPlayer with the
 * index from its LivePlayerData. Nothing happens when no PlayerManager exists.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    [SerializeField] private string respawnPointName = "Player Tracker Cam";
    private Transform respawnPoint;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            int playerIndex = other.GetComponent<LivePlayerData>().index;

            PlayerManager playerManager = FindObjectOfType<PlayerManager>();
            if (playerManager != null)
            {
                playerManager.RespawnPlayer(playerIndex);

            }
        }
    }
}
