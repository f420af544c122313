/*
 * Runs one selection cursor per player. The object's tag, p1 to p4, decides which key set moves it
 * and confirms. Each move key shifts the cursor 150 units sideways while it is inside minRange and
 * maxRange. Trigger enter and exit with objects tagged class1 to class4 set the hovering flags.
 * Confirming claims the hovered class by retagging that object selected, which stops every other
 * cursor from choosing it, then ends this cursor's control and activates the next player's object.
 */
using UnityEngine;



public class characterselectionscript : MonoBehaviour
{
    /// <summary>
    /// Set and cleared by the trigger callbacks. More than one flag can be true while the cursor
    /// overlaps two classes.
    /// </summary>
    public bool hovering1;
    public bool hovering2;
    public bool hovering3;
    public bool hovering4;
    /// <summary>
    /// When true, Selected leaves nextplayer inactive.
    /// </summary>
    public bool isPlayer4;
    /// <summary>
    /// Gates all input. Selected clears it and nothing here sets it again, so each cursor confirms
    /// at most once.
    /// </summary>
    public bool controlling;

    public GameObject class1;
    public GameObject class2;
    public GameObject class3;
    public GameObject class4;
    public GameObject nextplayer;
    public GameObject playertext;

    

    /// <summary>
    /// Name of the class this cursor claimed, used only in classSelected's log line.
    /// </summary>
    string classChosen;

    public float minRange;
    public float maxRange;

    void classSelected(){
       
        // An object with none of these tags prints nothing.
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
    void Select(){
         
        // Flags are checked in order 1 to 4, so a cursor overlapping two classes takes the
        // lower-numbered one.
        if(hovering1 == true){
            // A class that is already tagged selected is skipped silently, and the cursor keeps
            // control so it can move on.
            if(class1.tag != "selected"){
                
                classChosen = "class1";
                // The retag is the claim. Other cursors test against it, and this cursor's
                // OnTriggerExit relies on it to clear hovering.
                class1.tag = "selected";
                
                classSelected();
                Selected();
            }
            
            
        }
        else if(hovering2 == true){
            if(class2.tag != "selected"){
                
                classChosen = "class2";
                class2.tag = "selected";
                classSelected();
                Selected();
                
            }
            
        }
        else if(hovering3 == true){
            if(class3.tag != "selected"){

                classChosen = "class3";
                class3.tag = "selected";
                classSelected();
                Selected();
                
            }
            
        }
        else if(hovering4 == true){
            if(class4.tag != "selected"){

                classChosen = "class4";
                class4.tag = "selected";
                classSelected();
                Selected();
                
            }
            
        }
        else{
            // Reached only when no hovering flag is set.
            print("nuh-uh");
        }
    }

    void Selected(){
        controlling = false;
        playertext.SetActive(true);
        if(isPlayer4 == false){
            // isPlayer4 marks the last cursor, which has no next object to activate.
            nextplayer.SetActive(true);
        }
    }
    
    // Update is called once per frame
    void Update()
    {

        // These are separate ifs, but a tag holds one value, so at most one handler runs per
        // frame.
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
                // The bound is checked before the step, so a step happens whenever x is still
                // inside the range, and the cursor can end one step past minRange or maxRange.
                if(transform.localPosition.x > minRange){

                    // Translate uses local space by default, so the step follows the cursor's own
                    // rotation.
                    transform.Translate(-150, 0 , 0);
                }
                
            }
            if(Input.GetKeyDown(KeyCode.RightArrow)){
                if(transform.localPosition.x < maxRange){
                    transform.Translate(150, 0 , 0);
                }
                
            }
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

    void OnTriggerEnter(Collider other){

        if(other.tag == "class1"){
            hovering1 = true;
        }
        if(other.tag == "class2"){
            hovering2 = true;
        }
        if(other.tag == "class3"){
            hovering3 = true;
        }
        if(other.tag == "class4"){
            hovering4 = true;
        }
    }

    /// <summary>
    /// Once a class is claimed its tag is no longer classN, so the matching branch below can't
    /// clear that flag. Leaving a selected object clears every flag instead.
    /// </summary>
    void OnTriggerExit(Collider other){
        if(other.tag == "class1"){
            hovering1 = false;
        }
        if(other.tag == "class2"){
            hovering2 = false;
        }
        if(other.tag == "class3"){
            hovering3 = false;
        }
        if(other.tag == "class4"){
            hovering4 = false;
        }
        if(other.tag == "selected"){
            hovering1 = false;
            hovering2 = false;
            hovering3 = false;
            hovering4 = false;
        }

    }
}
