/*
 * Fires an instant shotgun blast as a special weapon. When the base class's usedSpecial flag is
 * set and the sibling SpecialWeaponPoints reports hasEnough, Update calls SpecialWeaponCall and
 * then ShotgunRaycast. Each pellet is a ray cast from this object along its local right axis,
 * tilted vertically by a clamped tangent of its index. Every enemy-layer collider along that ray
 * within maxDistance takes bulletDamage, credited to the player's LivePlayerData index.
 */
using UnityEngine;

public class DragonBreatheShotgunBehavour : SpecialWeapon
{
    [Tooltip("Each blue line is one bullet. This is the amount of bullets. Only blue lines shown are the blue lines that will be active.")]
    public int bulletAmount;
    [Range(0 , 1), Tooltip("The spread of each Dragon breath's bullet. Default setting is 0.1. Set Range between 0 and 1.")]
    public float bulletSpreadAmount = 0.1f;
    [Tooltip("The max amount of distance that the bullets will affect.")]
    public float maxDistance;
    [Tooltip("The amount of damage a bullet will do to an enemy.")]
    public float bulletDamage;
    [Range(0, 1), Tooltip("The max and min spread on the y-axis. Only bullets within this line will fire.")]
    public float yAxisSpread;
    [Tooltip("This is the enemy layer mask. Chose the layers that the bullets will be able to hit.")]
    public LayerMask enemyLayer;
    [Tooltip("This is the ground layer mask. If a bullet hits something on this layer the bullet stops here.")]
    public LayerMask groundLayer;
    [Tooltip("A reference to the Special Weapon Point System.")]
    private SpecialWeaponPoints SWP;

    public AudioClip dragonBreathSound;
    private AudioSource audioSource;

    [System.NonSerialized]
    public int firedByIndex;

    RaycastHit[] hits;

    void Start()
    {
        SWP = GetComponent<SpecialWeaponPoints>();

        audioSource = GetComponent<AudioSource>();
        // An AudioSource is added when none exists, so PlayDragonBreathSound has one to play
        // through either way.
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        if (SWP == null)
        {
            Debug.LogError("SWP, Special Weapon Points, has not been assigned. Please assign the SWP to this player, " + this.name + " on the same level as it's special weapon to fix this error. For help contact Evtetix A. over discord.");
        }
    }

    void Update()
    {
        if (usedSpecial == true && SWP.hasEnough == true)
        {
            SWP.SpecialWeaponCall();

            ShotgunRaycast();
        }
    }

    public void ShotgunRaycast()
    {
        for (int i = 0; i < bulletAmount; i++)
        {
            // Pellet i gets a vertical offset of tan(i / bulletSpreadAmount) clamped to plus or
            // minus yAxisSpread. With spread 0.1 and yAxisSpread 0.5, pellet 0 goes straight
            // because tan 0 is 0, while pellet 1 gives tan(10), about 0.65, which is clamped to
            // 0.5.
            Vector3 directionOfPlayer = transform.TransformDirection(Vector3.right + new Vector3
                (0, Mathf.Clamp((Mathf.Tan(i / bulletSpreadAmount)), -yAxisSpread, yAxisSpread), 0))
                * maxDistance;

            Debug.DrawRay(transform.position, directionOfPlayer, Color.blue);

            // RaycastAll with only the enemy mask returns every hit along the ray, so one pellet
            // damages each enemy in line, not just the nearest.
            hits = Physics.RaycastAll(transform.position, directionOfPlayer, maxDistance, enemyLayer);
            for (int j = 0; j < hits.Length; j++)
            {
                RaycastHit hit = hits[j];

                UniversalEnemy universalEnemy = hit.transform.gameObject.GetComponent<UniversalEnemy>();
                firedByIndex = this.GetComponent<LivePlayerData>().index; 

                if (universalEnemy != null)
                {
                    universalEnemy.assignDamage(bulletDamage, firedByIndex);
                }
            }
        }

        // The sound plays once per blast, after all pellets, whether or not anything was hit.
        PlayDragonBreathSound(); 
    }


    private void PlayDragonBreathSound()
    {
        if (dragonBreathSound != null)
        {
            audioSource.PlayOneShot(dragonBreathSound);
        }
    }
}
