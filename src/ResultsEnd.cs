using UnityEngine;
using UnityEngine.UI;
public class ResultsEnd : MonoBehaviour
{

    public resultsScreen resultsScreen;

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
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<PlayerController>() != null) {
            this.resultsScreen.endLevel();
        }
    }
    
}
