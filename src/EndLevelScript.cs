using UnityEngine;
using UnityEngine.SceneManagement;

public class EndLevelScript : MonoBehaviour
{

    public resultsScreen resultsScreen;
    private bool used;

    public void OnTriggerEnter(Collider other)
    {
        Debug.Log("ouch! watch your way, " + other.transform.gameObject.tag);
        // Any of these tags ends the level; only the first entry does, as used is then set.
        if(!used && (other.transform.gameObject.tag == "Player" || other.transform.gameObject.tag == "p1" || other.transform.gameObject.tag == "p2" || other.transform.gameObject.tag == "p3" || other.transform.gameObject.tag == "p4"))
        {
            used = true;
            this.resultsScreen.endLevel();
        }

    }
}
