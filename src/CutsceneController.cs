/*
 * Switches the menu to an attract cutscene after idleTime seconds without key presses. When the
 * cutscene finishes or is skipped, it goes back to the title screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneController : MonoBehaviour
{
    public float idleTime = 20f;
    private float timeSinceLastInput = 0f;

    public GameObject mainMenu;
    public GameObject optionsMenu;
    public GameObject creditsMenu;


    private void Update()
    {
        // Having the options or credits menu open counts as activity, so the timer can't run out
        // while either is shown.
        if (Input.anyKeyDown || optionsMenu.activeSelf || creditsMenu.activeSelf)

        {
            timeSinceLastInput = 0f;
        }

        timeSinceLastInput += Time.deltaTime;

        if (timeSinceLastInput >= idleTime)
        {
            // This fires only from the main menu, outside the cutscene scene itself. Reaching the
            // limit anywhere else does nothing, and the timer keeps growing until a key resets it.
            if (SceneManager.GetActiveScene().name != "OpeningCutscene" && mainMenu.activeSelf == true)
            {
                SceneManager.LoadScene("OpeningCutscene");
            }
        }
    }

    public void CutsceneFinished()
    {
        SceneManager.LoadScene("TitleScreen");
    }

    public void SkipCutscene()
    {
        SceneManager.LoadScene("TitleScreen");
    }
}
