using TMPro;
using UnityEngine;

/// <summary>
/// Start needs a SpecialWeaponPoints on the same object, because losing a life resets the special
/// bar through it.
/// </summary>
public class LivePlayerData : MonoBehaviour
{
    public TextMeshProUGUI LivesDisplay;   // Assign the UI element showing the number of lives
    public int lives = 3;        // Current number of lives
    public int score = 0;        // Current score

    public int index { get; private set; } = 0;

    public void setIndex(int index)
    {
        this.index = index;
    }

    public bool invincible = false;

    public string publicName;

    SpecialWeaponPoints SWP;

    public void SetPublicName(string publicName)
    {
        this.publicName = publicName;
    }

    void Start()
    {
        SWP = GetComponent<SpecialWeaponPoints>();
    }


    // Called when the player loses a life (e.g., collides with an enemy)
    public void SubtractLife()
    {
        // While invincible, neither a life nor the special points are lost.
        if(invincible)
            return;
        lives--;
        SWP.SpecialWeaponPointReset();
        // Update the UI
        if (LivesDisplay != null)
        {
            LivesDisplay.text = lives.ToString();
        }

        // Check if player has no lives left
        if (lives <= 0)
        {
            // Lives are clamped at 0, so repeated hits never go negative.
            lives = 0;
            Debug.Log("No more lives: " + lives, this);
        }
    }

    // Called when the player gains score (e.g., destroys an enemy)
    public void AddScore(int scoreToAdd)
    {
        score += scoreToAdd;
    }
}
