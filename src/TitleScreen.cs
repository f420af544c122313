/*
 * Drives a title or pause menu from the keyboard and animation triggers. Update routes input by
 * state: while credits is set only the back keys are read, and while options is set the left and
 * right keys nudge the volume slider. Otherwise up and down cycle selectedbutton, which is pushed
 * to the EventSystem each frame. Page changes run as coroutines that fire "end" triggers, wait for
 * the animations, show the new page before hiding the old one, and flip the credits or options
 * flag. With ispausemenu set, credits is left out of the cycle, and the options page opens and
 * closes without animation or waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class TitleScreen : MonoBehaviour
{
    public GameObject creditspage;
    public GameObject titlepage;
    public GameObject optionspage;

    public int sceneToLoad;

    public AudioSource scroll;
    public AudioSource select;
    public AudioSource back;

    public bool credits = false;
    public bool options = false;

    public bool ispausemenu = false;

    //Volume Slider
    public Slider volumeslider;

    //Buttons
    public GameObject backbutton;
    public GameObject backbutton2;
    public GameObject selectedbutton;
    public GameObject startbutton;
    public GameObject optionsbutton;
    public GameObject creditbutton;
    public GameObject quitbutton;

    //Animations
    public Animator titleAnimator; 
    public Animator startAnimator;
    public Animator creditAnimator;
    public Animator optionsAnimator;
    public Animator exitAnimator; 
    public Animator creditsTitle;
    public Animator creditsText;
    public Animator optionsTitle;
    public Animator optionsSlider;
    public Animator creditsBG;
    public Animator optionsBG;

    //Audio Mixer
    public AudioMixer masterMixer;
    public string volumeName;

    public void OnStart()
    {
        // LoadScene finishes on the next frame, so the slider lines below still run before the
        // scene is replaced.
        SceneManager.LoadScene(sceneToLoad);
        UpdateValueOnChange(volumeslider.value);
        // The listener ignores its argument and rereads the slider, so each change pushes the
        // current value to the mixer.
        volumeslider.onValueChanged.AddListener((float a) =>
        {
            UpdateValueOnChange(volumeslider.value);
        });
    }

    public void Creditsbutton()
    {
        StartCoroutine(Credits());
    }

    IEnumerator Credits()
    {
        select.Play();
        // All five title animators get the same trigger, so the whole menu animates out before the
        // wait.
        titleAnimator.SetTrigger("end"); startAnimator.SetTrigger("end"); optionsAnimator.SetTrigger("end"); creditAnimator.SetTrigger("end"); exitAnimator.SetTrigger("end");

        yield return new WaitForSeconds(0.5f);
        // The credits page is shown 0.2 seconds before the title page is hidden, so both are
        // briefly active together.
        creditspage.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        titlepage.SetActive(false);
        // Setting credits hands Update over to creditsScreen, so the back keys only work after
        // both waits have passed.
        credits = true;
        creditsText.SetTrigger("Begin");
    }

    public void CreditsBack()
    {
        StartCoroutine(backCredits());
        // The selection is set at once, while the coroutine is still animating the credits page
        // out.
        EventSystem.current.SetSelectedGameObject(selectedbutton);
    }

    IEnumerator backCredits()
    {
        back.Play();
        creditsTitle.SetTrigger("end"); creditsText.SetTrigger("end");

        yield return new WaitForSeconds(0.4f);
        creditsBG.SetTrigger("end");
        titlepage.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        creditspage.SetActive(false);
        credits = false;
    }

    public void playbutton()
    {
        StartCoroutine(startButton());
    }

    IEnumerator startButton()
    {
        select.Play();

        titleAnimator.SetTrigger("end"); startAnimator.SetTrigger("end"); optionsAnimator.SetTrigger("end"); creditAnimator.SetTrigger("end"); exitAnimator.SetTrigger("end");

        yield return new WaitForSeconds(0.4f);
        // Loads the scene after the active one in build order, for example build index 1 from
        // index 0.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void optionsButton()
    {
        StartCoroutine(volumeScreen());
    }

    IEnumerator volumeScreen()
    {
        select.Play();
        // In the pause menu the title animations and both waits are skipped, so the options page
        // replaces the title page in the same frame.
        if (ispausemenu == false)
        {
            titleAnimator.SetTrigger("end"); startAnimator.SetTrigger("end"); optionsAnimator.SetTrigger("end"); creditAnimator.SetTrigger("end"); exitAnimator.SetTrigger("end");
            yield return new WaitForSeconds(0.4f);
        }
        optionspage.SetActive(true);

        if (ispausemenu == false)
        {
            yield return new WaitForSeconds(0.2f);
        }
        titlepage.SetActive(false);
        options = true;
    }

    public void optionsBack()
    {
        StartCoroutine(backOptions());
    }

    IEnumerator backOptions()
    {
        back.Play();

        if (ispausemenu == false)
        {
            optionsTitle.SetTrigger("end"); optionsSlider.SetTrigger("end");
            yield return new WaitForSeconds(0.4f);
            optionsBG.SetTrigger("end");
        }
        titlepage.SetActive(true);
        if (ispausemenu == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        optionspage.SetActive(false);
        // Clearing options returns Update to titlescreen navigation.
        options = false;
    }

    public void optionsScreen()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.J) || Input.GetKeyDown(KeyCode.Keypad4))
        {
            // Each key press moves the slider by a tenth, and Slider clamps its value to its own
            // range.
            volumeslider.value -= 0.1f;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.L) || Input.GetKeyDown(KeyCode.Keypad6))
        {
            volumeslider.value += 0.1f;
        }
        else if (Input.GetKeyDown(KeyCode.Slash) || Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.H) || Input.GetKeyDown(KeyCode.Keypad2))
        {
            optionsBack();
        }
    }

    public void creditsScreen()
    {
        if (Input.GetKeyDown(KeyCode.Slash) || Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.H) || Input.GetKeyDown(KeyCode.Keypad2))
        {
            CreditsBack();
        }
    }

    /// <summary>
    /// The slider value is turned into decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1 gives -20
    /// dB and 0 the mixer's floor of -80 dB.
    /// </summary>
    public void UpdateValueOnChange(float value)
    {
        // With no mixer assigned, the slider has no audible effect.
        if (masterMixer != null)
        {
            masterMixer.SetFloat(volumeName, Mathf.Log10(Mathf.Max(value, 0.0001f)) * 20);
        }
    }

    public void OnQuit()
    {
        Application.Quit();
    }

    private void Update()
    {
       // credits is checked first, so if both flags were set the options keys would be ignored.
       // The last branch runs whenever credits and options are both false.
       if(credits == true)
        {
            creditsScreen();
        }
       else if(options == true)
        {
            optionsScreen();
        }
       else if(credits == false)
        {
            titlescreen();
        }
        

    }

    public void pausemenu()
    {
        // Resets the highlight to the start button, the first entry in both cycles.
        selectedbutton = startbutton;
    }

    public void titlescreen()
    {  
        // Selection is forced every frame while this runs, so the highlighted button follows
        // selectedbutton.
        EventSystem.current.SetSelectedGameObject(selectedbutton);
        // Down keys step from start to options, credits, quit and back to start; the pause menu
        // cycle skips credits. A selectedbutton outside the cycle stays put, though the scroll
        // sound still plays.
        if (Input.GetKeyDown(KeyCode.K) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Keypad5))
        {
            if (ispausemenu == false)
            {
                scroll.Play();

                if (selectedbutton == startbutton)
                {
                        selectedbutton = optionsbutton;
                }
                else if (selectedbutton == optionsbutton)
                {
                        selectedbutton = creditbutton;
                }
                else if (selectedbutton == creditbutton)
                {
                        selectedbutton = quitbutton;
                }
                else if (selectedbutton == quitbutton)
                {
                        selectedbutton = startbutton;
                }
            }
            else if (ispausemenu == true)
            {
                scroll.Play();

                if (selectedbutton == startbutton)
                {
                    selectedbutton = optionsbutton;
                }
                else if (selectedbutton == optionsbutton)
                {
                    selectedbutton = quitbutton;
                }
                else if (selectedbutton == quitbutton)
                {
                    selectedbutton = startbutton;
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.I) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Keypad8))
        {
            // Up keys walk the same cycles in reverse: start, quit, credits, options in the title
            // menu, and start, quit, options in the pause menu.
            if (ispausemenu == false)
            {
                scroll.Play();
                if (selectedbutton == startbutton)
                {
                        selectedbutton = quitbutton;
                }
                else if (selectedbutton == quitbutton)
                {
                        selectedbutton = creditbutton;
                }
                else if (selectedbutton == creditbutton)
                {
                        selectedbutton = optionsbutton;
                }
                else if (selectedbutton == optionsbutton)
                {
                        selectedbutton = startbutton;
                }
            }
            else if (ispausemenu == true)
            {
                scroll.Play();
                if (selectedbutton == startbutton)
                {
                    selectedbutton = quitbutton;
                }
                else if (selectedbutton == quitbutton)
                {
                    selectedbutton = optionsbutton;
                }
                else if (selectedbutton == optionsbutton)
                {
                    selectedbutton = startbutton;
                }
            }
        }
    }
}
