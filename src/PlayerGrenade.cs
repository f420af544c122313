using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throws one grenade whenever the special is used and the parent's SpecialWeaponPoints reports
/// enough points.
/// </summary>
public class PlayerGrenade : SpecialWeapon
{
    [Tooltip("Please assign a Grenade ScriptableObject.")]
    public Grenade grenade;

    [Tooltip("The location on which the grenade will spawn.")]
    public GameObject grenadeSpawnPoint;

    [Tooltip("Bool check ")]
    public bool usedGrenade;
    [Tooltip("A reference to the Special Weapon Point System.")]
    private SpecialWeaponPoints SWP;
    
    public float grenadeExplosionDelay = 3f;

    public AudioClip throwSound;
    public AudioClip explosionSound;
    private AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        // Searches this object and its parents, so the points component can sit on the player
        // root.
        SWP = GetComponentInParent<SpecialWeaponPoints>();
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        if(grenade == null){
            Debug.LogError("There is no grenade set for the player\'s use, " + gameObject.transform.parent.name + 
            ". Please set a grenade. For help contact Jordan K. over discord.");
        }
        if(grenadeSpawnPoint == null){
            Debug.LogError("There is currently no spawnPoint for the grenade for, " + gameObject.transform.parent.name + 
            ". Please assign a spawnPoint for the grenade. For help contact Jordan K. over discord.");
        }
        if(SWP == null){
            Debug.LogError("SWP, Special Weapon Points, has not been assigned to " + gameObject.transform.parent.name + 
            ". Please assign the SWP to " + gameObject.transform.parent.name + 
            " on the capsule to fix this error. For help contact Jordan K. over discord.");
        }
    }

    // Update is called once per frame
    void Update()
    {
        //Running a bool check through specialWeapon script.
        if(usedSpecial && SWP.hasEnough){
            // Points are spent before the throw, so a throw that fails partway has still cost the
            // points.
            SWP.SpecialWeaponCall();
            ThrowGrenade();
        }
    }
    /// <summary>
    /// Spawns under the hand so the grenade inherits its pose, then detaches it so it flies free of
    /// the player.
    /// </summary>
    public void ThrowGrenade(){
        //Creating the grenade at the proper time for the grenade spawn point IE. the Hand of the player.
        GameObject thrownGrenade = Instantiate(grenade.grenadePrefab, grenadeSpawnPoint.transform);
        //Making the parent Null as if it was opened.
        thrownGrenade.transform.parent = null;
        //Rotating the grenade in the direction that it is being thrown.
        thrownGrenade.transform.Rotate(-grenade.throwAngle, 0, 0);
        //Adding the force to the grenade. Plus the direction where the grenade is being thrown.
        thrownGrenade.GetComponent<Rigidbody>().AddForce(thrownGrenade.transform.forward * grenade.throwForce);
        if(thrownGrenade.GetComponent<GrenadeBehavour>() != null){
           // Copies the thrower's index onto the grenade so its damage can be credited to this
           // player.
           thrownGrenade.GetComponent<GrenadeBehavour>().firedByIndex = GetComponent<LivePlayerData>().index; 
        }else{
            Debug.LogError("No grenade behavior found", this);
        }

        // Play the throw sound
        if (throwSound != null)
        {
            audioSource.PlayOneShot(throwSound);
        }

        // Start a coroutine to play the explosion sound after the delay
        StartCoroutine(PlayExplosionSoundAfterDelay(grenadeExplosionDelay));
    }

    private IEnumerator PlayExplosionSoundAfterDelay(float delay)
    {
        // Wait for the specified delay
        yield return new WaitForSeconds(delay);

        // Play the explosion sound
        if (explosionSound != null)
        {
            audioSource.PlayOneShot(explosionSound);
        }
    }
}
