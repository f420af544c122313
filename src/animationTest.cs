/*
 * Fires its own fade trigger, then asks LevelLoader to load the next scene in build order after
 * that loader's transition wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class animationTest : MonoBehaviour
{
    public float transitionTime = 1f;
    public Animator transition;
    public LevelLoader levelLoader;

    // Update is called once per frame
    void Update()
    {

    }

    public void FadeOut()
    {
        transition.SetTrigger("start");

        levelLoader.LoadNextLevel();
    }
}
