/*
 * On start, places one randomly picked segment prefab at each location transform, as a child of
 * that location.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGeneration : MonoBehaviour
{
    [Tooltip("This list will hold prefabs of what a map section would look like. All map sections MUST have the same sizes. Map Segments are prefabs that are held within a folder and can be added or removed from the list. Adding or Removing map segments will either allow or restrict the spawning chance of a segment.")]
    public List<GameObject> mapSegments;
    [Tooltip("This list will hold the location of empty gameobjects that will be the CENTER of a map segment. The map segment's CENTER will spawn on a location segment. As such, please double check that map segements don't overlap with each other.")]
    public List<Transform> locationSegments;

    void Start()
    {
        for (int i = 0; i < locationSegments.Count; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so with 3 segments
            // spawnSeg is 0, 1 or 2; mapSegments must not be empty.
            int spawnSeg = Random.Range(0, mapSegments.Count);
            // The prefab's own position is kept as an offset from the parent location.
            Instantiate(mapSegments[spawnSeg], locationSegments[i]);
        }
    }
}
