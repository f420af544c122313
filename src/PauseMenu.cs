/*
 * Opens a pause menu once Escape has been held without release for heldSeconds, freezing game time
 * and player input; resume and mainMenu undo the freeze.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class PauseMenu : MonoBehaviour
{
    float lasttime = 0;
    public float heldSeconds = 3.0f;
    public GameObject pausemenu;
    public GameObject eventsystem;
    public int mainmenuID = 1;
    public TitleScreen titlescreen;
    PlayerManager playerManager;

    void Start()
    {
        eventsystem = GameObject.Find("EventSystem");
        // GameObject.Find only sees active objects, so the menu and event system must start active
        // and are hidden here.
        pausemenu = GameObject.Find("pausemenu");
        pausemenu.SetActive(false);
        eventsystem.SetActive(false);
        playerManager = GameObject.Find("Player Tracker Cam").GetComponent<PlayerManager>();
    }

    void Update() {
        if (Input.GetKey(KeyCode.Escape))
        {
            var currenttime = Time.time;
            // lasttime tracks the last frame Escape was up, so with 3 seconds, releasing at 10.0
            // and then holding opens the menu at 13.0.
            if (currenttime - lasttime >= heldSeconds) {
                pausemenu.SetActive(true);
                eventsystem.SetActive(true);
                titlescreen.pausemenu();
                Time.timeScale =0;
                playerManager.LockPlayerInput();
            }
        }
        else {
            lasttime = Time.time;
        }
    }

    public void resume() {
        pausemenu.SetActive(false);
        eventsystem.SetActive(false);
        Time.timeScale = 1;
        playerManager.UnlockPlayerInput();
    }

    public void mainMenu(){
        // timeScale is global and survives the scene load, so it is reset first.
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync("TitleScreen");
    }
}
