/*
 * Temporarily boosts the held weapon as a special ability: when usedSpecial is set and
 * SpecialWeaponPoints reports hasEnough, Update spends the points and sets isOvercharged. While
 * overcharged, a countdown from overChargedTime runs. On its first frame above zero, OverCharge
 * multiplies fireRate and divides reloadTime on the Weapon object, and when the countdown reaches
 * zero, NormalRate writes back the values captured in Start. Colliding with an Enemy-tagged object
 * calls DeathReset, which restores the same state at once. The changes go to the shared Weapon
 * object, so anything else holding that reference sees the boosted values too.
 */
using UnityEngine;

public class Overcharge : SpecialWeapon
{
    [Tooltip("This var will make firerate faster by X amount according to input. This var is a float from 0 to 10.")]
    [Range(0, 10)]
    public float fireRateMultiplier;
    [Tooltip("The OG fire rate that the weapon starts with. Do NOT change, just reset old values to this.")]
    private float startingFireRate;
    /// <summary>
    /// The range's lower bound keeps the inspector from setting zero, which OverCharge divides by.
    /// </summary>
    [Tooltip("This var will make the reload speed faster by X amount according to input. This var is a float from 0 to 10.")]
    [Range(0.000001f, 10)]
    public float reloadMultiplier;
    [Tooltip("The OG reload speed that the weapon starts with. Do NOT change, just reset old values to this.")]
    private float startingReload;
    [Tooltip("The amount of time that a player will be able to have in 'OverCharge Mode'. This var is a float.")]
    public float overChargedTime = 10;
    [Tooltip("This var will tell if the player currently has an overcharge active. This var is a bool.")]
    public bool isOvercharged;
    [Tooltip("Timer time. DO NOT TOUCH")]
    private float currentTime;
    [Tooltip("This bool is the only thing keeping the overcharge from gaining an Infinte firerate and 0 reload time. This can't be removed.")]
    private bool hasBeenCalled;
    [Tooltip("Grabbing whatever weapon that the player has in hand.")]
    private Weapon weaponType;
    [Tooltip("A reference to this player's SWP")]
    private SpecialWeaponPoints SWP;
    [Tooltip("A reference to the LivePlayerData attached to this player.")]
    private LivePlayerData playerData;

    public AudioClip overchargeSound;
    public AudioClip normalRateSound;
    private AudioSource audioSource;

    void Start()
    {
        SWP = gameObject.GetComponent<SpecialWeaponPoints>();
        // The Weapon comes from the first WeaponBehavior on this object or its children, so Start
        // needs that component present.
        weaponType = GetComponentInChildren<WeaponBehavior>().weaponType;
        playerData = gameObject.GetComponent<LivePlayerData>();

        currentTime = overChargedTime;
        isOvercharged = false;
        hasBeenCalled = false;

        if (SWP == null)
        {
            Debug.LogError("SWP, Special Weapon Points, has not been assigned. Please assign the SWP to this player, " + this.name + " on the same level as it's special weapon to resolve this error. For help contact Evtetix A. over discord.");
        }

        if (weaponType == null)
        {
            Debug.LogError("WeaponType, the weapon scriptable object, has not been assigned to this script or player, " + this.name + ". Please trace this script back to the WeaponBehavour and check that a WeaponType was set there to resolve this error. For help contact Evtetix A. over discord.");
        }

        // The starting values are captured here, before any overcharge, and are what NormalRate
        // and DeathReset restore.
        startingFireRate = weaponType.fireRate;
        startingReload = weaponType.reloadTime;

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    void Update()
    {
        if (usedSpecial == true && SWP.hasEnough == true)
        {
            SWP.SpecialWeaponCall();
            isOvercharged = true;
        }

        if (isOvercharged == true)
        {
            currentTime -= Time.deltaTime;
            if (currentTime > 0)
            {
                // hasBeenCalled limits the boost to once per overcharge; without it the multiply
                // and divide would compound every frame.
                if (hasBeenCalled == false)
                {
                    OverCharge();
                    
                }
            }

            if (currentTime <= 0)
            {
                NormalRate();
                
            }
        }
    }

    public void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Enemy"))
        {
            DeathReset();
        }
    }

    public void OverCharge()
    {
        // For example, fireRate 600 with fireRateMultiplier 2 becomes 1200, and reloadTime 2 with
        // reloadMultiplier 4 becomes 0.5 seconds.
        weaponType.fireRate = weaponType.fireRate * fireRateMultiplier;
        weaponType.reloadTime = weaponType.reloadTime / reloadMultiplier;
        hasBeenCalled = true;

        if (overchargeSound != null)
        {
            audioSource.PlayOneShot(overchargeSound);
        }
    }

    public void NormalRate()
    {
        isOvercharged = false;
        // This reverses OverCharge by putting back the starting values.
        weaponType.fireRate = startingFireRate;
        weaponType.reloadTime = startingReload;
        // Resetting the timer and hasBeenCalled lets the next activation run a full
        // overChargedTime and apply the boost again.
        currentTime = overChargedTime;
        hasBeenCalled = false;

        if (normalRateSound != null)
        {
            audioSource.PlayOneShot(normalRateSound);
        }
    }

    public void DeathReset()
    {
        // Does the same resets as NormalRate and plays the same sound, but is reached from an
        // enemy collision rather than from the timer.
        isOvercharged = false;
        currentTime = overChargedTime;
        hasBeenCalled = false;
        weaponType.fireRate = startingFireRate;
        weaponType.reloadTime = startingReload;

        if (normalRateSound != null)
        {
            audioSource.PlayOneShot(normalRateSound);
        }
    }
}
