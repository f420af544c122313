/*
 * Moves a fired bullet through its life: Start seeds a countdown from the Bullet asset's
 * bulletTimeAlive, Update runs it down, and the contact handlers end the bullet early. Both
 * contact paths hide the mesh, disable every collider and zero the Rigidbody's velocity before a
 * delayed Destroy, so the bullet can't hit again while its trail fades.
 */
using UnityEngine;

public class BulletBehavior : MonoBehaviour
{
    [Tooltip("This is a bullet Scriptable Object. Please make sure to put a Bullet Scriptable Object in this slot. If you don't know how to make a scriptable object contact Evtetix A. on discord")]
    public Bullet bulletType;
    [Tooltip("Reference to the Special Weapon Point System that is in this script. Please drag and drop the correct scriptable into this slot.")]
    public SpecialWeaponPointsScriptable SWPS;

    [Range(0, 1)]
    [Tooltip("This is a float will choose how long it will take for a trail line to disappear and the bullet to be completely destroyed. This is different from the TRAIL RENDER TIME.")]
    public float trailDeadTime = 1f;
    [Tooltip("The current time in the timer. Just don't touch.")]
    private float currentTime;

    /// <summary>
    /// Not serialized. The value is passed to UniversalEnemy.assignDamage, but BossHitbox is given
    /// the damage only.
    /// </summary>
    [System.NonSerialized]
    public int firedByIndex;


    private Rigidbody rb;


    void Start()
    {
        rb = GetComponent<Rigidbody>();

        if(bulletType == null)
        {
            Debug.LogError("There is no bulletType assigned to " + name + ". Assign a bulletType to " + name + " to resolve this error. For additional information please contact Evtetix A on discord.");
        }
        currentTime = bulletType.bulletTimeAlive;
    }


    void Update()
    {
        if(currentTime >= 0)
        {
            currentTime -= Time.deltaTime;
        }
        else
        {
            // Once the countdown drops below zero the object is destroyed one second later, so a
            // 2-second bulletTimeAlive gives about 3 seconds in all.
            Destroy(this.gameObject, 1f);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Enemy"))
        {
            // Points are added for any Enemy-tagged collider, before the damage branches, so they
            // are granted even when no damage script is found.
            SWPS.currentPoints += bulletType.specialWeaponPointAmount;
            if (col.GetComponent<UniversalEnemy>() != null)
            {
                col.GetComponent<UniversalEnemy>().assignDamage(bulletType.bulletDamage, firedByIndex);
            }
            else if (col.GetComponent<BossHitbox>() != null)
            {
                col.GetComponent<BossHitbox>().assignDamage(bulletType.bulletDamage);
            }
            else
            {
                Debug.LogError(col.name + " has no UniversalEnemy script attached. Please attach a UniversalEnemy to " + col.name + " if you want damage to got through. Contact Evtetix A. or Ben Calridor on discord.");
            }

            GetComponent<MeshRenderer>().enabled = false;
            // Disabling every collider stops further trigger and collision events during the
            // trailDeadTime delay.
            foreach (Collider c in GetComponents<Collider>()) c.enabled = false;
            rb.velocity = Vector3.zero;
            Destroy(this.gameObject, trailDeadTime);
        }
    }

        public void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Ground"))
        {
            GetComponent<MeshRenderer>().enabled = false;
            foreach (Collider c in GetComponents<Collider>()) c.enabled = false;
            rb.velocity = Vector3.zero;

            Destroy(this.gameObject, trailDeadTime);
        }
    }
}
