/*
 * Runs a hot-join menu that lets players take empty slots in the middle of a level. Escape opens
 * it: GetInactivePlayers lists the empty slots of the players array it shares with PlayerManager.
 * Then each frame CheckForPlayerJoining moves any slot whose player presses one of their six keys
 * into the joiner list. ClassSelect lets each joiner scroll classes, confirm through
 * PlayerManager.AddPlayer, or cancel back to the empty list. SetHotjoinStatus opens and closes the
 * menu, and a five-second timeout closes it if nobody joins or scrolls first. Initialize must run
 * before Update, and Update does nothing until unlocked is set.
 */
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class HotJoinUI : MonoBehaviour
{
    /// <summary>
    /// Filled by Initialize with the InputManager's scheme references; it has four slots, so the
    /// InputManager must hold at most four schemes or Array.Copy throws.
    /// </summary>
    private PlayerControlScheme[] inputs = new PlayerControlScheme[4];
    private GameObject Tracker;
    private InputManager InputManager;
    private PlayerManager PlayerManager;

    [Tooltip("Controls the shake strength that indicates a class is taken")]
    public float shakeStrength = 7f;
    [Tooltip("Controls the shake duration that indicates a class is taken")]
    public float shakeDuration = 0.5f;

    /// <summary>
    /// Slot indices of empty seats that can join by pressing a key; GetInactivePlayers skips any
    /// index already in this list or in joiningPlayers.
    /// </summary>
    private List<int> inactivePlayers = new List<int>();
    /// <summary>
    /// Slots that pressed a key and are choosing a class; each entry pairs the slot index with the
    /// class index currently shown on its panel.
    /// </summary>
    private List<joiner> joiningPlayers = new List<joiner>();
    private Classes[] playerClasses;

    /// <summary>
    /// True while the menu is open; only then does Update route input to ClassSelect and
    /// CheckForPlayerJoining.
    /// </summary>
    private bool hotJoinActive = false;


    [Tooltip("Turn this on to test individual levels, and off on the build level")]
    public bool unlocked = false;
    private GameObject[] players;

    [Tooltip("Name of sound effect in AudioManager prefab for making a menu selection.")]
    public string sfxSelect;
    [Tooltip("Name of sound effect in AudioManager prefab for moving a cursor in the menu.")]
    public string sfxScroll;
    [Tooltip("Name of sound effect in AudioManager prefab for cancelling a menu selection.")]
    public string sfxCancel;
    [Tooltip("Name of sound effect in AudioManager prefab for confirming character select.")]
    public string sfxConfirm;

    void Start()
    {
    }

    /// <summary>
    /// PlayerManager.Start calls this after InputManager.Initialize, so GetAllPlayerControls
    /// already returns the built schemes.
    /// </summary>
    public void Initialize(GameObject[] players, Classes[] playerClasses)
    {
        
        hotJoinActive = false;
        Tracker = GameObject.FindWithTag("Tracker");
        InputManager = Tracker.GetComponent<InputManager>();
        PlayerManager = Tracker.GetComponent<PlayerManager>();
        System.Array.Copy(InputManager.GetAllPlayerControls(), inputs, InputManager.GetAllPlayerControls().Length);
        // This is the same array instance as PlayerManager.players, so slots filled or emptied
        // there show up here without any copying.
        this.players = players;
        this.playerClasses = playerClasses;
    }

    // Update is called once per frame
    void Update()
    {
        // Leave unlocked off to disable hot join entirely.
        if (!unlocked){
            return;
        }
        if (hotJoinActive)
        {
            // While the menu is open, Escape closes it at once without waiting for the timeout;
            // the return keeps this frame's input away from the joiners.
            if(Input.GetKeyDown(KeyCode.Escape)){ //skip timer
                SetHotjoinStatus(false);
                return;
            }
            // ClassSelect runs before CheckForPlayerJoining, so the key that makes a slot join is
            // not also read as a class command in the same frame.
            ClassSelect();
            CheckForPlayerJoining();
        }
        else 
        {
            if(Input.GetKeyDown(KeyCode.Escape)){
                // Refreshes the empty-slot list before showing the alert, because players may have
                // been removed since the menu was last open.
                GetInactivePlayers();
                SetHotjoinStatus(true);
                // Started by name so that the StopCoroutine calls with the same name in
                // SetHotjoinStatus and UpdateClassPanel can cancel it.
                StartCoroutine("HotjoinTimeout");
            }
        }
    }

    /// <summary>
    /// Adds each empty slot that is neither waiting nor joining to inactivePlayers, and hides the
    /// join hint of each filled slot. PlayerManager.RemovePlayer also calls this so a freed slot
    /// can join again. Example: with slots 1 and 3 empty and slot 3 already in joiningPlayers, only
    /// 1 is added.
    /// </summary>
    public void GetInactivePlayers( )
    {
        for(int i = 0; i < players.Length; i++)
        {
            //check if player is not mapped
            if(players[i] == null)
            {
                bool isInactive = false;
                //if there are any repeats in inactivePlayer list set to true
                for(int j = 0; j < inactivePlayers.Count; j++)
                {
                    if(inactivePlayers[j] == i)
                    {
                        isInactive = true;
                        break;
                    }
                }

                for (int j = 0; j < joiningPlayers.Count; j++)
                {
                    if (joiningPlayers[j].index == i)
                    {
                        isInactive = true;
                        break;
                    }
                }
                //if flag still is false, then add player
                if(!isInactive)
                {
                    inactivePlayers.Add(i);
                }
            }
            //otherwise hide the panel associated with the player to hide class icon
            else
            {
                Debug.Log("Active Player Found at index: " + i);
                // Hint object names are 1-based, so slot 0 uses JoinPlayer1.
                transform.Find("JoinPlayer" + (i+1)).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A waiting slot joins on a key-down of any of its six scheme keys. It gets a panel showing
    /// class 0 and is removed from inactivePlayers, with the loop index stepped back so the entry
    /// that shifts into place is still checked.
    /// </summary>
    private void CheckForPlayerJoining()
    {
        for(int i  = 0; i < inactivePlayers.Count; i++)
        {
            //Find player input amongst the inactive players list and check if it aligns with any of that players given inputs
            if(Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetUp())
                ||Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetDown())
                ||Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetLeft())
                ||Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetRight())
                ||Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetJump())
                ||Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetFire())
            ){
                // Every joiner starts at class 0.
                joiningPlayers.Add(new joiner(inactivePlayers[i], 0));
                GameObject joiningPanel = transform.Find((inactivePlayers[i]+1).ToString() + "PlayerPanel").gameObject;
                joiningPanel.SetActive(true);
                transform.Find("JoinPlayer" + (inactivePlayers[i] + 1)).gameObject.SetActive(false);
                // Besides showing class 0, this call stops the timeout, so from now on the menu
                // stays open until every joiner confirms or cancels, or Escape is pressed.
                UpdateClassPanel(inactivePlayers[i] + 1, 0);
                AudioManager.Instance.PlaySFX2D(sfxSelect);
                // The panel is collapsed to zero scale so the iTween scale-up plays from nothing.
                joiningPanel.transform.localScale = Vector3.zero;
                //play join animation
                iTween.ScaleTo(joiningPanel, new Vector3(1, 1, 1), 1f);






                //remove player from inactive player list
                inactivePlayers.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Reads at most one command per joiner per frame, testing Right, Left, Fire and Jump in that
    /// order.
    /// </summary>
    private void ClassSelect()
    {
        for (int i = 0; i < joiningPlayers.Count; i++)
        {
            
            if (Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetRight()))
            {
                // Scrolling clamps instead of wrapping: with three classes, Right at index 2 does
                // nothing and plays no sound.
                if(joiningPlayers[i].classIndex+1 < playerClasses.Length)
                { 
                    // joiner is a struct, so the list indexer returns a copy; the element is
                    // replaced whole to change classIndex.
                    joiningPlayers[i] = new joiner(joiningPlayers[i].index, joiningPlayers[i].classIndex + 1);
                    UpdateClassPanel(joiningPlayers[i].index+1, joiningPlayers[i].classIndex);
                    AudioManager.Instance.PlaySFX2D(sfxScroll);
                }
            }
            else if(Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetLeft()))
            {
                if (joiningPlayers[i].classIndex - 1 >= 0)
                {
                    joiningPlayers[i] = new joiner(joiningPlayers[i].index, joiningPlayers[i].classIndex - 1);
                    UpdateClassPanel(joiningPlayers[i].index+1, joiningPlayers[i].classIndex);
                    AudioManager.Instance.PlaySFX2D(sfxScroll);
                }
            }
            else if (Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetFire()))
            {
                // A taken class shakes the panel.
                if (PlayerManager.IsClassTaken(playerClasses[joiningPlayers[i].classIndex].playerClass))
                {
                    // A taken class shakes this joiner's panel and leaves the joiner in the list
                    // to pick again; continue skips the empty-list check below.
                    iTween.ShakePosition(transform.Find((joiningPlayers[i].index + 1).ToString() + "PlayerPanel").gameObject, new Vector3(shakeStrength, shakeStrength, 0), shakeDuration);
                    continue;
                }
                else
                {
                    // AddPlayer writes into the shared players array, so the slot is no longer
                    // null for GetInactivePlayers and SetHotjoinStatus.
                    PlayerManager.AddPlayer(joiningPlayers[i].index, playerClasses[joiningPlayers[i].classIndex]);
                    transform.Find((joiningPlayers[i].index + 1).ToString() + "PlayerPanel").gameObject.SetActive(false);
                    AudioManager.Instance.PlaySFX2D(sfxConfirm);
                    // RemoveAt(i--) keeps the loop on the entry that shifts into position i.
                    joiningPlayers.RemoveAt(i--);
                }

                if(joiningPlayers.Count == 0)
                {
                    SetHotjoinStatus(false); //end hotjoin immediately if every player joined
                }
            }
            else if (Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetJump()))
            {
                // Cancelling shrinks the panel and restores the slot's join hint.
                iTween.ScaleTo(transform.Find((joiningPlayers[i].index + 1).ToString() + "PlayerPanel").gameObject, Vector3.zero, .5f);
                transform.Find("JoinPlayer" + (joiningPlayers[i].index + 1).ToString()).gameObject.SetActive(true);
                //slight delay so spam doesnt happen to put players back on the inactive list
                AddInactivePlayer(joiningPlayers[i].index);
                joiningPlayers.RemoveAt(i--);
                AudioManager.Instance.PlaySFX2D(sfxCancel);

                if (joiningPlayers.Count == 0)
                {
                    SetHotjoinStatus(false); //end hotjoin immediately if there's no one left to join/leave
                }
            }
        }
    }

    /// <summary>
    /// Opening shows the alert. Closing also cancels the timeout, hides all four class panels,
    /// shows the join hint of every empty slot and drops every unconfirmed joiner. Those slots are
    /// then in neither list, so they are listed again by the next GetInactivePlayers call, made
    /// when Escape reopens the menu.
    /// </summary>
    private void SetHotjoinStatus(bool enabled)
    {
        hotJoinActive = enabled;
        transform.Find("HotjoinAlert").gameObject.SetActive(enabled);
        if (!enabled)
        {
            StopCoroutine("HotjoinTimeout");
            // Panel names run from 1 to 4 while the players array is 0-based, hence players[i-1].
            for(int i = 1; i < 5; i++)
            {
                //deactivate all players panels
                transform.Find(i.ToString() + "PlayerPanel").gameObject.SetActive(false);

                //show inactive players with class display
                if (players[i-1] == null)
                {
                    transform.Find("JoinPlayer" + i).gameObject.SetActive(true);
                }
            }
            joiningPlayers = new List<joiner>();
        }
    }

    /// <summary>
    /// Closes the menu five seconds after Escape opened it, unless a StopCoroutine call cancels it
    /// first.
    /// </summary>
    IEnumerator HotjoinTimeout()
    {
        yield return new WaitForSeconds(5f);
        SetHotjoinStatus(false);
    }

    /// <summary>
    /// Adds the slot only after a short await, whose continuation cannot run before the current
    /// Update returns. So CheckForPlayerJoining, which reads inactivePlayers right after
    /// ClassSelect in the same frame, cannot take the Jump press that cancelled as a new join.
    /// </summary>
    async private void AddInactivePlayer(int index)
    {
        await Task.Delay(3);
        inactivePlayers.Add(index);
    }

    /// <summary>
    /// id is the 1-based panel number and classId an index into playerClasses, which callers keep
    /// in range. Every call also stops the hot-join timeout.
    /// </summary>
    public void UpdateClassPanel(int id, int classId)
    {
        StopCoroutine("HotjoinTimeout");
        GameObject panel = transform.Find(id.ToString() + "PlayerPanel").gameObject;
        panel.transform.Find("ClassTex").GetComponent<TextMeshProUGUI>().text = playerClasses[classId].className;
        panel.transform.Find("IconImg").GetComponent<Image>().sprite = playerClasses[classId].classTexture;
    }

    /// <summary>
    /// Value pair of a joining slot index and its chosen class index.
    /// </summary>
    [System.Serializable]
    public struct joiner
    {
        public int index;
        public int classIndex;

        public joiner(int index, int classIndex)
        {
            this.index = index;
            this.classIndex = classIndex;
        }
    }
    /// <summary>
    /// Shows the join hint of all four slots, filled or not; GetInactivePlayers later hides the
    /// hints of filled slots.
    /// </summary>
    public void showHotJoinHints(){
        for (int i = 0; i < 4; i++)
        {
            transform.Find("JoinPlayer" + (i+1)).gameObject.SetActive(true);
        }
    }

}
