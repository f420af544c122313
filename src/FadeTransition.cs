using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Full-screen black image that fades out of view on load and fades back in before returning to the
/// title screen.
/// </summary>
public class FadeTransition : MonoBehaviour
{
    public float fadeDuration = 1f;
    private Image fadeImage;

    void Awake()
    {
        // Get the Image component attached to this GameObject
        fadeImage = GetComponent<Image>();

        // Start fading in
        StartCoroutine(FadeIn());

    }

    // Coroutine to gradually fade in the black image
    public IEnumerator FadeIn()
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;

        // Alpha falls from 1 toward 0 over fadeDuration seconds; with 1 s at 0.25 s elapsed it is
        // 0.75.
        while (elapsedTime < fadeDuration)
        {
            // Calculate the alpha value based on the elapsed time
            // In FadeOut, alpha increases over time as the image fades in, while in FadeIn, alpha decreases over time as the image fades out.
            color.a = 1 - (elapsedTime / fadeDuration);

            // Set the new color to the image
            fadeImage.color = color;

            // Increment the elapsed time
            elapsedTime += Time.deltaTime;

            // Wait for the next frame
            yield return null;
        }

        // Ensure that the image is fully faded in
        color.a = 0f;
        fadeImage.color = color;

        // Disabling the image once transparent stops it from catching UI clicks.
        fadeImage.enabled = false;
    }

    // Coroutine to gradually fade out the black image
    public IEnumerator FadeOut()
    {
        // Re-enabled first because FadeIn leaves it disabled.
        fadeImage.enabled = true;

        float elapsedTime = 0f;
        Color color = fadeImage.color;

        while (elapsedTime < fadeDuration)
        {
            // Calculate the alpha value based on the elapsed time
            color.a = (elapsedTime / fadeDuration);

            // Set the new color to the image
            fadeImage.color = color;

            // Increment the elapsed time
            elapsedTime += Time.deltaTime;

            // Wait for the next frame
            yield return null;
        }

        // Ensure that the image is fully faded out
        color.a = 1f;
        fadeImage.color = color;

        // The title screen loads only after the image is fully opaque, so this must run as a
        // coroutine.
        SceneManager.LoadScene("TitleScreen");
        
    }
}
