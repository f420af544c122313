/*
 * Places the level's spawn point and moves the player tracker camera onto it when the scene
 * starts. The point is lifted to height 2, or set to a fixed position in one named boss scene. The
 * CharacterControllers under the objects tagged p1 to p4 are switched off before the tracker moves
 * and back on right after, all within this one Start call; each tag is looked up on its own and
 * skipped if no object carries it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerStartPoint : MonoBehaviour {
    private Transform playerTrackerTransform;
    private CharacterController loadingPlayerController;
    private Vector3 spawnPosition;
    private Scene sceneOfThis;
    // Start is called before the first frame update
    void Start(){
        

        sceneOfThis = gameObject.scene;
        spawnPosition = transform.position;

        // Only y is overwritten: a point placed at (5, 0.4, 3) ends at (5, 2, 3).
        spawnPosition.y = 2.0f;
        // This scene gets a fixed position in place of the lifted one.
        if (sceneOfThis.name == "Shenandoah_Boss") {
            spawnPosition = new Vector3(-2.41f, -0.32f, 0f);
        }
        transform.position = spawnPosition;
        
        
        if (GameObject.FindGameObjectWithTag("p1")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p1").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = false;
        }

        if (GameObject.FindGameObjectWithTag("p2")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p2").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = false;
        }

        if (GameObject.FindGameObjectWithTag("p3")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p3").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = false;
        }

        if (GameObject.FindGameObjectWithTag("p4")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p4").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = false;
        }

        
        // Without a tracker camera in the loaded scenes, only the point itself moves.
        if(GameObject.Find("Player Tracker Cam") != null){
            playerTrackerTransform = GameObject.Find("Player Tracker Cam").transform;
            playerTrackerTransform.position = transform.position;
        }
        

        // Mirrors the block above, so every controller that was switched off is switched on again.
        if (GameObject.FindGameObjectWithTag("p1")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p1").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = true;
        }

        if (GameObject.FindGameObjectWithTag("p2")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p2").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = true;
        }

        if (GameObject.FindGameObjectWithTag("p3")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p3").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = true;
        }

        if (GameObject.FindGameObjectWithTag("p4")) {
            loadingPlayerController = GameObject.FindGameObjectWithTag("p4").GetComponentInChildren<CharacterController>();
            loadingPlayerController.enabled = true;
        }

    }

}
