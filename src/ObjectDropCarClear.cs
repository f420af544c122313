using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectDropCarClear : MonoBehaviour
{
    //Speed referes to the direction and speed of the object after it "falls" 
    [Tooltip("The amount of time the car will exist before the despawns.")]public float speed = 2;
    public float carDestroyTime = 4;
    private bool isMoving = false;
    private Transform startPos;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        // Stores a reference to the live transform, not a copy of the position.
        startPos = gameObject.transform;
        rb = gameObject.GetComponent<Rigidbody>();
        
    }

    public void startWait(){
       StartCoroutine(waitForDrop());
    }

    IEnumerator waitForDrop(){
        yield return new WaitForSeconds(0.5f);
        isMoving = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(isMoving){
            transform.Translate(Vector3.right * speed * Time.deltaTime);
            // The object is deactivated rather than destroyed and its timer is reset to 4, so it
            // can be reused.
            if(carDestroyTime <= 0){
                isMoving = false;
                rb.useGravity = false;
                gameObject.SetActive(false);
                carDestroyTime = 4;
            }else{
                carDestroyTime -= Time.deltaTime;
            }
        }
    }
}
