/*
 * Moves one selection cursor per player in 150-unit sideways steps, bounded by minRange and
 * maxRange on local x. The object's tag, p1 to p4, decides which key set it reads. Confirming
 * calls Select, which only clears controlling, after which the cursor ignores every key.
 */
using UnityEngine;



public class tylertestscript : MonoBehaviour
{
    public bool hovering1;
    public bool hovering2;
    public bool hovering3;
    public bool hovering4;
    public bool isPlayer4;
    /// <summary>
    /// Gates every control method. Once Selected clears it, nothing here sets it again.
    /// </summary>
    public bool controlling;

    public GameObject class1;
    public GameObject class2;
    public GameObject class3;
    public GameObject class4;
    public GameObject nextplayer;
    public GameObject playertext;
    public GameObject selectionTest;

    

    string classChosen;

    /// <summary>
    /// Bounds on localPosition.x, checked before each step rather than after.
    /// </summary>
    public float minRange;
    public float maxRange;

    void classSelected(){
       
        if(this.tag == "p1"){
            print("p1 chose " + classChosen);
        }
        else if(this.tag == "p2"){
            print("p2 chose " + classChosen);
        }
        else if(this.tag == "p3"){
            print("p3 chose " + classChosen);
        }
        else if(this.tag == "p4"){
            print("p4 chose " + classChosen);
        }
        
        
    }
    /// <summary>
    /// The confirm key ends input for this cursor and does nothing else.
    /// </summary>
    void Select(){
        Selected();
    }

    void Selected(){
        

        controlling = false;
    }
    
    // Update is called once per frame
    void Update()
    {

        

        // The tag decides which key set this instance listens to; an object with any other tag
        // never moves.
        if(this.tag == "p1"){
            p1controls();
        }
        if(this.tag == "p2"){
            p2controls();
        }
        if(this.tag == "p3"){
            p3controls();
            
        }
        if(this.tag == "p4"){
            p4controls();
        }

    }

    void p1controls(){
        if(controlling == true){

            //arrow keys as controls, selects with foward slash
            if(Input.GetKeyDown(KeyCode.LeftArrow)){
                
                // The bound is checked before moving, so a cursor just inside minRange still takes
                // a full step and can end past it.
                if(transform.localPosition.x > minRange){

                    // Translate uses local space by default, so the step follows the cursor's own
                    // rotation.
                    transform.Translate(-150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.RightArrow)){
                // Same rule on the right: a cursor just below maxRange can step past it.
                if(transform.localPosition.x < maxRange){
                    transform.Translate(150, 0 , 0);
                }
                
            }
            // Forward slash confirms for this player.
            if(Input.GetKeyDown(KeyCode.Slash)){
                Select();
                
            }
            
            
            
        }
        

        
    }

    /// <summary>
    /// Same movement and bounds as p1controls, using A, D and 1.
    /// </summary>
    void p2controls(){
        if(controlling == true){
            if(Input.GetKeyDown(KeyCode.A)){
                if(transform.localPosition.x > minRange){

                    transform.Translate(-150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.D)){
                if(transform.localPosition.x < maxRange){
                    transform.Translate(150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.Alpha1)){
                Select();
            }
        }
    }

    /// <summary>
    /// Same movement and bounds as p1controls, using J, L and H.
    /// </summary>
    void p3controls(){
        if(controlling == true){
            
            if(Input.GetKeyDown(KeyCode.J)){
                if(transform.localPosition.x > minRange){

                    transform.Translate(-150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.L)){
                if(transform.localPosition.x < maxRange){
                    transform.Translate(150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.H)){
                Select();
            }
        }
    }

    /// <summary>
    /// Same movement and bounds as p1controls, using keypad 4, 6 and 2.
    /// </summary>
    void p4controls(){
        if(controlling == true){
            if(Input.GetKeyDown(KeyCode.Keypad4)){
                if(transform.localPosition.x > minRange){

                    transform.Translate(-150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.Keypad6)){
                if(transform.localPosition.x < maxRange){
                    transform.Translate(150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.Keypad2)){
                Select();
            }
        }
    }

    
}
