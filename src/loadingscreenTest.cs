/*
 * Loads a scene by build index additively behind a loading screen and fills a bar with the load
 * progress. When loading ends, it unloads the scene that was active when Start ran.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class loadingscreenTest : MonoBehaviour
{

    public GameObject LoadingScreen;
    public Image LoadingBarFill;
    private Scene currentScene;
    
    void Start()
    {
        currentScene = SceneManager.GetActiveScene();
    }

    public void Loadscene(int sceneID){
        StartCoroutine(LoadSceneAsync(sceneID));
    }

    IEnumerator LoadSceneAsync(int sceneID){
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneID, LoadSceneMode.Additive);
        LoadingScreen.SetActive(true);

        while(!operation.isDone){
            // Unity reports progress only up to 0.9 while loading, so dividing by 0.9 maps it onto
            // 0 to 1; for example, 0.45 fills half the bar.
            float progress = Mathf.Clamp01(operation.progress/0.9f);

            LoadingBarFill.fillAmount = progress;
            yield return null;
        }

        // Removes the scene stored in Start, leaving only the newly loaded one.
        SceneManager.UnloadSceneAsync(currentScene);
    }
}
