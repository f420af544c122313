using UnityEngine;
using UnityEngine.SceneManagement;

public class SingletonEnforcer : MonoBehaviour
{
    /// <summary>
    /// Only the first instance registers. Later copies remove just this component, not their
    /// GameObject.
    /// </summary>
    public static SingletonEnforcer Instance { get; private set; }
    private PlayerManager playerManager;
    private void Awake()
    {
        // Enforce the Singleton pattern
        if (Instance != null && Instance != this)
        {
            // If an instance already exists and it's not this one, destroy this component
            Destroy(this);
        }
        else
        {
            // Otherwise, set this instance as the Singleton instance
            Instance = this;
        }
    }

    private void OnEnable()
    {
        Debug.Log("enabled");
        // This requires an object with that exact name in the scene, and a tag named "God" defined
        // in the project.
        GameObject.Find("ObdatraGetsThingsRight").tag = "God";
        playerManager = FindFirstObjectByType<PlayerManager>();
        // Subscribe to the sceneLoaded event
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable()
    {
        // Unsubscribe from the event when disabled
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// After every scene load, FalseIdol-tagged objects are removed. Players are then reset, the
    /// camera is re-enabled, and input is unlocked.
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("loaded");
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("FalseIdol");

        foreach (GameObject obj in gameObjects)
        {
            // Deactivating first hides the object at once, since Destroy only takes effect at the
            // end of the frame.
            obj.SetActive(false);
            Destroy(obj);
        }
        // playerManager is looked up once in OnEnable, so a scene load that replaces it leaves a
        // stale reference.
        playerManager.ResetPlayerTransforms();
        FindFirstObjectByType<CameraFollow>().SetCamMove(true);
        playerManager.UnlockPlayerInput();
    }
}
