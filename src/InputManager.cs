using UnityEngine;

public class InputManager : MonoBehaviour
{
    public scheme[] schemes;
    public PlayerControlScheme[] inputs;

    // allocates memory for the inputs array given the number of schemes defined in the Unity editor
    public void Initialize()
    {
        // One scheme per entry configured in the editor; every slot index used later must stay
        // below schemes.Length.
        inputs = new PlayerControlScheme[schemes.Length];
        for (int i = 0; i < schemes.Length; i++)
        {
            inputs[i] = ScriptableObject.CreateInstance<PlayerControlScheme>();
            inputs[i].SetKeys(schemes[i].keys);
        }
    }



    /// <summary>
    /// Returns the PlayerControlScheme mapped to index. Index should be in range [0, 3].
    /// If player controls scheme does not exist it will throw an IndexOutOfRange exception.
    /// </summary>
    /// <param name="index">Index number for PlayerControlScheme</param>
    /// <returns>The PlayerControlScheme of the specified player.</returns>
    public PlayerControlScheme GetPlayerControls(int index)
    {
        return inputs[index];
    }


    /// <summary>
    /// Used for getting an array of every PlayerControlScheme Managed by the InputManager
    /// Size will match the number of player control schemes.
    /// </summary>
    /// <returns>Array of every player control scheme.</returns>
    public PlayerControlScheme[] GetAllPlayerControls()
    {
        return inputs;
    }


}
