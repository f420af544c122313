/*
 * Plays a cutscene video between background fade animations, then hands off to the results screen
 * and a scene transition. Start must run first: it finds the two UI objects, the video's camera
 * and the parent LoadingVolume that the later calls use. videoStart runs playVideo as a coroutine,
 * which hides the UI, plays the clip, calls resultsScreen.cutsceneDone, starts the transition and
 * shows the UI again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class cutscene : MonoBehaviour
{
    public GameObject LoadingScreen;

    public loadingscreen loadingscript;
    public resultsScreen resultsScreen;

    public Animator BG;

    public bool fadeOnStart;

    public VideoPlayer video;

    public GameObject videoscene;

    // Video stuff

    // scene 1 stuff
    public string cutscene1Scene;
    public VideoClip cutscene1;

    // scene2 stuff
    public string cutscene2Scene;
    public VideoClip cutscene2;

    // scene 3 stuff
    public string cutscene3Scene;
    public VideoClip cutscene3;


    private GameObject hotJoinUI;
    private GameObject midGameUI;
    
    void Start()
    {
        if (!fadeOnStart)
        {
            BG.SetTrigger("none");
        }

        // These are found by name once, and playVideo toggles both, so both objects must exist
        // when Start runs.
        midGameUI = GameObject.Find("Mid-Game UI");
        hotJoinUI = GameObject.Find("HotJoin");

        // assign the camera to the video player
       video.targetCamera = GameObject.Find("Camera Brain").GetComponent<Camera>();

        // This searches this object and its parents, and DoTheSceneTransition depends on it being
        // found.
        loadingVolume = GetComponentInParent<LoadingVolume>();
    }

    public void Loadscene(string sceneID)
    {
        loadingscript.Loadscene(sceneID);
    }
    
    void Update()
    {

    }

    public void videoStart()
    {
        StartCoroutine(playVideo());
    }

    IEnumerator playVideo()
    {
        hotJoinUI.SetActive(false);
        midGameUI.SetActive(false);

        // Without a camera the video is skipped, but the results callback and the transition still
        // run.
        if (video.targetCamera != null)
        {
            video.clip = cutscene1;

            BG.SetTrigger("start");
            yield return new WaitForSeconds(1);
            BG.SetTrigger("end");
            yield return new WaitForSeconds(0.05f);
            resultsScreen.canvas.SetActive(false);
            videoscene.SetActive(true);
            video.Play();
            // The cast drops the fraction, so a 12.8-second clip is paused after 12 seconds.
            yield return new WaitForSeconds((int)video.length);
            print("video is done");
            BG.SetTrigger("start");
            video.Pause();
        }
        resultsScreen.cutsceneDone();

        DoTheSceneTransition();
        // The UI comes back one second after the transition is requested.
        yield return new WaitForSeconds(1);

        hotJoinUI.SetActive(true);
        midGameUI.SetActive(true);
    }

    private LoadingVolume loadingVolume;
    
    public float transitionTime =1f;

    public void DoTheSceneTransition()
    {
        loadingVolume.TransitionScene();
    }

}
