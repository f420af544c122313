using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        EngineHost.Reset();
        var classes = new[]
        {
            Rig.Class(Rig.PlayerClass<Overcharge>("Gunner")), Rig.Class(Rig.PlayerClass<DragonBreatheShotgunBehavour>("Dragon")),
            Rig.Class(Rig.PlayerClass<PiercingSniperBehavour>("Sniper")), Rig.Class(Rig.PlayerClass<PlayerGrenade>("Grenadier")),
        };
        PlayerManager manager = null;
        EngineHost.RegisterScene("Lobby", () => manager = Lobby.Scene(classes, "Level1"));
        EngineHost.RegisterScene("TitleScreen", () => { });
        EngineHost.RegisterScene("Level1", () =>
        {
            var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 4);
        });
        SceneManager.LoadScene("Lobby");
        EngineHost.Step();

        // Seat 1 joins with any of its keys, browses to the second class and readies; the countdown starts.
        Tap(KeyCode.S);
        Tap(KeyCode.D);
        Tap(KeyCode.Alpha1);
        EngineHost.RunUntil(() => manager.GetPlayerByIndex(0) != null, 5);
        var player = manager.GetPlayerByIndex(0).transform.GetChild(0);
        EngineHost.Run(0.2f);
        Debug.Log("example: " + SceneManager.GetSceneAt(1).name + " loaded; " + player.parent.name + " (" + player.name + ") stands at " + player.position);
    }

    static void Tap(KeyCode key)
    {
        EngineHost.Press(key);
        EngineHost.Step();
        EngineHost.Release(key);
        EngineHost.Step();
    }
}
