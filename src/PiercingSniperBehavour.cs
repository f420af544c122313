/*
 * Fires a special-weapon shot that passes through every enemy along a straight line. Each frame,
 * when the inherited usedSpecial flag is set and the SpecialWeaponPoints component reports enough
 * points, Update spends the points and plays the particle effect. It then casts a ray that
 * collects all hits on the enemy layer, damages each UniversalEnemy found with the shooter's
 * LivePlayerData index, and plays the shot sound. Start must first fetch the points, particle and
 * audio components from the same object.
 */
using UnityEngine;

public class PiercingSniperBehavour : SpecialWeapon
{   
    [Tooltip("Where should the raycast start for the sniper.")]
    public Transform origin;

    [Tooltip("How far can the sniper shoot in terms of meters?")]
    public int maxDistance = 100;

    [Tooltip("How much damage is done to an enemy unit by the sniper.")]
    public int shotDamage = 50;

    [Tooltip("What layer are enemies on so that the raycast know what to look for.")]
    public LayerMask enemyLayer;

    /// <summary>
    /// Reassigned from LivePlayerData on every hit before damage is dealt, so any value set from
    /// outside is overwritten.
    /// </summary>
    [System.NonSerialized]
    public int firedByIndex;

     [Tooltip("Sound that should be heard for when the Piercing Sniper is shot.")]
    public AudioClip shotSound;

    [Tooltip("A reference to the Special Weapon Point System.")]
    private SpecialWeaponPoints SWP;

    [Tooltip("A reference to the particle system on the same layer as this script.")]
    private ParticleSystem piercingShot;

    [Tooltip("The audioSource being used for the Piercing Sniper.")]
    private AudioSource audioSource;

    /// <summary>
    /// Replaced by each RaycastAll call, which returns hits in no particular order rather than
    /// sorted by distance.
    /// </summary>
    private RaycastHit[] hits;

    // Start is called before the first frame update
    void Start()
    {
        SWP = GetComponent<SpecialWeaponPoints>();
        piercingShot = GetComponent<ParticleSystem>();
         // Check if there's an AudioSource attached. If not, add one.
        audioSource = GetComponent<AudioSource>();
        // Adding a source when none exists means PlayShotSound only has to check the clip.
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        //Error Messages
        if(SWP == null){
            Debug.LogError("SWP, Special Weapon Points, has not been assigned to " + gameObject.name + 
            ". Please assign the SWP to " + gameObject.name + 
            " on the same level as it\'s special weapon to fix this error. For help contact Jordan K. over discord.");
        }
        if(piercingShot == null){
            Debug.LogError("This player, " + gameObject.name + 
            ", does not have their particle system assigned for their PIERCING SHOT. To assign that particle system put the particle system on the capsule of " 
            + gameObject.name + ". For help contact Jordan K. over discord.");
        }
        if(audioSource == null)
        {
            Debug.LogError("This player, " + gameObject.name + 
            ", does not have an AudioSource. An AudioSource should have been added but Unity has run into an error. Please assign an AudioSource to, " 
            + gameObject.name + ". For help contact Morgan over discord.");
        }
    }

    // Update is called once per frame
    void Update()
    {
       //Bool Check
       if(usedSpecial && SWP.hasEnough){
            SWP.SpecialWeaponCall();
            PlayShot();
            PiercingShot();
            Debug.Log("Used Piercing");
       }
    }

    public void PiercingShot(){

        Vector3 fwd = transform.TransformDirection(Vector3.right) * maxDistance; // Get's the vector3 of the raycast
        Debug.DrawRay(transform.position, fwd, Color.red); //Draws the ineffective ray cast in the editor

        // Casts along the object's local right axis from origin and does not stop at the first
        // hit. With maxDistance 100, every enemy-layer collider within 100 metres is collected.
        hits = Physics.RaycastAll(origin.position, transform.right, maxDistance, enemyLayer);

        for(int i = 0; i < hits.Length; i++){  // Loop through each hit
            RaycastHit hit = hits[i];  // Cache the current hit
            UniversalEnemy uEnemyScript = hit.transform.gameObject.GetComponent<UniversalEnemy>(); //Gets the enemy script on the hit object.
            firedByIndex = GetComponent<LivePlayerData>().index;

            // Hits on the enemy layer that lack UniversalEnemy deal no damage and are passed over.
            if (uEnemyScript != null){
                uEnemyScript.assignDamage(shotDamage, firedByIndex);
            }
            
        }
        PlayShotSound();
    }
    public void PlayShot() {
        piercingShot.Play();
    }
    public void PlayShotSound() {
        if (shotSound != null) {
            audioSource.PlayOneShot(shotSound);
            }
    }
}
