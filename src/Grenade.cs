/*
 * Holds the tuning values for one grenade type as an asset made from the Unity asset menu. The
 * thrower reads its prefab, throw force and throw angle, and the spawned grenade reads its timer,
 * particle system and damage.
 */
using UnityEngine;

//This is the scriptable object for the Grenade.
[CreateAssetMenu (menuName = "Weapon System/Grenade Requirements/Grenade Object")]
public class Grenade : ScriptableObject{
   [Tooltip("The Grenade prefab.")]
    public GameObject grenadePrefab;

    [Tooltip("The particle system that should play when the grenade explodes.")]
    public ParticleSystem grenadeParticle;

    [Tooltip("When the grenade hits the ground how long will it take for it to explode. Grenade time only shortens when it hits the ground. If set to 0 grenade instantly blows up if it hits the ground. ONLY AFFECTS THE GROUND TAG")]
    public float grenadeFloorTimer;

    /// <summary>
    /// GrenadeBehavour copies this into its countdown at Start and subtracts frame time each
    /// Update. Touching a collider tagged Ground sets the countdown straight to zero.
    /// </summary>
    [Tooltip("How long a grenade will have after leaving the players hands.")]
    public float grenadeTimer;

    /// <summary>
    /// Damage is divided by the distance to each enemy, so 100 damage against an enemy 4 units away
    /// gives 25.
    /// </summary>
    [Tooltip("How much damage will a grenade do to an enemy when it explodes")]
    public int grenadeDamage;

    [Tooltip("How hard a player throws a grenade. -Think, Child throwing a paper plane or You throwing a rock at your enemies.-")]
    public float throwForce;

    /// <summary>
    /// The thrower rotates the grenade by the negative of this value on x, so a positive angle
    /// tilts the throw upward.
    /// </summary>
    [Tooltip("What is the angle the player is throwing a grenade. Range from -90 to 90 on the x-axis.")]
    [Range(-90, 90)]
    public float throwAngle;
}
