/*
 * Each frame, copies the player's lives count into the Text on the first object found that has
 * this object's tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesDisplay : MonoBehaviour
{
    public LivePlayerData playerData;
    private Text Lives;
    void Start()
    {
        Lives = GameObject.FindGameObjectWithTag(this.tag).GetComponent<Text>();
    }

    void Update()
    {
        Lives.text = playerData.lives.ToString();
    }
}
