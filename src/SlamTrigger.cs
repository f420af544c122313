/*
 * A trigger that respawns players it touches through PlayerManager and deals 1000 damage to
 * Enemy-tagged colliders that carry UniversalEnemy.
 */
using UnityEngine;

public class SlamTrigger : MonoBehaviour
{
    PlayerManager playerManager;

    void Start()
    {
        playerManager = FindFirstObjectByType<PlayerManager>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            playerManager.RespawnPlayer(other.gameObject.GetComponentInParent<LivePlayerData>().index);
            // Returning here means a player collider never reaches the enemy check.
            return;
        }

        if ((other.tag == "Enemy") && (other.GetComponent<UniversalEnemy>() != null))
        {
            other.GetComponent<UniversalEnemy>().assignDamage(1000f, -1);
        }
    }
}
