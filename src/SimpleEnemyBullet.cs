/*
 * Moves a bullet forward each frame. On touching a player it respawns that player and destroys
 * itself; otherwise it removes itself after lifeSpan seconds.
 */
using System.Threading.Tasks;
using UnityEngine;
using Unity.VisualScripting;

public class SimpleEnemyBullet : MonoBehaviour
{
    private Rigidbody rb;
    private float lifeSpan = 5f;
    public float speed = 0.5f;
    public PlayerManager playerManager;

   private async void garbageCollect(){
       await Task.Delay((int)(lifeSpan * 1000));

       // The delay can end after the bullet is already gone, so Destroy is only requested for a
       // bullet that still exists.
       if(this != null && !this.IsDestroyed()){
            Destroy(gameObject);
       }
   }
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        garbageCollect();
    }

    // Update is called once per frame
    void Update()
    {
        rb.MovePosition(rb.position + transform.forward * speed * Time.deltaTime);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player"){
            // playerManager is set by the enemy that fires the bullet. The index comes from
            // LivePlayerData on the hit collider or one of its parents.
            playerManager.RespawnPlayer(other.gameObject.GetComponentInParent<LivePlayerData>().index);
            Destroy(gameObject);
            return; 
        }
    }
}
