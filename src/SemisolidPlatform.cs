using System.Reflection;
using UnityEngine;

//SemisolidPlatform is attachted to nth platforms. The platforms are child objects of the parent object Semisolid(1).
//Script(SemisolidPlatform) takes in one argument - I input the platform game object's collider(e.g.BoxCollider) as the argument.
public class SemisolidPlatform : MonoBehaviour
{
    public Collider semisolidCollider;
  
    //Declared a trigger collider. 
    private Component triggerComponent;
    // Start is called before the first frame update

    void Start(){
        //Attached a trigger collider to the platform game object. 
        triggerComponent = cloneCollider(semisolidCollider);
        ((Collider)triggerComponent).isTrigger = true;      
    }
    
    //"cloneCollider()" duplicates the collider attached to the platform to the SemisolidPlatform script as a trigger component.
    public Component cloneCollider(Collider original){
        // The copy is added with the original's runtime type so the shape stays the same; its public
        // fields and the writable properties its own type declares (e.g. a box's center and size) are copied.
        System.Type type = original.GetType();
        Component copy = gameObject.AddComponent(type);

        //Copies all the fields of the "original"(platform) componenet to the copy componenet(trigger)attached to SemisolidPlatform script.
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields){
            field.SetValue(copy, field.GetValue(original));
        }
        foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)){
            if (property.CanWrite) property.SetValue(copy, property.GetValue(original));
        }
        return copy;
    }

    //"StartSemisolid" is called in "Semisolid" script.
    public void StartSemisolid(GameObject player) {
        // Collision is switched off only for this one player's controller, so other players still
        // stand on the platform.
        Physics.IgnoreCollision(player.GetComponent<CharacterController>(), semisolidCollider);

		// Semisolid script's "JumpThrough" and "FallThrough" functions call "startSemisolid"
        // and supplies the player game object as the function parameter 

    }
    public void EndSemisolid(GameObject player){
        if (player.tag == "Player") {
            Physics.IgnoreCollision(player.GetComponent<CharacterController>(), semisolidCollider, false);
        }
    }
  

    
    public void OnTriggerExit(Collider player){
        //Checks if the object is a player
        if (player.GetComponent<PlayerController>() != null)
        {
            Physics.IgnoreCollision(player.GetComponent<CharacterController>(), semisolidCollider, false);
        }
       
        
    }
}
