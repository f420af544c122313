using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Prologue : MonoBehaviour
{
    public Animator animator;  // Reference to the Animator component
    public FadeTransition fadeTransition;
    /// <summary>
    /// The cutscene length in seconds is fixed here and must match the animation.
    /// </summary>
    float cutsceneDuration = 16;      

    public string titleScreen = "TitleScreen"; // Name of the scene to load
    void Start()
    {
        animator.SetTrigger("StartCutscene");
        // Wait for the cutscene to finish, then fade out
        StartCoroutine(WaitForCutsceneToEnd());
    }

	IEnumerator WaitForCutsceneToEnd()
    {
        // Wait for the cutscene duration
        yield return new WaitForSeconds(cutsceneDuration);
        StartCoroutine(fadeTransition.FadeOut());
	}
    void Update()
    {
        // Any key skips the cutscene and loads the title scene directly, without the fade.
        if (Input.anyKeyDown)
        {
            SkipCutscene();
        }
    }

    void SkipCutscene()
    {
        animator.SetTrigger("SkipCutscene");
        SceneManager.LoadScene(titleScreen);
    }
}
