/*
 * Base class whose usedSpecial flag subclasses check each frame before firing.
 */
using UnityEngine;

public class SpecialWeapon : MonoBehaviour
{
    public bool usedSpecial;

    public SpecialWeapon()
    {
        usedSpecial = false; 
    }
}
