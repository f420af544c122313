/*
 * Holds the tuning for one kind of bullet as a ScriptableObject asset created from the Weapon
 * System menu. BulletBehavior reads its lifetime, damage and special-point values, and Weapon
 * refers to one through its bulletType field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Weapon System/Bullet Object")]
public class Bullet : ScriptableObject
{
    [Tooltip("The amount of points a player will recieve towards their special weapons bar on hit with an enemy. This in an int.")]
    public int specialWeaponPointAmount;
    [Tooltip("The Prefab of a bullet for this object.")]
    public GameObject bulletPrefab;
    [Tooltip("The total amount of time a bullet will be alive. This is a float measured in seconds.")]
    public float bulletTimeAlive;
    [Tooltip("The speed at which a bullet will spawn at. This is a float measured in meters per second.")]
    public float bulletSpeed;
    [Tooltip("The damage a bullet would do to an enemy unit.")]
    public int bulletDamage;
}
