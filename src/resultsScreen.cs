/*
 * Runs the end-of-level results: a stopwatch counts up from Start, and Update converts it to a
 * TimeSpan each frame. The first trigger entry calls endLevel, which writes the time and each
 * player's score from PlayerManager. Then endinglevel either plays the results sequence, when
 * loadingscreen.cutscene is set, or hands off to the parent LoadingVolume's TransitionScene. The
 * results sequence stops the stopwatch, hides the HotJoin and Mid-Game UI objects found by name in
 * Start, fades through black to the canvas, places crowns and enables input. One press of a listed
 * key then shows the video screen and starts the cutscene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;
using TMPro;

public class resultsScreen : MonoBehaviour
{
    [Header("PlayerData")]
    public PlayerData playerData1;
    public PlayerData playerData2;
    public PlayerData playerData3;
    public PlayerData playerData4;

    [Header("Scripts")] 
    public loadingscreen loadingscreen;
    private GameObject hotJoinUI;
    private GameObject midGameUI;
    public cutscene cutscene;
    
    public GameObject videoscreen;
    public string sceneID;

    public Animator background;
    public GameObject blackscreen;
    public Animator blacktransition;

    bool canInteract;
    private float currentTime;
    [Header("Player Texts")]
    public TMP_Text currentTimeText;
    public TMP_Text player1Text;
    public TMP_Text player2Text;
    public TMP_Text player3Text;
    public TMP_Text player4Text;

    [Header("Crowns")]
    public GameObject crown1;
    public GameObject crown2;
    public GameObject crown3;
    public GameObject crown4;

    public GameObject canvas;

    [Header("Player Scores")]
    public int player1Score;
    public int player2Score;
    public int player3Score;
    public int player4Score;

    bool stopwatchActive = true;
    private TimeSpan time;
    private PlayerManager playerManager;
    private LoadingVolume loadingVolume;
    private bool used;

    private void Start()
    {
        canInteract = false;
        // Only player one's PlayerData score is zeroed here; the displayed scores come from
        // PlayerManager instead.
        playerData1.playerScore = 0;
        currentTime = 0f;
        playerManager = FindAnyObjectByType<PlayerManager>();
        loadingVolume = gameObject.GetComponentInParent<LoadingVolume>();

        hotJoinUI = GameObject.Find("HotJoin");
        midGameUI = GameObject.Find("Mid-Game UI");

        stopwatchActive = true;
    }

    private void Update()
    {
        if(stopwatchActive == true)
        {
            currentTime += Time.deltaTime;
        }

        // time is rebuilt every frame, so after StopTime it keeps holding the frozen total.
        time = TimeSpan.FromSeconds(currentTime);
           
        if(stopwatchActive == false)
        {
            // Input is read only after the stopwatch stops, and canInteract is true only after
            // endinglevel's two one-second waits. Clearing it makes the cutscene start once.
            if((Input.GetKeyDown(KeyCode.BackQuote)
            || (Input.GetKeyDown(KeyCode.Alpha1))
            || (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Keypad1))
            || (Input.GetKeyDown(KeyCode.H))
            || (Input.GetKeyDown(KeyCode.G)) || (Input.GetKeyDown(KeyCode.Slash))) || (Input.GetKeyDown(KeyCode.Period)))
            {
                if(canInteract == true)
                {
                    videoscreen.SetActive(true);
                    this.cutscene.videoStart();

                    canInteract = false;
                }
            }
        }
    }

    public void fadeToBlack()
    {
        blacktransition.SetTrigger("start");
    }

    public void fadeAway()
    {
        blacktransition.SetTrigger("end");
    }

    public void cutsceneDone()
    {
        videoscreen.SetActive(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only the first entry ends the level.
        if (!used)
        {
            used = true;
            endLevel();
        }
    }

    public void endLevel()
    {
        // Shows minutes, zero-padded seconds and milliseconds, so 83.25 seconds displays as "Time:
        // 1:23.250". Minutes is the TimeSpan component, so it wraps after 59.
        currentTimeText.text = "Time: " + time.Minutes.ToString() + ":" + time.Seconds.ToString("00") + "." + time.Milliseconds.ToString("000");
        
        // A negative score leaves that player's text unchanged.
        if (playerManager.GetScoreByIndex(0) >= 0)
        {
            player1Text.text = "Player 1: " + playerManager.GetScoreByIndex(0);
        }

        if (playerManager.GetScoreByIndex(1) >= 0)
        {
            player2Text.text = "Player 2: " + playerManager.GetScoreByIndex(1);
        }

        if (playerManager.GetScoreByIndex(2) >= 0)
        {
            player3Text.text = "Player 3: " + playerManager.GetScoreByIndex(2);
        }

        if (playerManager.GetScoreByIndex(3) >= 0)
        {
            player4Text.text = "Player 4: " + playerManager.GetScoreByIndex(3);
        }

        StartCoroutine(endinglevel());
    }

    IEnumerator endinglevel()
    {
        if(loadingscreen.cutscene == true)
        {
            // The time text was already written in endLevel; stopping here freezes the counter for
            // the rest of the sequence.
            StopTime();
            hotJoinUI.SetActive(false);
            midGameUI.SetActive(false);
            fadeToBlack();
            yield return new WaitForSeconds(1f);
            // The canvas is shown while the screen is black, between the fade to black and the
            // fade away.
            canvas.SetActive(true);
            fadeAway();
            yield return new WaitForSeconds(1f);
            crown();
            canInteract = true;
        }
        else
        {
            // Without the cutscene flag, the stopwatch keeps running and no crowns or input are
            // set up.
            loadingVolume.TransitionScene();
        }
    }



    public void nextscene()
    {
        StartCoroutine(nextScene());
    }

    IEnumerator nextScene()
    {
        // The canvas is hidden 0.7 seconds after nextscene is called.
        yield return new WaitForSeconds(0.7f);
        canvas.SetActive(false);
    }

    public void StopTime()
    {
        stopwatchActive = false;
    }


    public void crown()
    {
        // A player gets a crown when their score is at least every other player's and above zero,
        // so ties crown every tied player. Scores of 5, 5, 3 and 0 crown players 1 and 2, and
        // all-zero scores crown nobody.
        if ((playerManager.GetScoreByIndex(0) >= playerManager.GetScoreByIndex(1) &&
            playerManager.GetScoreByIndex(0) >= playerManager.GetScoreByIndex(2) &&
            playerManager.GetScoreByIndex(0) >= playerManager.GetScoreByIndex(3)) && (playerManager.GetScoreByIndex(0) > 0)) 
        {
            crown1.SetActive(true);
        }

        if ((playerManager.GetScoreByIndex(1) >= playerManager.GetScoreByIndex(0) &&
            playerManager.GetScoreByIndex(1) >= playerManager.GetScoreByIndex(2) &&
            playerManager.GetScoreByIndex(1) >= playerManager.GetScoreByIndex(3)) && (playerManager.GetScoreByIndex(1) > 0))
        {
            crown2.SetActive(true);
        }

        if ((playerManager.GetScoreByIndex(2) >= playerManager.GetScoreByIndex(0) &&
            playerManager.GetScoreByIndex(2) >= playerManager.GetScoreByIndex(1) &&
            playerManager.GetScoreByIndex(2) >= playerManager.GetScoreByIndex(3)) && (playerManager.GetScoreByIndex(2) > 0))
        {
            crown3.SetActive(true);
        }

        if ((playerManager.GetScoreByIndex(3) >= playerManager.GetScoreByIndex(1) &&
            playerManager.GetScoreByIndex(3) >= playerManager.GetScoreByIndex(2) &&
            playerManager.GetScoreByIndex(3) >= playerManager.GetScoreByIndex(0)) && (playerManager.GetScoreByIndex(3) > 0))
        {
            crown4.SetActive(true);
        }
    }
}
