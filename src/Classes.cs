/// <summary>
/// Serializable record pairing a player object, sprite and name with a taken flag.
/// </summary>
[System.Serializable]
public struct Classes
{
    public UnityEngine.GameObject playerClass;
    public UnityEngine.Sprite classTexture;
    public string className;
    public bool taken;
}
