/*
 * Defines an asset type, created from the asset menu, that holds per-player settings and state
 * such as class, score, multiplier, lives, continues, combo, model, weapon and an alive flag. Its
 * Death method spends a life, asks the PlayerManager on the object named PlayerTrackerCam to
 * respawn with the new count, and marks the player not alive below zero.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerData", menuName = "PlayerData")]

public class PlayerData : ScriptableObject
{
    [Tooltip("Player Class, insert the class via a String")]
    public string Class;

    [Tooltip("Description for each player during the start screen(?)")]
    public string classDescription;   

    [Tooltip("What scare the player has")]
    public int playerScore;

    [Tooltip("Score mutlipler that rewards the player for being competent ")]
    public float scoreMutliplier;

    [Tooltip("Special Weapon Cooldown, when the cooldown is complete the boolean goes to false which allows for special")]
    public bool Cooldown;

    [Tooltip("Lives the player has, dying in one hit and then spending a life.")]
    public int playerLives;

    [Tooltip("How many continues have been used during gameplay")]
    public int continuesUsed;

    [Tooltip("Combo during gameplay, changes the Multiplier(?)")]
    public int combatCombo;

    [Tooltip("Model for players, needs to probably be set to a Scriptable Object")]
    public GameObject playerModel;
    [Tooltip("Scriptable Object for Weapons -> Bullets")]
    public Weapon weaponModel;

    [Tooltip("Animations the player can do")]
    public GameObject[] Animations;

    [Tooltip("If player is alive and active, the bool will be true. If not it is false.")]
    public bool isAlive;

    public void Start()
    {
        playerLives = 3;
        isAlive = true;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            Death();
        }
    }

    /// <summary>
    /// This Method handles the check for if the player is dead and how to react to the player being dead.
    /// </summary>
    private void Death()
    {
        // Example: with 3 lives the respawn gets 2; with 0 lives the count drops to -1, the
        // respawn still runs with -1, and isAlive becomes false.
        if (playerLives >= 0)
        {
            playerLives--;
            GameObject.Find("PlayerTrackerCam").GetComponent<PlayerManager>().RespawnPlayer(playerLives);
        }
        if (playerLives < 0)
        {
            isAlive = false;
        }
    }
}
