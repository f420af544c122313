using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Platform that cycles through elevatorStops in order and wraps back to the first. It starts on
/// its own when automatic, or once a player touches it.
/// </summary>
public class Elevator : MonoBehaviour
{
    public float elevatorSpeed = 5f;
    public bool automatic = false;
    public Vector3[] elevatorStops = new Vector3[2];
    private Vector3 nextStop = Vector3.zero;

    private List<PlayerController> playersOnPlatform = new List<PlayerController>();

    private bool isOn = false;

    private float step;

    private int stopIndex = -1;

    void Start(){
        //Checks if the elevator is automatic and turns it on
        if (automatic) {
            isOn = true;
        }
    }

    // Update is called once per frame
    void Update() {
        //Set the step to the distance covered since last frame;
        step = Time.deltaTime * elevatorSpeed;
        //If elevator is on, has stops and a positive speed
        if (isOn && ((elevatorStops != null) && (elevatorSpeed > 0))) {
            //Set next stop if it has not already been set
            if (stopIndex == -1) {
                nextStop = elevatorStops[0];
                stopIndex = 0;
            }
            //We check if the elevator is at it's next stop
            else if (transform.position != nextStop) {
                //Otherwise move one frame closer to it's next stop
                transform.position = Vector3.MoveTowards(transform.position, nextStop,step);
            } else if (transform.position == nextStop) {
                //Increment stopIndex
                if ((stopIndex+1) != elevatorStops.Length) {
                    stopIndex++;
                } else {
                    stopIndex = 0;
                }
                nextStop = elevatorStops[stopIndex];
            }
        }
    }

    //When the player lands on the elevator platform
    private void OnCollisionEnter(Collision collision) {
        PlayerController controller = collision.gameObject.GetComponent<PlayerController>();
        if (controller != null) {
            isOn = true;
        }

        if (controller != null) {
            playersOnPlatform.Add(controller);
        }
    }

    private void OnCollisionExit(Collision collision) {
        PlayerController controller = collision.gameObject.GetComponent<PlayerController>();

        if (controller != null) {
            playersOnPlatform.Remove(controller);
        }
    }
}
