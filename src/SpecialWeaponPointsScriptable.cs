using UnityEngine;

/// <summary>
/// The points scriptable stores the points to allow for easy acess from one script to the other.
/// </summary>
[CreateAssetMenu(menuName = "Weapon System/Special Weapon Point System")]
public class SpecialWeaponPointsScriptable : ScriptableObject
{
    /// <summary>
    /// A ScriptableObject asset keeps its field values across scene loads and, in the editor,
    /// across play sessions. SpecialWeaponPoints zeroes it in Start.
    /// </summary>
    [Tooltip("The current points a player has for the special weapons. This value is stored as an int and needs to be reset on Start().")]
    public int currentPoints;
}
