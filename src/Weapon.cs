/*
 * Stores the tuning for one weapon as a ScriptableObject asset. Overcharge reads fireRate and
 * reloadTime through WeaponBehavior.weaponType and rewrites them while its boost is active.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Weapon System/Weapon Object")]
public class Weapon : ScriptableObject
{
    [Tooltip("The name of the weapon this script is attached to. This will NOT do anything, this is purely for easy to see what name a weapon may be.")]
    public string weaponName;
    /// <summary>
    /// Overcharge multiplies this value during a boost and afterwards restores the value it
    /// captured at Start, so edits made while a boost is running are overwritten.
    /// </summary>
    [Tooltip("How fast a weapon can fire. This variable is a floats and is measured in bullets per min.")]
    public float fireRate;
    [Tooltip("The amount of ammo in a clip for a gun. How many shots before a reload.")]
    public int ammoAmount;
    [Tooltip("How long it takes for the weapon to reload. This variable is a float and is measured in seconds.")]
    public float reloadTime;
    [Range(0, 90)]
    [Tooltip("The amount of spread bullets fired from this weapon may deviate. From programming: 50 is already hard to hit targets but go ham.")]
    public float weaponSpread;
    [Tooltip("This is a Bullet Scriptable Object. Make sure to put in a bullet type in this slot.")]
    public Bullet bulletType;

    [Tooltip("The sound a weapon plays when fired.")]
    public string shotSound;
    [Tooltip("The sound a weapon plays when its ammo runs out and needs to reload.")]
    public string reloadSound;
   
}
