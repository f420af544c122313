using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the lobby, as the editor's scene held it: the character select canvas ("PlayerSelect") beside the
/// Tracker rig of Rig.cs with its hot join and mid-game UI, and the AudioManager. Call inside a scene builder
/// or EngineHost.Build.
/// </summary>
public static class Lobby
{
    /// <summary>The lobby scene; PlayerManager.Start hands the select screen and hot join the players array.</summary>
    public static PlayerManager Scene(Classes[] classes, string firstSceneName)
    {
        Rig.Audio("BGM_Title");
        return Rig.Tracker(classes, Select(firstSceneName));
    }

    /// <summary>
    /// "PlayerSelect": 1PlayerPanel-4PlayerPanel (ClassTex, IconImg, BorderTop, BorderBottom), the title
    /// "CharSelectTex", the controls "ControlWrapper" and the countdown text "Timer".
    /// </summary>
    public static PlayerSelect Select(string firstSceneName)
    {
        var canvas = new GameObject("PlayerSelect");
        var select = canvas.AddComponent<PlayerSelect>();
        select.firstSceneName = firstSceneName;
        select.sfxSelect = Rig.Select;
        select.sfxScroll = Rig.Scroll;
        select.sfxCancel = Rig.Cancel;
        select.sfxConfirm = Rig.Confirm;
        for (int n = 1; n <= 4; n++)
        {
            var panel = Rig.Child(canvas, n + "PlayerPanel", new Vector3(-600 + 300 * n, 0, 0));
            Rig.Child(panel, "ClassTex").AddComponent<TextMeshProUGUI>().color = Color.yellow;
            Rig.Child(panel, "IconImg").AddComponent<Image>();
            Rig.Child(panel, "BorderTop").AddComponent<Image>();
            Rig.Child(panel, "BorderBottom").AddComponent<Image>();
        }
        Rig.Child(canvas, "CharSelectTex", new Vector3(0, 400, 0)).AddComponent<TextMeshProUGUI>().text = "Character Select";
        Rig.Child(canvas, "ControlWrapper", new Vector3(800, 0, 0));
        select.timertext = Rig.Child(canvas, "Timer", new Vector3(0, 300, 0)).AddComponent<TextMeshProUGUI>();
        return select;
    }
}
