/*
 * Shows the chosen class's name and description in two UI texts at start; the remaining public
 * fields are not read here.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public PlayerData playerData;
    public UnityEngine.UI.Text ClassText;
    public UnityEngine.UI.Text classDescriptionText;
    public int playerScore;
    public float scoreMutliplier;
    public bool Cooldown;
    public LivePlayerData playerLives;
    public PlayerData continuesUsed;
    public int combatCombo;
    public int Countdown = 3;
    public float timeVisible = .3f;
    public float timeInvisible = .3f;
    public float blinkFor = 5f;
    public bool startState = true;
    public bool endState = true;
    public GameObject playerModel;
    public Weapon weaponModel;
    public GameObject[] Animations;
    public Sprite selectionIcon;
    public Sprite avatarIcon;

    void Start()
    {
        // Both lines read playerData.Class, so playerData and the two text references must be
        // assigned before Start.
        Debug.Log(playerData.Class);
        ClassText.text = playerData.Class.ToString();

        classDescriptionText.text = playerData.classDescription.ToString();

    }
}
