/*
 * Serializable data describing an enemy weapon, shown inline in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class EnemyWeapon
{
    public GameObject weaponPrefab;
    public float fireRate;
    public float range;
    public bool isSpecial;
}
