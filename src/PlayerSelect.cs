/*
 * Runs character select: each of up to four control slots joins by pressing any of its keys, moves
 * through classes with left and right, locks in or releases with fire and leaves with jump.
 * Initialize must run first to supply the class list and the tracker's InputManager and
 * PlayerManager. When every joined player is ready a three-second countdown loads the first level
 * additively, and the sceneLoaded handler registers the players and hides this screen. The taken
 * flags in the shared Classes array keep two players from locking the same class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class PlayerSelect: MonoBehaviour {
    
    GameObject Tracker;
    InputManager InputManager;
    PlayerManager PlayerManager;
    PlayerControlScheme[] inputs = new PlayerControlScheme[4];
    Classes[] playerClasses;
    float timerseconds = 3f;
    


    bool timeractive = false; 

    [Tooltip("Controls the shake strength that indicates a class is taken")]
    public float shakeStrength = 1f;
    [Tooltip("Controls the shake duration that indicates a class is taken")]
    public float shakeDuration = 1f;

    public string firstSceneName;

    public TMP_Text timertext;
    System.TimeSpan time;

    GameObject[] players;

    [System.Serializable]
    public struct Joiner {
        public int index;
        public int classIndex;
        public bool ready;

        public Joiner(int index, int classIndex, bool ready){
            this.index = index;
            this.classIndex = classIndex;
            this.ready = ready;
        }
    }
    /// <summary>
    /// Slots that have not joined; a slot moves to joiningPlayers on join and back here on leaving.
    /// </summary>
    List<int> inactivePlayers = new List<int>{0,1,2,3};
    List<Joiner> joiningPlayers = new List<Joiner>();

    /// <summary>
    /// Set by Initialize and cleared when the countdown finishes, so Update ignores input before
    /// setup and after the game starts.
    /// </summary>
    bool active = false;
    /// <summary>
    /// Recounted on each fire press and read again by startGameTimer, so a join during the
    /// countdown leaves it below joiningPlayers.Count.
    /// </summary>
    int readyCount;


    [Tooltip("Name of sound effect in AudioManager prefab for making a menu selection.")]
    public string sfxSelect;
    [Tooltip("Name of sound effect in AudioManager prefab for moving a cursor in the menu.")]
    public string sfxScroll;
    [Tooltip("Name of sound effect in AudioManager prefab for cancelling a menu selection.")]
    public string sfxCancel;
    [Tooltip("Name of sound effect in AudioManager prefab for confirming character select.")]
    public string sfxConfirm;
    // Start is called before the first frame update
    void Start()
    {
        // Removed in OnDisable; while subscribed, any scene load runs OnLevelFinishedLoading.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        
        for(int i = 1; i < 5; i++)
        {
            // Panels are named by 1-based slot, 1PlayerPanel to 4PlayerPanel, and stay hidden
            // until that slot joins.
            transform.Find($"{i}PlayerPanel").gameObject.SetActive(false);
        }
        timertext.text = "";
        GameObject charTitle = transform.Find("CharSelectTex").gameObject;
        iTween.MoveFrom(charTitle, charTitle.transform.position + new Vector3(1000, 0, 0), 1);

        GameObject ControlCanvasRight = transform.Find("ControlWrapper").gameObject;
        iTween.MoveFrom(ControlCanvasRight, ControlCanvasRight.transform.position + new Vector3(1000, 0, 0), 1);
    }

    public void Initialize(GameObject[] players, Classes[] playerClasses){
        Tracker = GameObject.FindWithTag("Tracker");
        InputManager = Tracker.GetComponent<InputManager>();
        PlayerManager = Tracker.GetComponent<PlayerManager>();
        // Array.Copy throws if InputManager reports more than four control schemes; with fewer,
        // the rest stay null.
        System.Array.Copy(InputManager.GetAllPlayerControls(), inputs, InputManager.GetAllPlayerControls().Length);

        this.players = players;
        this.playerClasses = playerClasses;
        active = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(active){
            // ClassSelect runs first, so a slot joining this frame is not yet in joiningPlayers
            // and its joining key cannot also move or ready it.
            ClassSelect();
            CheckForPlayerJoining();
        }
    }

    void CheckForPlayerJoining(){
        for(int i = 0; i < inactivePlayers.Count; i++){

            if(Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetUp()) || 
               Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetDown()) ||
               Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetLeft()) ||
               Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetRight()) ||
               Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetJump()) ||
               Input.GetKeyDown(InputManager.GetPlayerControls(inactivePlayers[i]).GetFire()))
            {
                joiningPlayers.Add(new Joiner(inactivePlayers[i], 0, false));

                GameObject newPlayerPanel = transform.Find($"{inactivePlayers[i] + 1}PlayerPanel").gameObject;
                newPlayerPanel.SetActive(true);
                // New players start on class 0; the panel then grows from zero to 0.7 over one
                // second.
                UpdateClassPanel(inactivePlayers[i] + 1, 0);
                newPlayerPanel.transform.localScale = Vector3.zero;
                iTween.ScaleTo(newPlayerPanel, new Vector3(0.7f, 0.7f, 0.7f), 1);

                AudioManager.Instance.PlaySFX2D(sfxSelect);

                // RemoveAt(i--) keeps the loop on the element that shifted down: with [0,1,2,3],
                // slot 1 joining at i = 1 leaves [0,2,3] and slot 2 is checked next at i = 1.
                inactivePlayers.RemoveAt(i--);
            }
        }
    }
    void ClassSelect(){
        for(int i = 0; i < joiningPlayers.Count; i++){
            if(!joiningPlayers[i].ready){
                if(Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetRight())){
                    // Choice clamps rather than wraps: with three classes, right on classIndex 2
                    // gives 3 >= 3 and is ignored, as is left on 0.
                    if(joiningPlayers[i].classIndex + 1 >= playerClasses.Length) continue;
                    joiningPlayers[i] = new Joiner(joiningPlayers[i].index, joiningPlayers[i].classIndex + 1, false);
                    UpdateClassPanel(joiningPlayers[i].index + 1, joiningPlayers[i].classIndex);

                    AudioManager.Instance.PlaySFX2D(sfxScroll);
                    continue;
                }
                else if(Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetLeft())){
                    if(joiningPlayers[i].classIndex - 1 < 0) continue;
                    joiningPlayers[i] = new Joiner(joiningPlayers[i].index, joiningPlayers[i].classIndex - 1, false);
                    UpdateClassPanel(joiningPlayers[i].index + 1, joiningPlayers[i].classIndex);

                    AudioManager.Instance.PlaySFX2D(sfxScroll);
                    continue;
                }
            }

            if(Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetFire())){
                // Pressing fire on a class already taken by someone else shakes the panel.
                if(playerClasses[joiningPlayers[i].classIndex].taken && !joiningPlayers[i].ready){
                    iTween.ShakePosition(transform.Find($"{ joiningPlayers[i].index + 1}PlayerPanel").gameObject, new Vector3(shakeStrength, shakeStrength, 0), shakeDuration);
                    continue;
                }
                else{
                    // Readying claims the class in the shared array; un-readying releases it and
                    // cancels the countdown. A ready player skips the taken check above, since
                    // that class is its own.
                    if(!joiningPlayers[i].ready){
                        ReadyUpVisuals(joiningPlayers[i].index + 1, true);
                        joiningPlayers[i] = new Joiner(joiningPlayers[i].index, joiningPlayers[i].classIndex, true);
                        playerClasses[joiningPlayers[i].classIndex].taken = true;

                        AudioManager.Instance.PlaySFX2D(sfxConfirm);
                    }
                    else{
                        ReadyUpVisuals(joiningPlayers[i].index + 1, false);
                        StopCoroutine("startGameTimer");
                        timertext.text = "";
                        joiningPlayers[i] = new Joiner(joiningPlayers[i].index, joiningPlayers[i].classIndex, false);
                        playerClasses[joiningPlayers[i].classIndex].taken = false;
                    }
                    // StopCoroutine by name stops every routine started under that name, so any
                    // un-ready press cancels the countdown begun here.
                    readyCount = 0;
                    for(int j = 0; j < joiningPlayers.Count; j++){
                        if(joiningPlayers[j].ready){
                            readyCount++;
                        }
                    }
                    if(readyCount == joiningPlayers.Count){
                        StartCoroutine("startGameTimer");
                    }
                }
            }
            if(Input.GetKeyDown(InputManager.GetPlayerControls(joiningPlayers[i].index).GetJump())){
                // A leaving player frees their class only if they had locked it in, and then
                // cancels any running countdown as un-readying does.
                if(joiningPlayers[i].ready){
                    playerClasses[joiningPlayers[i].classIndex].taken = false;
                    StopCoroutine("startGameTimer");
                    timertext.text = "";
                }

                ReadyUpVisuals(joiningPlayers[i].index + 1, false);
                iTween.ScaleTo(transform.Find($"{ joiningPlayers[i].index + 1}PlayerPanel").gameObject, Vector3.zero, 0.5f);
                // The slot returns only after an awaited delay, so it is not back in
                // inactivePlayers when CheckForPlayerJoining runs later this frame, and the same
                // jump press, also a join key, cannot re-join it.
                AddInactivePlayer(joiningPlayers[i].index);
                joiningPlayers.RemoveAt(i--);

                AudioManager.Instance.PlaySFX2D(sfxCancel);

                // When the last player leaves, the title and controls slide out and the scene at
                // build index 1 loads 300 ms later.
                if(joiningPlayers.Count == 0){
                    GameObject charTitle = transform.Find("CharSelectTex").gameObject;
                    iTween.MoveTo(charTitle, charTitle.transform.position + new Vector3(1500, 0, 0), 1);
                    GameObject ControlCanvasRight = transform.Find("ControlWrapper").gameObject;
                    iTween.MoveTo(ControlCanvasRight, ControlCanvasRight.transform.position + new Vector3(1500, 0, 0), 1);
                    LoadTitleScene();
                }                

            }
        }
    }
    async void LoadTitleScene(){
        await System.Threading.Tasks.Task.Delay(300);
        SceneManager.LoadScene(1);
    }

    async void AddInactivePlayer(int index){
        await System.Threading.Tasks.Task.Delay(3);
        inactivePlayers.Add(index);
    }

    /// <summary>
    /// Shows 3, then 2, 1 and 0 one second apart. The game starts only if everyone is still ready
    /// and no earlier countdown already cleared active.
    /// </summary>
    IEnumerator startGameTimer(){
        timertext.text = "Starting in: " + 3;
        for(int secondsRemaining = 2; secondsRemaining >= 0; secondsRemaining--)
		{
			yield return new WaitForSeconds(1);
            timertext.text = "Starting in: " + secondsRemaining;
            
		}

		if(readyCount == joiningPlayers.Count && active)
		{
            active = false;
            Debug.Log("Starting Game...");
            spawnPlayers();
			
		}

    }

    void spawnPlayers(){
        // Additive, so this screen and the tracker stay loaded for the sceneLoaded handler.
        SceneManager.LoadSceneAsync(firstSceneName, LoadSceneMode.Additive);
    }

    void OnDisable(){
        SceneManager.sceneLoaded -= (OnLevelFinishedLoading);
    }

    /// <summary>
    /// Adds each joiner to PlayerManager in join order with its class, resets positions and opens
    /// the hot-join UI under the tracker's parent. Deactivating this object calls OnDisable, which
    /// unsubscribes, so later loads do not add players again.
    /// </summary>
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode){
        for(int i = 0; i < joiningPlayers.Count; i++){
            PlayerManager.AddPlayer(joiningPlayers[i].index, playerClasses[joiningPlayers[i].classIndex]);
        }

        PlayerManager.ResetPlayerTransforms();

        Tracker.transform.parent.GetComponentInChildren<HotJoinUI>().unlocked = true;
        Tracker.transform.parent.GetComponentInChildren<HotJoinUI>().showHotJoinHints();
        Tracker.transform.parent.GetComponentInChildren<HotJoinUI>().GetInactivePlayers();
        
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// id is the 1-based panel number; classId is a 0-based index into playerClasses.
    /// </summary>
    public void UpdateClassPanel(int id, int classId){
        transform.Find($"{id}PlayerPanel").gameObject.transform.Find("ClassTex")
            .GetComponent<TextMeshProUGUI>().text = playerClasses[classId].className;
        
        transform.Find($"{id}PlayerPanel").gameObject.transform.Find("IconImg")
            .GetComponent<Image>().sprite = playerClasses[classId].classTexture;
    }
    /// <summary>
    /// Ready borders fade in 0.1 seconds to the class text's colour; unready ones return to white.
    /// </summary>
    public void ReadyUpVisuals(int id, bool ready){
        GameObject classPanel = transform.Find($"{id}PlayerPanel").gameObject;
        if(ready){
           iTween.ColorTo(classPanel.transform.Find("BorderTop").gameObject, 
           classPanel.transform.Find("ClassTex").GetComponent<TextMeshProUGUI>().color, 0.1f);
           iTween.ColorTo(classPanel.transform.Find("BorderBottom").gameObject, 
           classPanel.transform.Find("ClassTex").GetComponent<TextMeshProUGUI>().color, 0.1f); 
        }
        else{
            iTween.ColorTo(classPanel.transform.Find("BorderTop").gameObject, Color.white, 0.1f);
           iTween.ColorTo(classPanel.transform.Find("BorderBottom").gameObject, Color.white, 0.1f);
        }
    }
}
