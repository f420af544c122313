using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LevelLoader : MonoBehaviour
{
    public float transitionTime = 1f;
    public string levelToLoad;
    public int sceneID;
    public Animator transition;
    public bool fadeOnStart;

    // Update is called once per frame
    void Update()
    {
        
    }

    void Start()
    {
        // Plays the fade-in when a scene opens with this flag set.
        if(fadeOnStart){
            transition.SetTrigger("end");
        }
    }

    public void LoadNextLevel(){

        // Takes the next build index, e.g. the active scene at 2 gives 3.
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex + 1));
    }

    /// <summary>
    /// Waits transitionTime twice (2 seconds at the default of 1) before triggering "end" and
    /// loading levelIndex.
    /// </summary>
    IEnumerator LoadLevel(int levelIndex){

        transition.SetTrigger("start");
        yield return new WaitForSeconds(transitionTime);

        yield return new WaitForSeconds(transitionTime);

        transition.SetTrigger("end");
        SceneManager.LoadScene(levelIndex);
    }
}
