/*
 * Drives a configurable enemy each frame. It is destroyed once it falls far enough behind the
 * player manager on x, and once within activation range it activates, moves and attacks. Attack
 * starts either a timed bullet burst or a delayed area explosion when the closest player is within
 * attackRange. The shared attacking flag blocks a new attack until the current async one ends, and
 * canMove keeps the enemy still after a burst until players leave attack range. Physics callbacks
 * handle contact kills and wall turns, while assignDamage scales incoming damage by player count
 * and awards score on death.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using UnityEngine;

public class UniversalEnemy : MonoBehaviour
{

    [Tooltip("True if enemy should damage player on contact")]
    [SerializeField] bool killOnTouch;

    
    [Tooltip("Type of movement the enemy has")]
    [SerializeField] MoveType moveType;
    [Tooltip("Should the enemy change direction when they hit a wall?")]
    [SerializeField] bool turns;
    
    [Tooltip("Speed enemy should move at")]
    [SerializeField] float speed = 1;

    [Tooltip("Type of attack the enemy has")]
    [SerializeField] AttackType attackType;
    [Tooltip("Range that the enemy should start moving towards the player")]
    [SerializeField] float ActivationRange = 6;
    [Tooltip("Range that the enemy preforms it's attack, if it can shoot it will shoot and if it can explode it will explode within this range")]
    [SerializeField] float attackRange = 4;
    [Tooltip("Time in seconds between attacks")]
    [SerializeField] float attackCooldown = 1;
    /// <summary>
    /// Number of shots per attack; Shoot fires this many bullets with burstCooldown between them.
    /// </summary>
    [SerializeField] int burstSize = 1;
    /// <summary>
    /// Start converts this to milliseconds, so it must be read as milliseconds everywhere after
    /// that.
    /// </summary>
    [SerializeField] float burstCooldown = 0.1f; //in seconds

    /// <summary>
    /// This radius is used both for the explosion hit test and for the editor gizmos.
    /// </summary>
    [SerializeField] float ExplosionSize = 1;
    [SerializeField] bool DebugDrawExplosionRadius = true;

    [Tooltip("Enemy Bullet prefab")]
    [SerializeField] GameObject bulletPrefab;
    [Tooltip("The height the bullet this enemy shoots should spawn at")]
    [SerializeField] float bulletOffset = 0.2f;
    [Tooltip("Enemy Explosion prefab")]
    [SerializeField] GameObject explosionPrefab;
    [Tooltip("Sound called when this enemy fires a bullet")]
    [SerializeField] string shootSound;
    [Tooltip("The score a player should receive for killing this enemy")]
    [SerializeField] int value = 10;


    [Tooltip("Enemy Health")]
    [SerializeField] float health = 1;
    [Tooltip("Multiplier to increase enemy health by for each extra player")]
    [SerializeField] float healthMultiplier = 1;
    [Tooltip("Sound called when this enemy takes damage")]
    [SerializeField] string hurtSound = "SFX_Enemy_Hurt_OneShot";
    [Tooltip("Sound called when this enemy dies")]
    [SerializeField]string dieSound = "SFX_Enemy_Die_OneShot";
    
    /// <summary>
    /// Update destroys the enemy once its x is this far or further behind the player manager. For
    /// example, enemy x 2 and manager x 10 gives -8.
    /// </summary>
    float killRange = -8;

    private Rigidbody rb;
    private Animator animator;

    private PlayerManager playerManager;
    private float distanceToPlayers; 

    /// <summary>
    /// Set on the first Activate call so its one-time setup runs only once.
    /// </summary>
    bool active = false;
    /// <summary>
    /// Cleared while a burst is fired, and set again by Attack only once no player is within
    /// attackRange.
    /// </summary>
    bool canMove = true;

    /// <summary>
    /// Shared by Shoot and Explode. It stays true from the start of an attack until its async wait
    /// ends, so the per-frame Attack calls from Update don't start overlapping attacks.
    /// </summary>
    bool attacking = false;



    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        animator = GetComponentInChildren<Animator>();
        playerManager = FindFirstObjectByType<PlayerManager>();
        // Task.Delay takes milliseconds, so the seconds value is scaled once here; for example,
        // 0.1 becomes 100.
        burstCooldown *= 1000;
        //this will deactivate the black box for non-final models but keep it for testing
        transform.GetChild(0).gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Positive when the enemy is ahead of the player manager on x. Only x counts, so height
        // and depth are ignored.
        distanceToPlayers = transform.position.x - playerManager.transform.position.x;
        if(distanceToPlayers <= killRange){
            Destroy(gameObject);
            return;
        }
        // This runs every frame while in range. Activate returns early after its first call, and
        // both attacks guard themselves with attacking.
        if(distanceToPlayers <= ActivationRange)
        {
            Activate(); //play any animations or start movement
            Move();
            Attack();
        }
    }

    //activates animations and behaviors when playerManager.transform within the activation range

    //currently only used to turn on the "eyes" of the codeblob robot
    void Activate(){
        if(active == true){
            return;
        }
        active = true;
        // Re-enables the child hidden in Start.
        transform.GetChild(0).gameObject.SetActive(true);

        animator.SetTrigger("Walk");

        // Explode later stops this named looping tween by name before starting its faster flash.
        if(attackType == AttackType.EXPLODE){
            iTween.ColorTo(gameObject.GetComponentInChildren<SkinnedMeshRenderer>().gameObject, iTween.Hash("name", "binky", "color", Color.red, "time", 0.3f, "looptype", "pingPong"));
        }
    }

    void Move(){
        if(!canMove){
            return;
        }

        // Explode switches moveType to STATIONARY, which stops all movement here for the rest of
        // the enemy's life.
        switch (moveType)
        {
             case MoveType.STATIONARY:
                //do nothing
                break;
            case MoveType.DIRECTIONAL:
                DirectionalMove();
                break;
            case MoveType.HOVER:
                break;
            case MoveType.BOUNCE:
                break;
            default:
                break;
        }
    }

    // as the name implies the enemy can move left and right, basically a simulated turret
    void DirectionalMove(){
        // Moves along the enemy's own forward axis at speed units per second. OnCollisionEnter
        // reverses that axis by rotating 180 degrees.
        rb.MovePosition(rb.position + transform.forward * speed * Time.deltaTime);
    }

    //if the player is within the player's attack range then attack
    void Attack(){
        if(attackType == AttackType.NONE){
            return;
        }
        // Measured to the closest player, not to the player manager used for activation.
        if(playerManager.getDistToClosestPlayer(transform) <= attackRange){
            switch(attackType){
                 case AttackType.EXPLODE:
                  Explode();
                  break;
                case AttackType.SHOOT:
                    Shoot();
                    break;
                default:
                    break;
            }
        }
        else{
            // This is the only place that restores movement after a Shoot burst has stopped it.
            canMove = true;
        }
    }

    //shoot a projectile
    async void Shoot(){
        // Another Shoot or Explode is already waiting out its delays.
        if(attacking){
            return;
        }
        
        attacking = true;
        canMove = false;
        // Each bullet spawns bulletOffset above the enemy with the enemy's rotation, so it travels
        // the way the enemy faces.
        for(int i = 0; i < burstSize; i++){
            if(bulletPrefab != null){
                GameObject newBullet = Instantiate(bulletPrefab, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + bulletOffset, gameObject.transform.position.z), gameObject.transform.rotation);
                newBullet.GetComponent<SimpleEnemyBullet>().playerManager = playerManager;
                // The enemy's speed is added to the bullet's own; with the defaults that is 0.5 +
                // 1 = 1.5.
                newBullet.GetComponent<SimpleEnemyBullet>().speed += speed;
                if(shootSound != null){
                    AudioManager.Instance.PlaySFXOneShot3D(transform, shootSound, 1);
                }
            }
            // Pause between shots in the burst, already in milliseconds.
            await Task.Delay((int)burstCooldown);
            // Unity's overloaded null check is true once the enemy has been destroyed during the
            // wait. The loop then stops instead of touching a dead object.
            if(this == null){
                return;
            }
        }
        // The gap also follows the last shot, so a burst of 3 with the defaults blocks new attacks
        // for about 3 × 0.1 + 1 = 1.3 seconds.
        await Task.Delay((int)(attackCooldown * 1000));
        attacking = false;
    } 
    
    /// <summary>
    /// Once triggered, the explosion always goes off after attackCooldown, even if players leave
    /// range, unless the enemy is killed first.
    /// </summary>
    async void Explode(){
        if(attacking){
            return;
        }
        attacking = true;
        
        // With STATIONARY, Move does nothing from now on, so the enemy stays put while its fuse
        // runs.
        moveType = MoveType.STATIONARY;
        // Stops the slow flash started in Activate and resets the colour, so the faster 0.1 s
        // flash starts from white.
        iTween.StopByName(gameObject.GetComponentInChildren<SkinnedMeshRenderer>().gameObject, "binky");
        gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.white;
        iTween.ColorTo(gameObject.GetComponentInChildren<SkinnedMeshRenderer>().gameObject, iTween.Hash("color", Color.red, "time", 0.1f, "looptype", "pingPong"));
        // attackCooldown serves as the fuse length here.
        await Task.Delay((int)(attackCooldown * 1000));
        if(this == null){
            return;
        }
        
        Debug.Log("Boom");
        AudioManager.Instance.PlaySFX2D("SFX_Enemy_Detonator_Explosion_OneShot");
        if(explosionPrefab != null){
            Instantiate(explosionPrefab, transform.position, transform.rotation).GetComponent<ParticleSystem>().Play();
        }
        // Every collider within ExplosionSize of the centre is checked. Only Player-tagged
        // colliders that carry LivePlayerData on the same object are respawned.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, ExplosionSize);
        foreach(Collider col in hitColliders){
            if(col.tag == "Player" && col.gameObject.GetComponent<LivePlayerData>() != null){
                playerManager.RespawnPlayer(col.gameObject.GetComponent<LivePlayerData>().index);
            }
        }
        // The enemy removes itself after exploding without going through assignDamage, so no score
        // is awarded.
        Destroy(gameObject);
    }

    void OnDrawGizmosSelected(){
        // Shows the blast radius as a wire sphere, only while the enemy is selected and no attack
        // is running.
        if(DebugDrawExplosionRadius && !attacking){
            Gizmos.color = Color.yellow;

            Gizmos.DrawWireSphere(transform.position, ExplosionSize);
        }
    }

     void OnDrawGizmos(){
        // A solid sphere marks an armed explosion, drawn even when the enemy isn't selected.
        if(attacking && attackType == AttackType.EXPLODE){
           Gizmos.color = Color.yellow;

            Gizmos.DrawSphere(transform.position, ExplosionSize); 
        }
    }

    void OnTriggerStay(Collider other){
        // Matches any tag containing bullet in any letter case; colliders like that which are
        // triggers are ignored.
        if(Regex.IsMatch(other.tag, "bullet", RegexOptions.IgnoreCase)){
            if(other.isTrigger){
                return;
            }
        }
        if(!killOnTouch){
            return;
        }
        if(other.tag != "Player"){
            return;
        }

        // OnTriggerStay fires on each physics step while the overlap lasts, so the respawn is
        // requested repeatedly for as long as contact continues.
        playerManager.RespawnPlayer(other.gameObject.GetComponentInParent<LivePlayerData>().index);
    }

    void OnCollisionEnter(Collision collision)
    {
        if(!turns){
            return;
        }
        Collider other = collision.collider;
        if(other == null){
            return;
        }
        // Unlike OnTriggerStay, this match is case-sensitive, so only tags containing lowercase
        // bullet are skipped.
        if(other.tag == "Player" || Regex.IsMatch(other.tag, "bullet")){ 
            return;
        }

        ContactPoint[] contacts = new ContactPoint[collision.contactCount];
        collision.GetContacts(contacts);
        bool hasTurned = false;
        foreach(ContactPoint contact in contacts){
            // A contact normal with at least half its length along x means a side hit such as a
            // wall; floor contacts point mostly along y and are ignored. hasTurned stops several
            // side contacts from turning the enemy twice and undoing the turn.
            if(!hasTurned && Math.Abs(contact.normal.x) >= 0.5f){
                transform.Rotate(0, 180, 0);
                hasTurned = true;
            }
        }


    }

    // enemy takes damage  and the index of the player who dealt damage
    public void assignDamage(float damage, int index){
        // Enemies beyond the activation distance ignore damage, matching the range in which Update
        // wakes them.
        if(transform.position.x - playerManager.transform.position.x > ActivationRange){
            return;
        }
        // A killed enemy stays until the end of the frame; further hits in that frame count for nothing.
        if(health <= 0){
            return;
        }
        // Example: damage 2 with 2 players and multiplier 1 becomes 2 / 2 × 0.5 = 0.5, so an enemy
        // with 1 health survives the hit.
        damage /= playerManager.numPlayers * healthMultiplier;
        damage *= 0.5f;

        health -= damage;
        if(health <= 0){


            //add to player score
            if(index != -1){
                // Passing true lets the search find LivePlayerData even on an inactive child.
                playerManager.GetPlayerByIndex(index).GetComponentInChildren<LivePlayerData>(true).AddScore(value); // Adds to score value stored in respective LivePlayerData

            }


            if(dieSound != null){
                AudioManager.Instance.PlaySFXOneShot3D(transform, dieSound, 1);
            }
            
            // Returning here stops the hurt sound from also playing on the killing hit.
            Destroy(gameObject);
            return;
        }
        if(hurtSound != null){
            AudioManager.Instance.PlaySFXOneShot3D(transform, hurtSound, 1);
        }
    }

    /// <summary>
    /// Enum values are serialized by number, so the explicit values keep Inspector choices stable
    /// if members are reordered.
    /// </summary>
    [Serializable]
    public enum AttackType
    {
        NONE = 0,
        EXPLODE = 1,
        SHOOT = 2,
    }

    [Serializable]
    public enum MoveType
    {
        STATIONARY = 0,
        DIRECTIONAL = 1,
        HOVER = 2,
        BOUNCE = 3,
    }
}
