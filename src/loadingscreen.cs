/*
 * Plays a background fade, loads a scene additively while a slider shows its progress, then
 * unloads or hides the previous scene. Loadscene starts the coroutine. The BG animator gets
 * "none", "start" and "end" triggers. The slider is set full on start and reset to zero when a
 * load begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class loadingscreen : MonoBehaviour
{
    public GameObject LoadingScreen;
    public Animator BG;

    public Slider slider;
    public float transitionTime = 1f;
    public bool fadeOnStart;
    public bool cutscene;


    void Start()
    {
        if (!fadeOnStart)
        {
            BG.SetTrigger("none");
        }
        slider.value = 1;
        
    }
    public void Loadscene(string sceneID)
    {
        StartCoroutine(LoadSceneAsync(sceneID));
        slider.value = 0;
    }
    IEnumerator LoadSceneAsync(string sceneID)
    {
        BG.SetTrigger("start");
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(transitionTime);

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneID, LoadSceneMode.Additive);

        LoadingScreen.SetActive(true);
        
        while (!operation.isDone)
        {
            // Load progress stops at 0.9 until the scene activates, so dividing by 0.9 stretches
            // it to 0–1; 0.45 shows as 0.5.
            float progress = Mathf.Clamp01(operation.progress / .9f);

            slider.value = progress;
            
            yield return null;
        }
        
        yield return new WaitForSeconds(0.5f);
        // With more than two scenes loaded, the next-to-last one is unloaded.
        if (operation.isDone && SceneManager.loadedSceneCount > 2)
        {
            SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(SceneManager.loadedSceneCount - 2));
            
        }
        else if (operation.isDone && SceneManager.loadedSceneCount == 2)
        {
            GameObject[] list = FindObjectsOfType<GameObject>();
            for (int i = 0; i < list.Length; i++)
            {
                // Objects tagged God or FalseIdol, or under a root with either tag, stay active.
                if (!list[i].CompareTag("FalseIdol") && !list[i].CompareTag("God") && !list[i].transform.root.CompareTag("God") && !list[i].transform.root.CompareTag("FalseIdol") && list[i].scene == SceneManager.GetSceneAt(SceneManager.loadedSceneCount - 2))
                {
                    list[i].SetActive(false);
                }
            }
        }
        BG.SetTrigger("end");
    }
}
