using UnityEngine;

public class HaadisPlayerHealthScript : MonoBehaviour
{
    public int Health = 3;
    public int characterClass;
    public GameObject playerPrefab;
    [SerializeField] Material myMaterial;
    public bool isAlive;

    Renderer rend;
    // Start is called before the first frame update
    public void Start()
    {            
        Health = 3;
        isAlive = true;
        rend = GetComponent<Renderer>();
        rend.enabled = true;
        // Each player colours its own copy, so the shared asset and the other players keep theirs.
        myMaterial = new Material(myMaterial);
        rend.material = myMaterial;

        
     
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so colours follow Health with no extra call; health outside 0 to 3
        // changes nothing.
        SetStateToHealth(gameObject);
    }

    public void SetStateToHealth(GameObject gameObject)
    {
        // Only full health sets isAlive back to true, and Start resets Health to 3.
        if(Health == 3)
        {
            isAlive = true;
            myMaterial.color = Color.green;
        }    

        if(Health == 2)
        {
            myMaterial.color = Color.yellow;
        }

        if(Health == 1)
        {
            myMaterial.color = Color.red;
        }

        if(Health == 0)
        {
            Death();
        }
    }

    public void Death()
    {
        isAlive = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Each collision with a "Striker" costs one point; nothing clamps Health below zero.
        if (collision.gameObject.tag == "Striker")
            Health -= 1;
    }

}
