/*
 * Static flag shared across scene loads, false until some code sets it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameStateTracker
{

    public static bool ReturnFromCharacterSelect = false;
}
