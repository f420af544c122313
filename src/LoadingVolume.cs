/*
 * Ends a level when a player walks into the trigger: player input is locked, the volume is marked
 * used and the results screen child is told to end the level. TransitionScene loads the named
 * scene, through the loading screen child or directly when resetZone is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingVolume : MonoBehaviour {
    public string nameOfSceneToGoTo;
    private loadingscreen loadingScreenObject;
    private resultsScreen resultsScreenObject;
    public bool used;
    public bool resetZone;
    private PlayerManager playerManager;

    // Start is called before the first frame update
    void Start(){
        loadingScreenObject = GetComponentInChildren<loadingscreen>();
        resultsScreenObject = GetComponentInChildren<resultsScreen>();
    }

    public void TransitionScene() {
        used = true;
        if (resetZone == false) {
            loadingScreenObject.Loadscene(nameOfSceneToGoTo);
        } else {
            SceneManager.LoadScene(nameOfSceneToGoTo);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.GetComponent<PlayerController>() != null) {
            // used keeps a second player, or the same one re-entering, from ending the level
            // twice.
            if (used == false) {
                OnZoneActivate();
            }
        }
    }

    public void OnZoneActivate() {
        playerManager = GameObject.Find("Player Tracker Cam").GetComponent<PlayerManager>();
        playerManager.LockPlayerInput();
        used = true;
        resultsScreenObject.endLevel();
    }
}
