using UnityEngine;
using UnityEngine.UI;
public class ResultsEnd : MonoBehaviour
{

    public resultsScreen resultsScreen;
    private bool used;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// This matches any collider whose object carries a PlayerController, regardless of its tag.
    /// Only the first such entry ends the level.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (!used && other.gameObject.GetComponent<PlayerController>() != null) {
            used = true;
            this.resultsScreen.endLevel();
        }
    }
    
}
