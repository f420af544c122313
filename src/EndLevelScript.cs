using UnityEngine;
using UnityEngine.SceneManagement;

public class EndLevelScript : MonoBehaviour
{

    public resultsScreen resultsScreen;

    public void OnTriggerEnter(Collider other)
    {
        Debug.Log("ouch! watch your way, " + other.transform.gameObject.tag);
        // Any of these tags ends the level. endLevel can fire once for each player entering.
        if(other.transform.gameObject.tag == "Player" || other.transform.gameObject.tag == "p1" || other.transform.gameObject.tag == "p2" || other.transform.gameObject.tag == "p3" || other.transform.gameObject.tag == "p4")
        {
            this.resultsScreen.endLevel();
        }

    }
}
