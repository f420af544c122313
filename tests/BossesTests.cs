using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Attack = StarshipDefenderAttacks.Attacks;
using Dust = StardustDestroyerAttacks.Attacks;

public class BossesTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a reset engine.
    /// </summary>
    public BossesTests() => EngineHost.Reset();

    static readonly string[] Attacks = { "HitAndRun", "BigStomp", "LittleStomp", "ObjectDrop", "SpawnEnemies", "SpawnTurret" };

    static GameObject Prefab(string name, params System.Type[] parts) => EngineHost.BuildPrefab(() => new GameObject(name, parts));

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    // A level floor with the players' rig and one rifleman seated, standing at x -2.
    static PlayerManager Arena()
    {
        var rifleman = Rig.PlayerClass<Overcharge>("Rifleman");
        PlayerManager manager = null;
        EngineHost.Build(() =>
        {
            Rig.Audio();
            manager = Rig.Tracker(new[] { Rig.Class(rifleman) });
            var floor = new GameObject("Floor") { tag = "Ground", layer = 8 };
            floor.transform.position = new Vector3(0, -0.5f, 0);
            floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 4);
        });
        EngineHost.Step();
        manager.AddPlayer(0, manager.playerClasses[0]);
        EngineHost.Steps(20);
        return manager;
    }

    // The Starship Defender as its scene holds it: BossCore (phases of indices into Attacks, LittleStomp on each
    // phase change), DefenderEvents for its clips' events, a hitbox and the exit volume.
    static BossCore Boss(int health, float delay, params int[][] phases)
    {
        var car = Prefab("Car", typeof(CarBehavior));
        car.GetComponent<CarBehavior>().carDestroyTime = 0.5f;
        var enemies = new[] { Prefab("Ball"), Prefab("Turret") };
        BossCore core = null;
        EngineHost.Build(() =>
        {
            var boss = new GameObject("Starship Defender");
            // The tests below take x -1.41 as the middle; a move ends there or at -4.1 or 0.96.
            boss.transform.position = new Vector3(-1.41f, 1, 0);
            core = boss.AddComponent<BossCore>();
            core.animator = boss.AddComponent<Animator>();
            core.attackSubstates = Attacks;
            core.totalHealth = health;
            core.attackDelay = delay;
            // Index 2 of Attacks is "LittleStomp", the attack played on each phase change.
            core.PhaseChangeAttack = 2;
            core.phaseAttacks = phases.Select(p => new AttackPhase { attackIndices = p.ToList() }).ToArray();
            core.load = Level.End("Shenandoah", new Vector3(8, 0, 0), true);
            var hitbox = Child<BossHitbox>(boss, "Hitbox");
            // In world space the hitbox sits at (2.59, 0.5, 0), the boss position plus this
            // offset. Shoot places its bullets there.
            hitbox.transform.localPosition = new Vector3(4, -0.5f, 0);
            hitbox.core = core;
            hitbox.tag = "Enemy";
            hitbox.gameObject.AddComponent<BoxCollider>().isTrigger = true;

            var events = boss.AddComponent<DefenderEvents>();
            events.animator = core.animator;
            // Each move takes 0.2 s, so the 12 frames of 0.02 s (0.24 s) that B2 runs after a
            // start are enough to finish it.
            events.moveDuration = 0.2f;
            events.leftCarSpawner = new GameObject("Left Spawner");
            events.rightCarSpawner = new GameObject("Right Spawner");
            events.normalCar = car;
            events.leftSideWarning = Child<RawImage>(boss, "Left Warning");
            events.rightSideWarning = Child<RawImage>(boss, "Right Warning");
            events.leftSideWarning.gameObject.SetActive(false);
            events.rightSideWarning.gameObject.SetActive(false);
            events.numOfFlash = 2;
            // Each flash lasts 0.1 s, so B2 sees the warning clear after 6 frames (0.12 s).
            events.flashLength = 0.1f;
            events.enemyTypes = enemies;
            events.enemySpawnPoint = new GameObject("Enemy Spawn").transform;
            // B2 expects exactly two enemies from one SpawnEnemies call.
            events.EnemyCount = 2;
        });
        return core;
    }

    // A bullet of that damage fired into the boss's hitbox; it hits on the next frame.
    static void Shoot(BossCore core, int damage)
    {
        var bullet = new GameObject("Bullet");
        bullet.transform.position = core.GetComponentInChildren<BossHitbox>().transform.position;
        bullet.AddComponent<SphereCollider>().isTrigger = true;
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<MeshRenderer>();
        var behavior = bullet.AddComponent<BulletBehavior>();
        behavior.bulletType = ScriptableObject.CreateInstance<Bullet>();
        behavior.bulletType.bulletDamage = damage;
        behavior.SWPS = ScriptableObject.CreateInstance<SpecialWeaponPointsScriptable>();
        // The trigger contact only happens on a step, so the damage has landed when this returns.
        EngineHost.Step();
    }

    // The scrapped Starship Defender script: each wait and attack takes 0.1 s.
    static StarshipDefenderAttacks Starship(StarshipDefenderAttacks.BossPhases phase)
    {
        var car = Prefab("Car", typeof(Rigidbody));
        var crate = Prefab("Crate", typeof(Rigidbody));
        var ball = Prefab("Ball");
        StarshipDefenderAttacks boss = null;
        EngineHost.Build(() =>
        {
            boss = new GameObject("Starship Defender").AddComponent<StarshipDefenderAttacks>();
            boss.currentPhase = phase;
            boss.waitTime = 0.1f;
            boss.uiTimeUp = 0.1f;
            // B4 checks that cars leave at +20 from the left spawner and at -20 from the right.
            boss.carVelocity = 20;
            boss.normalCar = car;
            boss.leftCarSpawner = new GameObject("Left Spawner");
            boss.rightCarSpawner = new GameObject("Right Spawner");
            boss.leftSideWarning = Child<Image>(boss.gameObject, "Left Warning");
            boss.rightSideWarning = Child<Image>(boss.gameObject, "Right Warning");
            boss.objectsToDrop = new List<GameObject> { crate };
            boss.spawnLocations = new List<Transform>();
            // There are two drop points, at x -3 and x 3, so each "EnemyDrop" log is matched by
            // exactly two crates.
            foreach (int x in new[] { -3, 3 })
            {
                boss.spawnLocations.Add(new GameObject("Drop " + x).transform);
                boss.spawnLocations.Last().position = new Vector3(x, 5, 0);
            }
            boss.spawnableEnemies = new List<GameObject> { ball };
        });
        return boss;
    }

    // Runs the frames and gives every attack the boss was in.
    static T[] Attacking<T>(System.Func<T> attack, int frames, System.Action each = null)
    {
        // A set keeps each attack once. Sorting gives enum order, so the expected arrays list
        // attacks in that order, not in the order they were played.
        var seen = new HashSet<T>();
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step();
            seen.Add(attack());
            each?.Invoke();
        }
        return seen.OrderBy(a => a).ToArray();
    }

    static GameObject[] All(string name) => Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToArray();

    [Fact]
    public void B1_BossCore()
    {
        var manager = Arena();
        // 120 health over two phases puts the change at 60. Phase one plays only HitAndRun and
        // phase two only ObjectDrop.
        var core = Boss(120, 0.1f, new[] { 0 }, new[] { 3 });
        var played = core.animator.Triggers;
        var logs = new List<string>();
        Application.logMessageReceived += (m, s, t) => logs.Add(m);
        var fire = Rig.Keys[0][4];
        EngineHost.Step();
        EngineHost.Press(fire);
        for (int i = 0; i < 100 && core.currentHealth > 60; i++) EngineHost.Step();
        Assert.Equal(new[] { "LittleStomp", "HitAndRun" }, played.Distinct());
        EngineHost.Release(fire);
        played.Clear();
        EngineHost.Steps(20);
        // The loop stops at 60 or below. The 20 idle frames must not finish the boss, so it stays
        // in phase two.
        Assert.InRange(core.currentHealth, 1, 60);
        Assert.Equal("LittleStomp", played[0]);
        Assert.All(played.Skip(1), t => Assert.Equal("ObjectDrop", t));

        EngineHost.Press(fire);
        for (int i = 0; i < 100 && core.currentHealth > 0; i++) EngineHost.Step();
        // Bullets still in flight after the kill do not end the level again.
        EngineHost.Release(fire);
        // "Boss is dead! " is logged only once, even though this bullet lands after the kill.
        Shoot(core, 10);
        Assert.Single(logs, m => m == "Boss is dead! ");
        Assert.True(manager.GetPlayerByIndex(0).GetComponentInChildren<PlayerController>().deactivated);
        var results = core.load.GetComponentInChildren<resultsScreen>();
        Assert.StartsWith("Time: 0:", results.currentTimeText.text);
        Assert.Equal("Player 1: 0", results.player1Text.text);
        played.Clear();
        // 110 frames (2.2 s) after death must produce no attack trigger.
        EngineHost.Steps(110);
        Assert.Empty(played);
        Assert.True(results.canvas.activeSelf);
        Assert.Null(GameObject.Find("Mid-Game UI"));
    }

    [Fact]
    public void B2_DefenderEvents()
    {
        // A 5 s attack delay is longer than all the frames this test runs (about 170 × 0.02 s =
        // 3.4 s). Because of that, only the calls made here trigger attacks after the first
        // LittleStomp.
        var core = Boss(100, 5, new[] { 0, 1, 2, 3, 4, 5 });
        var events = core.GetComponent<DefenderEvents>();
        var played = core.animator.Triggers;
        var boss = core.transform;
        EngineHost.Step();
        Assert.Equal("LittleStomp", played.Single());
        // Already in the middle, the big stomp stomps at once; the little stomp after it still moves.
        events.BigStompStart();
        events.LittleStompStart();
        events.BigStompStart();
        EngineHost.Steps(12);
        Assert.Contains(boss.position.x, new[] { -4.1f, 0.96f });
        events.BigStompStart();
        EngineHost.Steps(12);
        Assert.Equal(-1.41f, boss.position.x);
        Assert.Equal(new[] { "TriggerBigStomp", "TriggerLittleStomp", "TriggerBigStomp" }, played.Skip(1));

        events.HitAndRunStart();
        var warning = new[] { events.leftSideWarning, events.rightSideWarning }.Single(w => w.gameObject.activeSelf);
        Assert.Equal(Color.red, warning.color);
        EngineHost.Steps(6);
        Assert.Equal(Color.clear, warning.color);
        EngineHost.Steps(24);
        Assert.Null(Object.FindFirstObjectByType<CarBehavior>());
        // The car only appears after both flashes, between frame 31 and frame 35 of the run.
        EngineHost.Steps(5);
        Assert.False(warning.gameObject.activeSelf);
        var car = Object.FindFirstObjectByType<CarBehavior>();
        bool left = warning == events.leftSideWarning;
        Assert.Same((left ? events.leftCarSpawner : events.rightCarSpawner).transform, car.transform.parent);
        // The left spawner sends the car right (+15) and the right spawner sends it left (-15).
        Assert.Equal(left ? 15 : -15, car.speed);
        float x = car.transform.position.x;
        EngineHost.Step();
        // One step is 0.02 s, so the car moves speed × 0.02 per frame.
        Assert.Equal(x + car.speed * 0.02f, car.transform.position.x, 0.001f);
        EngineHost.Steps(26);
        // With carDestroyTime 0.5 s (25 frames), the car is gone after 27 frames. Unity's ==
        // reports a destroyed object as null.
        Assert.True(car == null);

        events.SpawnEnemiesStart();
        EngineHost.Steps(12);
        Assert.Equal(0.96f, boss.position.x);
        Assert.Equal(new[] { "Ball(Clone)" }, events.enemySpawnPoint.Cast<Transform>().Select(e => e.name));
        EngineHost.Steps(38);
        // With EnemyCount 2, the second enemy arrives some frames after the first, not together
        // with it.
        Assert.Equal(2, events.enemySpawnPoint.childCount);

        events.StartObjectDrop();
        EngineHost.Steps(12);
        Assert.Contains(boss.position.x, new[] { -4.1f, -1.41f });
        events.SpawnTurretStart();
        EngineHost.Steps(12);
        Assert.Equal(0.96f, boss.position.x);
        Assert.Equal("Turret(Clone)", events.enemySpawnPoint.GetChild(2).name);
        // Spawning again where it stands spawns at once; the next stomp still moves the boss.
        events.SpawnEnemiesStart();
        Assert.Equal("Ball(Clone)", events.enemySpawnPoint.GetChild(events.enemySpawnPoint.childCount - 1).name);
        events.LittleStompStart();
        EngineHost.Steps(12);
        Assert.NotEqual(0.96f, boss.position.x);
    }

    [Fact]
    public void B3_DropCar()
    {
        ObjectDropCarClear car = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Drop Car", typeof(Rigidbody));
            car = go.AddComponent<ObjectDropCarClear>();
        });
        EngineHost.Step();
        // The drop car runs twice, so it must start again cleanly after it has deactivated itself.
        for (int use = 0; use < 2; use++)
        {
            car.gameObject.SetActive(true);
            car.startWait();
            float x = car.transform.position.x;
            EngineHost.Steps(24);
            // For 24 frames (0.48 s) after startWait, the car does not move.
            Assert.Equal(x, car.transform.position.x);
            EngineHost.Steps(205);
            Assert.False(car.gameObject.activeSelf);
            Assert.False(car.GetComponent<Rigidbody>().useGravity);
            // After the run, the car has moved 8 along x, its gravity is off and its
            // carDestroyTime has become 4.
            Assert.Equal(x + 8, car.transform.position.x, 0.1f);
            Assert.Equal(4, car.carDestroyTime);
        }
    }

    [Fact]
    public void B4_StarshipDefender()
    {
        var boss = Starship(StarshipDefenderAttacks.BossPhases.PhaseOne);
        var logs = new List<string>();
        Application.logMessageReceived += (m, s, t) => logs.Add(m);
        bool warned = false;
        int left = 0, right = 0, side = 0;
        var seen = Attacking(() => boss.currentAttack, 300, () =>
        {
            // Each car leaves from the side warned before it (1 left, 2 right).
            int l = boss.leftCarSpawner.transform.childCount, r = boss.rightCarSpawner.transform.childCount;
            // A new car must come out on the side warned before it: side 1 is the left spawner,
            // side 2 the right.
            if (l + r > left + right) { Assert.Equal(l > left ? 1 : 2, side); side = 0; }
            (left, right) = (l, r);
            side = boss.leftSideWarning.color == Color.red ? 1 : boss.rightSideWarning.color == Color.red ? 2 : side;
            warned |= side != 0;
        });
        Assert.Equal(new[] { Attack.Idle, Attack.MiniStomp, Attack.HitandRun, Attack.DropEnemies }, seen);
        Assert.True(warned);
        var cars = All("Car(Clone)");
        Assert.NotEmpty(cars);
        Assert.All(cars, c => Assert.Equal(c.transform.parent.name == "Left Spawner" ? 20 : -20, c.GetComponent<Rigidbody>().velocity.x));
        var crates = All("Crate(Clone)");
        Assert.Equal(2 * logs.Count(m => m == "EnemyDrop"), crates.Length);
        Assert.All(crates, c => Assert.True(c.transform.parent == null && c.GetComponent<Rigidbody>().useGravity));
        Assert.Equal(new[] { -3f, 3 }, crates.Select(c => c.transform.position.x).Distinct().Order());
        Assert.Empty(All("Ball(Clone)"));

        foreach (var (attack, log) in new[] { (Attack.Clear, "Clear called"), (Attack.BigStomp, "Big Stomp Called") })
        {
            EngineHost.Steps(30);
            boss.currentAttack = attack;
            // Forcing an attack with 0.1 s left means it must run once within 6 frames (0.12 s)
            // and then fall back to Idle.
            boss.secondsLeftToWait = 0.1f;
            logs.Clear();
            EngineHost.Steps(6);
            Assert.Equal(log, logs.Single());
            Assert.Equal(Attack.Idle, boss.currentAttack);
        }
    }

    [Fact]
    public void B5_StardustDestroyer()
    {
        var lives = Arena().GetPlayerByIndex(0).GetComponentInChildren<LivePlayerData>();
        // The new player must lose its invincibility first, or the hits counted below would not
        // cost lives.
        Assert.True(EngineHost.RunUntil(() => !lives.invincible, 3));
        var missile = Prefab("Missile", typeof(Rigidbody));
        var shell = Prefab("Shell", typeof(Rigidbody));
        StardustDestroyerAttacks boss = null;
        EngineHost.Build(() =>
        {
            boss = new GameObject("Stardust Destroyer", typeof(LineRenderer)).AddComponent<StardustDestroyerAttacks>();
            boss.transform.position = new Vector3(3, 0.25f, 0);
            boss.waitTime = 0.1f;
            boss.missle = missile;
            boss.missleSpawnPoint = new GameObject("Missile Bay").transform;
            boss.missleAmount = 2;
            boss.missleSpeed = 1;
            boss.bulletPrefab = shell;
            boss.bulletSpawnPoint = new GameObject("Chin Gun").transform;
            boss.bulletSpawnPoint.position = new Vector3(3, 1, 0);
            boss.laserTimeUp = 0.02f;
            boss.maxDistance = 10;
            boss.startPoint = boss.transform;
            boss.endPoint = new GameObject("Beam End").transform;
            // The beam end, at x -5, lies past the player at x -2.
            boss.endPoint.position = new Vector3(-5, 0.25f, 0);
            // A trigger on the beam's way to the player does not shield it.
            var zone = new GameObject("Zone").AddComponent<BoxCollider>();
            zone.isTrigger = true;
            // The zone stands between the boss (x 3) and the player (x -2).
            zone.transform.position = new Vector3(1, 0.25f, 0);
        });
        var logs = new List<string>();
        Application.logMessageReceived += (m, s, t) => logs.Add(t + " " + m);
        // The chin gun aims for 0.45 s before its first shell and waits 0.5 s after each, over the frames.
        float aimed = 0;
        int shots = 0, calls = 0;
        void Each()
        {
            int now = boss.bulletSpawnPoint.childCount, c = logs.Count(l => l == "Log Chin Gun Called");
            if (c > calls) aimed = Time.time;
            // Shells must come one at a time, at least 0.45 s after the last call or the last
            // shell.
            if (now > shots) { Assert.Equal(shots + 1, now); Assert.True(Time.time - aimed >= 0.45f); aimed = Time.time; }
            (shots, calls) = (now, c);
        }
        Assert.Equal(new[] { Dust.Idle, Dust.MissleSwarm, Dust.ChinGun }, Attacking(() => boss.currentAttack, 200, Each));
        Assert.Equal(3, lives.lives);
        // The beam reaches maxDistance and no further.
        boss.maxDistance = 4;
        boss.LightRay();
        Assert.Equal(3, lives.lives);
        boss.maxDistance = 10;
        boss.currentPhase = StardustDestroyerAttacks.BossPhase.PhaseTwo;
        Assert.Equal(new[] { Dust.Idle, Dust.MissleSwarm, Dust.ChinGun, Dust.BeamLaser }, Attacking(() => boss.currentAttack, 600, Each));

        Assert.DoesNotContain(logs, l => l.StartsWith("Error"));
        // This waits until no attack is in progress, so the spawned objects counted below are
        // complete.
        for (int i = 0; i < 100 && boss.currentAttack != Dust.Idle; i++) EngineHost.Step();
        // Every missile of a swarm is sent towards the player (at x -2).
        Assert.NotEmpty(boss.missleSpawnPoint);
        Assert.All(boss.missleSpawnPoint.Cast<Transform>(), m => Assert.True(m.GetComponent<Rigidbody>().velocity.x < 0));
        var shells = boss.bulletSpawnPoint.Cast<Transform>().ToArray();
        // Each chin gun call fires exactly two shells.
        Assert.Equal(2 * logs.Count(l => l == "Log Chin Gun Called"), shells.Length);
        Assert.All(shells, b => Assert.True(b.GetComponent<Rigidbody>().velocity.x < 0));
        Assert.True(lives.lives < 3);
        var line = boss.GetComponent<LineRenderer>();
        Assert.Equal(0.2f, line.startWidth);
        Assert.Equal(boss.endPoint.position, line.GetPosition(1));
    }

    [Fact]
    public void BossCore_NoRepeatUnlessAlone_AndPhaseThresholds()
    {
        // 91 health over three phases gives 30 per phase, with 1 left over. The phases change at
        // 61 and at 31.
        var core = Boss(91, 0.1f, new[] { 2, 0 }, new[] { 3 }, new[] { 4, 5 });
        var played = core.animator.Triggers;
        EngineHost.Steps(50);
        Assert.True(played.Count >= 8);
        // With two attacks in a phase, no attack repeats, so LittleStomp and HitAndRun alternate.
        Assert.All(played, (t, i) => Assert.Equal(i % 2 == 0 ? "LittleStomp" : "HitAndRun", t));

        Shoot(core, 30);
        played.Clear();
        EngineHost.Steps(30);
        Assert.Equal("LittleStomp", played[0]);
        // ObjectDrop is the only attack of phase two, so it may repeat.
        Assert.All(played.Skip(1), t => Assert.Equal("ObjectDrop", t));

        // 61 - 29 = 32 is still above 31, so phase two goes on.
        Shoot(core, 29);
        played.Clear();
        EngineHost.Steps(30);
        Assert.All(played, t => Assert.Equal("ObjectDrop", t));

        Shoot(core, 1);
        played.Clear();
        EngineHost.Steps(50);
        Assert.Equal("LittleStomp", played[0]);
        Assert.All(played.Skip(1), t => Assert.Contains(t, new[] { "SpawnEnemies", "SpawnTurret" }));
        // From the second spawn on, no attack is the same as the one just before it.
        Assert.All(played.Skip(2), (t, i) => Assert.NotEqual(played[i + 1], t));

        // At 1 health, the remainder of 91 / 3, the last phase still plays.
        Shoot(core, 30);
        played.Clear();
        EngineHost.Steps(20);
        Assert.NotEmpty(played);
        Assert.All(played, t => Assert.Contains(t, new[] { "SpawnEnemies", "SpawnTurret" }));
    }

    [Fact]
    public void Starship_PhaseRanges_AndEnemyDrop()
    {
        var boss = Starship(StarshipDefenderAttacks.BossPhases.PhaseTwo);
        Assert.Equal(new[] { Attack.Idle, Attack.HitandRun, Attack.DropEnemies, Attack.Turret }, Attacking(() => boss.currentAttack, 300));
        Assert.NotEmpty(All("Crate(Clone)"));
        Assert.Empty(All("Ball(Clone)"));

        var errors = new List<string>();
        // Only warnings and errors are collected; plain logs are ignored.
        Application.logMessageReceived += (m, s, t) => { if (t != LogType.Log) errors.Add(m); };
        boss.currentPhase = StarshipDefenderAttacks.BossPhases.PhaseThree;
        boss.randomEnemyCount = true;
        var counts = new HashSet<int>();
        int balls = 0;
        var seen = Attacking(() => boss.currentAttack, 600, () =>
        {
            var now = All("Ball(Clone)");
            if (now.Length == balls) return;
            counts.Add(now.Length - balls);
            Assert.Equal(boss.enemiesPerAttack, now.Length - balls);
            for (int i = 0; i < now.Length - balls; i++)
                Assert.Equal(new Vector3(0.25f + i * 0.5f, 0.8f, 0), now[balls + i].transform.position);
            balls = now.Length;
        });
        Assert.Equal(new[] { Attack.Idle, Attack.MiniStomp, Attack.HitandRun, Attack.DropEnemies }, seen);
        // With randomEnemyCount, 600 frames must show every drop size from 1 to 4.
        Assert.Equal(new[] { 1, 2, 3, 4 }, counts.OrderBy(c => c));
        Assert.Empty(errors);
    }
}
