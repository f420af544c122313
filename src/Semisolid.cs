/*
 * Raycasts 1.5 units up or down from this object to find platforms tagged Semisolid and passes
 * this object to that platform's SemisolidPlatform, which turns collision between them off.
 */
using UnityEngine;

public class Semisolid : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public bool IsGrounded(){

        // True only when the first collider hit within 1.5 units below is tagged Semisolid.
        if (Physics.Raycast(transform.position,Vector3.down, out RaycastHit hit, 1.5f)){
            if (hit.collider.gameObject.CompareTag("Semisolid")){
                return true;
            } 
            else{
                return false;
            }
        }
        else{
            return false;
        }
    }

    public void JumpThrough(){    
        if (Physics.Raycast(transform.position, Vector3.up, out RaycastHit hit, 1.5f)){
            if (hit.collider.gameObject.CompareTag("Semisolid")){
                hit.collider.gameObject.GetComponent<SemisolidPlatform>().StartSemisolid(gameObject);
            }
        }

        else if(Physics.Raycast(transform.position, Vector3.up, out hit, 2f)){
            if(hit.collider.gameObject.CompareTag("Semisolid")){
                Physics.IgnoreCollision(GetComponent<CharacterController>(), hit.collider, false);
            }   
            
        }
    }

    public void FallThrough(){
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 1.5f)){
            if (hit.collider.gameObject.CompareTag("Semisolid")){
                hit.collider.gameObject.GetComponent<SemisolidPlatform>().StartSemisolid(gameObject);
            }
        }
    }
}
