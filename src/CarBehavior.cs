/*
 * Moves a car along its own right axis at speed units per second and destroys it once
 * carDestroyTime seconds have counted down.
 */
using UnityEngine;

public class CarBehavior : MonoBehaviour
{
    [Tooltip("The amount of time the car will exist before the despawns.")]public float carDestroyTime = 2;
    public float speed;

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.right * speed * Time.deltaTime);
        if(carDestroyTime <= 0){
            Destroy(gameObject);
        }else{
            carDestroyTime -= Time.deltaTime;
        }
    }
}
