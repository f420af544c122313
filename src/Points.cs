/*
 * Holds a results screen reference and two strings, with two methods doing nothing.
 */
using UnityEngine;

public class Points : MonoBehaviour
{
    public resultsScreen resultsScreen;
    public string player;
    public string enemy;

    public void OnCollisionEnter(Collision collision)
    {

    }

    public void AddPoints()
    {

    }
}
