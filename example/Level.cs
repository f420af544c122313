using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds a level's end as the editor's prefab held it: the "LoadingVolume" trigger with, below it, the loading
/// screen, the results screen (its canvas holding the time, the four score rows and crowns) and the cutscene, and
/// the "Camera Brain" that the cutscene plays its video to. Call it inside a scene builder or EngineHost.Build,
/// in a scene that holds the players' rig (the results look for "HotJoin" and "Mid-Game UI").
/// </summary>
public static class Level
{
    public static LoadingVolume End(string nextScene, Vector3 at, bool cutscene)
    {
        var volume = new GameObject("LoadingVolume");
        volume.transform.position = at;
        var trigger = volume.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(1, 10, 4);
        var end = volume.AddComponent<LoadingVolume>();
        end.nameOfSceneToGoTo = nextScene;

        var loading = Rig.Child(volume, "Loading Canvas").AddComponent<loadingscreen>();
        loading.BG = loading.gameObject.AddComponent<Animator>();
        loading.cutscene = cutscene;
        loading.LoadingScreen = Rig.Child(loading.gameObject, "Loading Screen");
        loading.slider = Rig.Child(loading.LoadingScreen, "Progress").AddComponent<Slider>();
        loading.LoadingScreen.SetActive(false);

        var results = Rig.Child(volume, "Results").AddComponent<resultsScreen>();
        results.playerData1 = ScriptableObject.CreateInstance<PlayerData>();
        results.loadingscreen = loading;
        results.blackscreen = Rig.Child(results.gameObject, "Black Screen");
        results.blacktransition = results.blackscreen.AddComponent<Animator>();
        results.canvas = Rig.Child(results.gameObject, "Results Canvas");
        results.currentTimeText = Rig.Child(results.canvas, "Time").AddComponent<TextMeshProUGUI>();
        var rows = new TMP_Text[4];
        var crowns = new GameObject[4];
        for (int n = 1; n <= 4; n++)
        {
            rows[n - 1] = Rig.Child(results.canvas, "Player " + n).AddComponent<TextMeshProUGUI>();
            crowns[n - 1] = Rig.Child(results.canvas, "Crown " + n);
            crowns[n - 1].SetActive(false);
        }
        (results.player1Text, results.player2Text, results.player3Text, results.player4Text) = (rows[0], rows[1], rows[2], rows[3]);
        (results.crown1, results.crown2, results.crown3, results.crown4) = (crowns[0], crowns[1], crowns[2], crowns[3]);
        results.canvas.SetActive(false);
        results.videoscreen = Rig.Child(results.gameObject, "Video Screen");
        results.videoscreen.SetActive(false);

        var video = Rig.Child(volume, "Cutscene").AddComponent<cutscene>();
        video.loadingscript = loading;
        video.resultsScreen = results;
        video.BG = results.blacktransition;
        video.video = video.gameObject.AddComponent<VideoPlayer>();
        video.videoscene = results.videoscreen;
        video.cutscene1 = new VideoClip("Level Cutscene", 12.5);
        results.cutscene = video;

        new GameObject("Camera Brain").AddComponent<Camera>();
        return end;
    }
}
