using UnityEngine;

public interface Players
{
    void AddPlayer(GameObject playerToAdd);
    void RemovePlayer(int playerIndexToRemove);
}

//Data structure to store key scheme for each player
[System.Serializable]
public struct scheme
{
    /// <summary>
    /// Each player's keys; an empty array binds nothing.
    /// </summary>
    public KeyCode[] keys;
}
