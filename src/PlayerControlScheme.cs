using UnityEngine;

public class PlayerControlScheme : ScriptableObject
{
    // [0] = Up, [1] = Down, [2] = Left, [3] = Right, [4] = Fire, [5] = Jump
    KeyCode[] keys = new KeyCode[6];

    public PlayerControlScheme()
    {
        this.keys = new KeyCode[6];
    }

    /// <summary>
    /// Overloaded constructor with given control scheme setup.
    /// </summary>
    /// <param name="inKeys">Keys in the order Up, Down, Left, Right, Fire, Jump.</param>
    public PlayerControlScheme(KeyCode [] inKeys)
    {
        // More than six input keys throws; fewer leave the remaining keys at the default KeyCode.
        System.Array.Copy(inKeys, this.keys, inKeys.Length);
    }

    public void SetKeys(KeyCode [] inKeys)
    {
        System.Array.Copy(inKeys, this.keys, inKeys.Length);
    }

    /// <returns>KeyCode associated with Up command.</returns>
    // [0] = Up, [1] = Down, [2] = Left, [3] = Right, [4] = Fire, [5] = Jump
    public KeyCode GetUp()
    {
        return this.keys[0];
    }

    /// <returns>KeyCode associated with Down command.</returns>
    public KeyCode GetDown()
    {
        return this.keys[1];
    }

    /// <returns>KeyCode associated with Left command.</returns>

    public KeyCode GetLeft()
    {
        return this.keys[2];
    }

    /// <returns>KeyCode associated with Right command.</returns>
    public KeyCode GetRight()
    {
        return this.keys[3];
    }

    /// <returns>KeyCode associated with Fire command.</returns>
    public KeyCode GetFire()
    {
        return this.keys[4];
    }

    /// <returns>KeyCode associated with Jump command.</returns>
    public KeyCode GetJump()
    {
        return this.keys[5];
    }
}
