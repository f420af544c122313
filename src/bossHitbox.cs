/*
 * Passes damage received by a boss part on to its BossCore.
 */
using UnityEngine;

public class BossHitbox : MonoBehaviour
{
    public BossCore core;

    public void assignDamage(int value){
        core.AssignDamage(value);
    }
}
