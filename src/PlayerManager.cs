/*
 * Spawns, tracks and removes up to maxPlayers player objects, each built from a class prefab. They
 * are held in a players array shared by reference with HotJoinUI, PlayerSelect and the camera
 * follower. Start must build the InputManager schemes before HotJoinUI copies them. A player's
 * class is marked by renaming the prefab's first child to the prefab name; AddPlayer and
 * IsClassTaken compare that name to keep classes unique. Hits go through RespawnPlayer, which uses
 * the invincible flag to ignore hits during a timed die-and-respawn sequence and calls
 * RemovePlayer once lives reach zero, freeing the slot for hot join.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public GameObject defaultPlayerPrefab;
    /// <summary>
    /// Given the players array as its playerPositions in Start.
    /// </summary>
    CameraFollow Tracker;
    /// <summary>
    /// Indexed by slot, with null meaning empty. It is allocated once in Start and not reassigned
    /// afterwards, which keeps the references held by other components valid.
    /// </summary>
    public GameObject[] players;
    public int maxPlayers = 4;
    public Transform StartPos;

    //managers
    public InputManager InputManager;
    public HotJoinUI HotJoinUI;
    public PlayerSelect PlayerSelect;

    // Player flickering timings
    public float timeVisible = 0.2f;
    /// <summary>
    /// Flash uses timeVisible, timeInvisible and blinkFor; the spawn and respawn flicker uses fixed
    /// iTween timings instead.
    /// </summary>
    public float timeInvisible = 0.1f;
    public float blinkFor = 2f;

    /// <summary>
    /// Instantiated in Start only when the scene has no SingletonEnforcer yet.
    /// </summary>
    public GameObject singletonEnforcer;
    /// <summary>
    /// Optional in-level UI; every use checks it for null, so levels without it still work.
    /// </summary>
    private GameObject MidGameUI;

    [Tooltip("This array is for all the relevant information about the different player classes")]
    public Classes[] playerClasses;

    /// <summary>
    /// Incremented by AddPlayer and decremented by RemovePlayer.
    /// </summary>
    public int numPlayers { get; private set; }

    // Start is called before the first frame update
    int timer;
    /// <summary>
    /// Order matters: the array must exist before it is handed out, and InputManager.Initialize
    /// must run before HotJoinUI.Initialize copies its schemes.
    /// </summary>
    void Start()
    {
        players = new GameObject[maxPlayers];
        Tracker = FindFirstObjectByType<CameraFollow>();
        InputManager.Initialize();
        HotJoinUI.Initialize(players, playerClasses);
        if(PlayerSelect != null)
        {
            PlayerSelect.Initialize(players, playerClasses);
        }
        Tracker.playerPositions = players;
        // Creates the enforcer only if none exists and a prefab is assigned.
        if(FindFirstObjectByType<SingletonEnforcer>() == null && singletonEnforcer != null)
        {
            Instantiate(singletonEnforcer);
        }
        // GameObject.Find returns null when no active object has this name, which leaves the UI
        // updates below skipped.
        MidGameUI = GameObject.Find("Mid-Game UI");
    }

    // Update is called once per frame
    //check one player slot per frame, cycling through slots 0-3
    void Update()
    {
        // timer cycles through 0, 1, 2 and 3, so each slot is checked every fourth frame: after
        // slot 3 is checked timer becomes 4, and the next frame resets it to 0 first.
        if(timer > 3){ timer = 0; }
        Watchdog(timer);
        timer++;
    }

    private void Watchdog(int index)
    {
        if(players[index] != null)
        {
            // The true argument includes inactive children, so a player hidden mid-respawn is
            // still found.
            LivePlayerData playerData = players[index].GetComponentInChildren<LivePlayerData>(true);
            // A local y below -20 counts as out of bounds; the reset uses the index that AddPlayer
            // stored on LivePlayerData.
            if (playerData.transform.localPosition.y < -20)
            {
                Debug.Log("Player out of bounds, attempting to reset player pos");
                ResetPlayerTransform(playerData.index);
            }
        }
    }

    /// <summary>
    /// Returns without spawning when index is not below maxPlayers, when the slot is already
    /// filled, or when another player already has this class.
    /// </summary>
    public void AddPlayer(int index, Classes playerClass)
    {
        if (index < maxPlayers)
        {
            for(int i = 0; i < players.Length; i++)
            {
                if(players[i] != null ){
                    // Root names run Player0 to Player3 and match the slot index, so this catches
                    // a second add to a filled slot.
                    if (players[i].name.Equals("Player" + index))
                    {
                        Debug.LogWarning("Attempted to create a player that already exists");
                        return;
                    } 
                    else if (players[i].transform.GetChild(0).gameObject.name.Equals(playerClass.playerClass.name))
                    {
                        // The class match compares against the renamed first child set at the end
                        // of spawning below.
                        Debug.LogWarning("Attempted to create a player of class that is in use");
                        return;
                    }
                }
            }

            // Spawned as a child of StartPos at its position and rotation.
            players[index] = Instantiate(playerClass.playerClass, StartPos.position, StartPos.rotation);
            players[index].transform.parent = StartPos;
            players[index].name = "Player" + index;
            // Tags p1 to p4 must exist in the project's tag list, since Unity rejects assigning an
            // undefined tag.
            players[index].tag = "p" + (index + 1);
            numPlayers++;
            // This rename is the class marker read by IsClassTaken and by the duplicate check
            // above.
            players[index].transform.GetChild(0).gameObject.name = playerClass.playerClass.name;

            //alt approach
            PlayerControlScheme inputs = InputManager.GetPlayerControls(index);
            // Slot i always uses input scheme i.
            players[index].GetComponentInChildren<PlayerController>().SetControls(inputs);
            players[index].GetComponentInChildren<LivePlayerData>().setIndex(index);
            players[index].GetComponentInChildren<LivePlayerData>().SetPublicName(players[index].name);

            // UpdateUIPanel toggles the slot's UI children, which RemovePlayer leaves all hidden,
            // so a fresh join turns them on.
            UpdateUIPanel(index, playerClass);
            //update ui
            if(MidGameUI != null)
            {
                // Refreshes the lives text of every filled slot, not only the new one.
                if (players[0] != null)
                {
                    MidGameUI.transform.Find("Player 1 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[0].GetComponentInChildren<LivePlayerData>().lives.ToString();
                }
                if (players[1] != null)
                {
                    MidGameUI.transform.Find("Player 2 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[1].GetComponentInChildren<LivePlayerData>().lives.ToString();
                }
                if (players[2] != null)
                {
                    MidGameUI.transform.Find("Player 3 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[2].GetComponentInChildren<LivePlayerData>().lives.ToString();
                }
                if(players[3] != null)
                {
                    MidGameUI.transform.Find("Player 4 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[3].GetComponentInChildren<LivePlayerData>().lives.ToString();
                }
            }
            
            //player iFrame upon spawn
            iFrames(index);
            


        }
    }


    /// <summary>
    /// Handles a hit and is ignored while the player is invincible. It takes a life and refreshes
    /// the lives text. At zero lives the player is flagged dead and removed one second later.
    /// Otherwise it plays the die sound, waits 1 s, moves the player to local (-2, 0.5, 0) and
    /// hides it, waits another 1 s, shows it again with the hitbox on, then flickers for 2 s before
    /// invincibility ends: about 4 s in all. Being async void, callers cannot await it.
    /// </summary>
    public async void RespawnPlayer(int index)
    {
        if(players[index] == null)
        {
            Debug.LogWarning("Player Index " + index + " not found", this);
            return;
        }
        // Both branches below set invincible before their first await, so repeated hits during the
        // sequence do nothing.
        if (players[index].GetComponentInChildren<LivePlayerData>().invincible)
        {
            return;
        }
        players[index].GetComponentInChildren<LivePlayerData>().SubtractLife();
        if (MidGameUI != null)
        {
            if (players[0] != null)
            {
                MidGameUI.transform.Find("Player 1 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[0].GetComponentInChildren<LivePlayerData>().lives.ToString();
            }
            if (players[1] != null)
            {
                MidGameUI.transform.Find("Player 2 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[1].GetComponentInChildren<LivePlayerData>().lives.ToString();
            }
            if (players[2] != null)
            {
                MidGameUI.transform.Find("Player 3 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[2].GetComponentInChildren<LivePlayerData>().lives.ToString();
            }
            if (players[3] != null)
            {
                MidGameUI.transform.Find("Player 4 UI").gameObject.transform.GetComponentInChildren<TMP_Text>().text = players[3].GetComponentInChildren<LivePlayerData>().lives.ToString();
            }
        }
        

        // Remove Player if 0 lives left
        if (players[index].GetComponentInChildren<LivePlayerData>().lives == 0)
        {
            // Invincible keeps further hits from taking lives during the one-second wait before
            // removal.
            players[index].GetComponentInChildren<PlayerController>().dead = true;
            players[index].GetComponentInChildren<LivePlayerData>().invincible = true;
            await Task.Delay(1000);
            RemovePlayer(index);
        }
        else
        {
            players[index].GetComponentInChildren<PlayerController>().dead = true;
            players[index].GetComponentInChildren<LivePlayerData>().invincible = true;
            AudioManager.Instance.PlaySFX2D("SFX_Player_Die");

            await Task.Delay(1000);

            // The player is moved while still visible, then hidden for a second before reappearing
            // at the new spot.
            ResetPlayerTransform(index, new Vector3(-2, 0.5f, 0));

            players[index].SetActive(false);
            await Task.Delay(1000);
            
            AudioManager.Instance.PlaySFX2D("SFX_Player_Respawn_Oneshot");
            players[index].SetActive(true);
            // The hitbox is re-enabled as the player reappears.
            players[index].GetComponentInChildren<PlayerController>().playerHitbox.enabled = true;

            //start iframes
            iTween.ColorTo(players[index].GetComponentInChildren<SkinnedMeshRenderer>().gameObject, 
                iTween.Hash("name", "iFrame" + index, 
                "color", new Color(1, 1, 1, 0),
                "time", .3f,
                "looptype","pingPong"));
            // The pingPong fade to transparent loops until the tween named iFrame plus the slot
            // index is stopped; that name keeps each player's tween separate.
            await Task.Delay(2000);
            // The material colour is reset to white because the tween may stop partway through a
            // fade.
            players[index].GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.white;
            iTween.StopByName(players[index].GetComponentInChildren<SkinnedMeshRenderer>().gameObject, "iFrame" + index);
            players[index].GetComponentInChildren<LivePlayerData>().invincible = false;

        }


    }

    /// <summary>
    /// Gives a newly spawned player the same 2 s of flicker and invincibility that ends
    /// RespawnPlayer.
    /// </summary>
    public async void iFrames(int index)
    {
        players[index].GetComponentInChildren<LivePlayerData>().invincible = true;
        iTween.ColorTo(players[index].GetComponentInChildren<SkinnedMeshRenderer>().gameObject,
                iTween.Hash("name", "iFrame" + index, 
                "color", new Color(1, 1, 1, 0),
                "time", .3f,
                "looptype", "pingPong"));
        await Task.Delay(2000);
        players[index].GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.white;
        iTween.StopByName(players[index].GetComponentInChildren<SkinnedMeshRenderer>().gameObject, "iFrame" + index);
        players[index].GetComponentInChildren<LivePlayerData>().invincible = false;
    }


    //Reset Methods (NOT AN EXHAUSTIVE LIST)
    public void ResetPlayerTransform(int index)
    {
        //turn off control movement while moving the player
        players[index].GetComponentInChildren<PlayerController>().enabled = false;
        // The first child is moved to local (-2, 0.5, 0) while the PlayerController is disabled,
        // and its velocity is then cleared so the player starts from rest.
        players[index].transform.GetChild(0).transform.localPosition = new Vector3(-2f, 0.5f, 0);
        players[index].GetComponentInChildren<PlayerController>().enabled = true;
        players[index].GetComponentInChildren<PlayerController>().playerVelocity = Vector3.zero;
    }

    /// <summary>
    /// Same as above, but with a local position given by the caller.
    /// </summary>
    public void ResetPlayerTransform(int index, Vector3 pos){
        players[index].GetComponentInChildren<PlayerController>().enabled = false;
        players[index].transform.GetChild(0).transform.localPosition = pos;
        players[index].GetComponentInChildren<PlayerController>().enabled = true;
        players[index].GetComponentInChildren<PlayerController>().playerVelocity = Vector3.zero;
    }


    public void ResetPlayerTransforms()
    {
        // Filled slots are lined up 0.5 apart from x = -1; empty slots take no place, so players
        // in slots 0 and 2 land at -1 and -0.5.
        float startingUnit = -1f;
        for (int i = 0; i < players.Length; i++)
        {
            if(players[i] != null){
                players[i].GetComponentInChildren<PlayerController>().enabled = false;
                players[i].transform.GetChild(0).transform.localPosition = new Vector3(startingUnit, 0.5f, 0);
                players[i].GetComponentInChildren<PlayerController>().enabled = true;
                players[i].GetComponentInChildren<PlayerController>().playerVelocity = Vector3.zero;
                startingUnit += 0.5f;
            }
        }
    }

    /// <summary>
    /// Sets deactivated and turns off the hitbox for every filled slot; UnlockPlayerInput reverses
    /// both.
    /// </summary>
    public void LockPlayerInput()
    {
        for(int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                players[i].GetComponentInChildren<PlayerController>().deactivated = true;
                players[i].GetComponentInChildren<PlayerController>().playerHitbox.enabled = false;
            }
        }
    }

    public void UnlockPlayerInput()
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                players[i].GetComponentInChildren<PlayerController>().deactivated = false;
                players[i].GetComponentInChildren<PlayerController>().playerHitbox.enabled = true;
            }
        }
    }

    /// <summary>
    /// Alternates the material's _Alpha between 1 and 0.3, then leaves it at 1. With the defaults
    /// each cycle takes 0.3 s, and the loop condition is checked at 0, 0.3 and so on up to 1.8 s,
    /// so 7 cycles run, ending at about 2.1 s.
    /// </summary>
    IEnumerator Flash(int index)
    {

            SkinnedMeshRenderer renderer = players[index].GetComponentInChildren<SkinnedMeshRenderer>();

            float whenAreWeDone = Time.time + blinkFor;
            while (Time.time < whenAreWeDone)
            {
                renderer.material.SetFloat("_Alpha", 1f);
                yield return new WaitForSeconds(timeInvisible);
                renderer.material.SetFloat("_Alpha", 0.3f);
                yield return new WaitForSeconds(timeVisible);
            }

            renderer.material.SetFloat("_Alpha", 1f);

    }

    /// <summary>
    /// Returns a sqr distance between an object in the scene, and the closest player to that object.
    /// Saves calculating a square root.
    /// </summary>
    /// <param name="pos"></param>
    /// <returns>Squared distance between object position and closets player.</returns>
    public float getDistToClosestPlayer(Transform pos)
    {
        // Stays Infinity when every slot is empty.
        float leastDist = Mathf.Infinity;
        for(int i = 0; i < players.Length; i++)
        {
            if(players[i] != null)
            {
                // Measured to the first child, because the reset methods move that child and not
                // the root under StartPos.
                float tempDistSquared = (players[i].transform.GetChild(0).transform.position - pos.position).sqrMagnitude;
                if (tempDistSquared < leastDist)
                {
                    leastDist = tempDistSquared;
                }
            }
        }
        return leastDist;
    }

    /// <summary>
    /// Compares the prefab name with each filled slot's renamed first child.
    /// </summary>
    public bool IsClassTaken(GameObject playerClass)
    {
        for(int i = 0; i < players.Length; i++)
        {
            if(players[i] != null)
            {
                if (players[i].transform.GetChild(0).gameObject.name.Equals(playerClass.name))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //Returns the player game object
    public GameObject GetPlayerByIndex(int index)
    {
        return players[index];
    }

    // Returns -1 if there is no such index player, otherwise returns the score of the player
    public int GetScoreByIndex(int index)
    {
        // Returns -1 for an empty slot; the true argument also searches inactive children, so a
        // player hidden mid-respawn still reports a score.
        return players[index] == null ? -1 : players[index].GetComponentInChildren<LivePlayerData>(true).score;
    }

    private void RemovePlayer(int playerIndex)
    {
        // Destroy takes effect at the end of the frame, but clearing the slot now makes the seat
        // count as empty at once for HotJoinUI.
        Destroy(players[playerIndex]);
        players[playerIndex] = null;
        numPlayers--;
        // Adds the freed slot to HotJoinUI's waiting list so it can be joined again.
        HotJoinUI.GetInactivePlayers();
        if (MidGameUI != null)
        {
            // Hides every child of the slot's UI so that the toggle in UpdateUIPanel turns them on
            // for the next player.
            var ui = MidGameUI.transform.Find("Player " + (playerIndex+1) + " UI").gameObject.transform;
            for (int i = 0; i < ui.childCount; i++)
            {
                ui.GetChild(i).gameObject.SetActive(false);
            }

            // Needs an object named HotJoin in the scene holding the seat hints.
            GameObject openSeat = GameObject.Find("HotJoin").transform.Find("JoinPlayer" +  (playerIndex + 1)).gameObject;
            if(openSeat != null)
            {
                openSeat.SetActive(true);
            }
        }
    }

    /// <summary>
    /// id is 0-based here, unlike in HotJoinUI.UpdateClassPanel. Each child's active state is
    /// flipped rather than set, so the panel stays correct only while every join follows a
    /// RemovePlayer for that slot or a fresh scene.
    /// </summary>
    public void UpdateUIPanel(int id, Classes classes)
    {
        if(MidGameUI != null)
        {
            var ui = MidGameUI.transform.Find("Player " + (id + 1) + " UI").gameObject.transform;
            for (int i = 0; i < ui.childCount; i++)
            {
                ui.GetChild(i).gameObject.SetActive(!ui.GetChild(i).gameObject.activeSelf);
            }
            ui.Find("Background/Avatar").GetComponent<UnityEngine.UI.Image>().sprite = classes.classTexture;
        }




    }
}
