using System.Text.RegularExpressions;
using UnityEngine;

public class GrenadeBehavour : MonoBehaviour
{
     [Tooltip("Please put in a Grenade ScriptableObject.")]
    public Grenade grenade;

    [Tooltip("The trigger sphere collider for the grenade gameObject.")]
    public SphereCollider SphereCollider;

    [Tooltip("The amount of time it will take for a grenade to despawn from the game. This time should allow for animations and sounds to play without breaking the game. This time is in seconds and defaults to 1 second.")]
    public float grenadeDeadTime = 0.01f;

    [Tooltip("What is suppose to be the ground layer.")]
    public LayerMask groundLayer;

    [System.NonSerialized]
    public int firedByIndex;
    
    [Tooltip("The current amount of time that the grenade has left of life.")]
    private float currentTime;
    private MeshRenderer mr;
    private Rigidbody rb;
    
    [Tooltip("This is a reference to the particle system for the grenade object.")]
    private ParticleSystem grenadeParticle;

    /// <summary>
    /// A missing Grenade asset is logged before its fields are read.
    /// </summary>
    void Start()
    {
        if(grenade == null){
            Debug.LogError("There is no grenade set for the script's use. Set a grenade scriptable object. For help contact Jordan K. over discord.");
        }
        //Sets the grenadeTimer for the life of the grenade. 
        currentTime = grenade.grenadeTimer;
        //Grabs the particle system that is in the grenade scriptable object.
        grenadeParticle = grenade.grenadeParticle;
        //Getting the Mesh Renderer on the same layer.
        mr = GetComponent<MeshRenderer>();
        //Getting the RigidBody on the same layer.
        rb = GetComponent<Rigidbody>();
        

        if(grenadeParticle == null){
            Debug.LogError("There is no particle system attached to " + gameObject.name + " please attach the BIGBOOM\' to " + gameObject.name 
            + " to get rid of this error. For help contact Jordan K. over discord.");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counts the fuse down by frame time; once it reaches zero or below, the next frame calls
        // GrenadeBoom, which hides the mesh, so the grenade blows up once.
        if(currentTime > 0){
            currentTime -= Time.deltaTime;
        }
        else if (currentTime <= 0 && mr.enabled){
            GrenadeBoom();
        }
    }
    //When the grenade collides with the specified ground it will either blow up instantly or it will instantly blow up.
    public void OnCollisionEnter(Collision col){
        // Only the "Ground" tag zeroes the fuse, so the explosion follows on the next Update;
        // other surfaces only bounce.
        if(col.gameObject.CompareTag("Ground")){
            currentTime = 0f;
        }
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the effect call below can still read this
    /// transform's position.
    /// </summary>
    public void GrenadeBoom(){
        //Turning ON the trigger collider for the grenade.
        SphereCollider.enabled = true;
        //Making the grenade invisiible.
        mr.enabled = false;
        //Making the velocity of the grenade 0. Stopping the grenade for blowing up.
        rb.velocity = Vector3.zero;
        //Destroying the grenade object
        Destroy(gameObject, grenadeDeadTime);
        //Calling the Grenade's VFX.
        GrenadeVFX();
    }
    private void OnTriggerEnter(Collider other) {
        // The tag match ignores case and accepts any tag containing "enemy", such as "Enemy" or
        // "BigEnemy".
        if(Regex.IsMatch(other.tag,"enemy",RegexOptions.IgnoreCase)){
            float dist = Vector3.Distance(transform.position, other.transform.position);
            // Damage falls off with distance: 100 damage at 4 units gives 25, while an enemy at
            // 0.5 units takes 200. Integer damage over a float distance gives a float.
            other.GetComponent<UniversalEnemy>().assignDamage(grenade.grenadeDamage/dist, firedByIndex);
        }
    }
    public void GrenadeVFX(){
        // Spawns a fresh copy of the asset's particle system at the blast point, since the grenade
        // object itself is being destroyed.
        ParticleSystem explosion = Instantiate(grenadeParticle, transform.position, transform.rotation);
        explosion.Emit(100);
        // The copy is removed after 0.75 seconds, so longer particle lifetimes get cut off.
        Destroy(explosion.gameObject, 0.75f);
    }
}
