/*
 * Shows or hides the UI by switching every child of each direct child panel. The panels keep their
 * own active state, so a hidden panel stays hidden.
 */
using UnityEngine;

public class MidGameUI : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        
    }

    public void setUIVisible(bool enabledState){
        foreach(Transform panel in transform){
            Debug.Log("UI Panel: " + panel.gameObject.name);
            foreach (Transform child in panel){
                Debug.Log("UI Element: " + child.gameObject.name);
                child.gameObject.SetActive(enabledState);
            }
        }
    }
}
