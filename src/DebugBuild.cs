/*
 * R toggles a debug panel and the cursor. A text field feeds ReadStringInput, and gotoScene loads
 * the typed text as a build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;





public class DebugBuild : MonoBehaviour
{
    
    string input;
    public int sceneToLoad;

    public GameObject DebugUI;
   public GameObject Button;
    
    bool active;

    public void ReadStringInput(string s){
      
        input = s;
        
        
    }
    public void gotoScene(){
        // int.Parse throws on empty or non-numeric text, and the number is used as a scene build
        // index.
        sceneToLoad = int.Parse(input);
        
        SceneManager.LoadScene(sceneToLoad);
    }

   // Update is called once per frame
    void Update()
   {
        
        if(Input.GetKeyDown(KeyCode.R)){
            if(active == true){
                DebugUI.SetActive(false);
                Cursor.visible = false;
                active = false;
                // The return stops the second check from reopening the panel on the same key
                // press.
                return;
            }
            if(active == false){
                DebugUI.SetActive(true);
                Cursor.visible = true;
                Button.SetActive(true);
                active = true;
            }
        }
    }

    /// <summary>
    /// Unlike closing with R, Hide also turns off Button.
    /// </summary>
    public void Hide(){
        DebugUI.SetActive(false);
        Button.SetActive(false);
        Cursor.visible = false;
        active = false;
    }
}
