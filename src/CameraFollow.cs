using UnityEngine;
using Cinemachine;

/// <summary>
/// Location of the script is
///		Scripts
///			> CameraFollow
/// </summary>
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Found once in Start; its numPlayers is read every Update.
    /// </summary>
    private PlayerManager playerManager;
    /// <summary>
    /// Turned off by player trigger contact and turned back on by Update on a frame with no such
    /// contact.
    /// </summary>
    private bool camMoving = true;
    // The speed at which the camera will move.
    private float camSpeed = 10;
    // The end positions that the camera will "stop" at [Single player].
    private float camScrollSingle = -1;
    // The end positions that the camera will "stop" at [Multiplayer].
    private float camScrollMult = 0.5f;

    public GameObject[] playerPositions;

    /// <summary>
    /// Set by OnTriggerStay and cleared in every Update. camMoving only comes back on after a frame
    /// passes with no player in the trigger.
    /// </summary>
    private bool collisionThisFrame;

    /// <summary>
    /// Local x that a player's first child must pass before the camera scrolls: -1 with one player,
    /// 0.5 with more.
    /// </summary>
    private float camScrollCurrMax;

    public GameObject bossCam;
    public GameObject mainCam;
    public GameObject backCollider;
    public GameObject frontCollider;

    private bool inBoss;
    private GameObject SceneChecker;

    void Start()
    {
        playerManager = FindFirstObjectByType<PlayerManager>();
        inBoss = false;
    }
    void Update()
    {
        // Looked up every frame. While no object has this name, the boss and main camera setup
        // stays as it is.
        SceneChecker = GameObject.Find("PlayerStartPoint");
        if(SceneChecker != null)
        {
            // inBoss makes each camera and collider swap happen once per scene change, not every
            // frame. The scene name check ignores case.
            if (SceneChecker.scene.name.ToLower().Contains("boss") && inBoss == false)
            {
                inBoss = true;
                bossCam.SetActive(true);
                mainCam.SetActive(false);
                backCollider.SetActive(false);
                frontCollider.SetActive(false);
                // No scrolling on the frame the boss camera takes over.
                return;
            }
        }
        if (SceneChecker != null)
        {
            if (SceneChecker.scene.name.ToLower().Contains("boss") == false && inBoss == true)
            {
                inBoss = false;
                bossCam.SetActive(false);
                mainCam.SetActive(true);
                backCollider.SetActive(true);
                frontCollider.SetActive(true);
            }
        }

        // The follow camera stays still for as long as the boss camera is in use.
        if (inBoss)
        {
            return;
        }

        // This runs before the reset below, so it reads contact reported since the previous
        // Update.
        if (collisionThisFrame == false)
        {
            camMoving = true;
        }

        collisionThisFrame = false;

        // For each player position (to follow)
        foreach (GameObject player in playerPositions)
        {
            // Checks if the player slot is active
            if (player != null)
            {
                // Storing the player's children which shouldn't be 0
                Transform playerStorage = player.transform.GetChild(0);

                // Sets the max scroll position of the camera based on if a single player is present or multiple.
                if (playerManager.numPlayers == 1)
                {
                    camScrollCurrMax = camScrollSingle;
                }
                else
                {
                    camScrollCurrMax = camScrollMult;
                }


                // Checks if the camera should be scrolling and if the scroll position is able to be scrolled
                if (camMoving == true && playerStorage.localPosition.x > camScrollCurrMax) // player slot doesn't implicitly mean a player is there
                {
                    // Moves the position of the camera forward on the x.
                    transform.position = transform.position + new Vector3(camSpeed * Time.deltaTime, 0, 0);
                    // One move a frame, however many players are past the line.
                    break;

                }

                // Check to see if the number of players is one.
                if (playerManager.numPlayers == 1)
                {
                    // Exit out if there is one player since the other player slots are 0 and not true.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Gets called every step as long as the something is in the trigger.
    /// </summary>
    /// <param name="collider">Access to whatever is in the trigger.</param>
    void OnTriggerStay(Collider collider)
    {
        // If the object is the player..
        if (collider.gameObject.tag == "Player")
        {
            collisionThisFrame = true;
            camMoving = false;
        }
    }

    /// <summary>
    /// Update sets camMoving back to true on the next frame without player contact.
    /// </summary>
    public void SetCamMove(bool newState)
    {
        camMoving = newState;
    }
}
