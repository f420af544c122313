using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part (the two scenes, the prefabs, the keys) and plays the game's own flow. Seats 1
/// and 2 join the lobby and ready, the countdown loads the first level, and player 1 walks right firing until the
/// enemy dies; then each seat's score and lives are printed.
/// </summary>
public static class Program
{
    const int Right = 3, Fire = 4;

    public static void Main()
    {
        EngineHost.Reset();
        var classes = new[]
        {
            Rig.Class(Rig.PlayerClass<Overcharge>("Gunner")),
            Rig.Class(Rig.PlayerClass<DragonBreatheShotgunBehavour>("Dragon")),
        };
        var enemy = Enemies.Prefab(UniversalEnemy.AttackType.NONE, ("health", 20f));
        PlayerManager manager = null;
        EngineHost.RegisterScene("Lobby", () => manager = Lobby.Scene(classes, "Level1"));
        EngineHost.RegisterScene("Level1", () =>
        {
            var ground = new GameObject("Ground") { tag = "Ground", layer = LayerMask.NameToLayer("Ground") };
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 4);
            Object.Instantiate(enemy, new Vector3(5, 0.5f, 0), Quaternion.Euler(0, -90, 0));
            Level.End("Level2", new Vector3(40, 0, 0), false);
        });
        SceneManager.LoadScene("Lobby");
        EngineHost.Step();

        // Seat 1 joins and readies the first class; seat 2 joins, browses to the second and readies it.
        Tap(Rig.Keys[0][Fire]);
        Tap(Rig.Keys[1][Fire]);
        Tap(Rig.Keys[0][Fire]);
        Tap(Rig.Keys[1][Right]);
        Tap(Rig.Keys[1][Fire]);
        var timer = Object.FindFirstObjectByType<PlayerSelect>().timertext;
        string shown = "";
        EngineHost.RunUntil(() =>
        {
            if (timer.text != shown) Debug.Log("example: the lobby shows \"" + (shown = timer.text) + "\"");
            return manager.numPlayers == 2;
        }, 6);
        Debug.Log("example: " + SceneManager.GetSceneAt(1).name + " loaded with " + manager.numPlayers + " players");

        // Player 2 walks ahead, out of player 1's way; player 1 follows, firing.
        var blob = Object.FindFirstObjectByType<UniversalEnemy>();
        EngineHost.Run(0.5f);
        EngineHost.Press(Rig.Keys[1][Right], Rig.Keys[0][Right], Rig.Keys[0][Fire]);
        bool dead = EngineHost.RunUntil(() => blob == null, 15);
        EngineHost.Release(Rig.Keys[1][Right], Rig.Keys[0][Right], Rig.Keys[0][Fire]);
        EngineHost.Step();
        Debug.Log(dead ? "example: the enemy is destroyed" : "example: the enemy still stands");

        for (int seat = 0; seat < manager.maxPlayers; seat++)
        {
            var player = manager.GetPlayerByIndex(seat);
            if (player == null) continue;
            var data = player.GetComponentInChildren<LivePlayerData>();
            Debug.Log("example: seat " + (seat + 1) + " (" + player.transform.GetChild(0).name + "): score " + manager.GetScoreByIndex(seat) + ", lives " + data.lives);
        }
    }

    static void Tap(KeyCode key)
    {
        EngineHost.Press(key);
        EngineHost.Step();
        EngineHost.Release(key);
        EngineHost.Step();
    }
}
