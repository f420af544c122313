/*
 * Drives players, weapons, specials and enemies through EngineHost frames and checks ammo,
 * bullets, scores, meters, sounds, lives and enemy movement. Level builds the audio, a floor and a
 * PlayerManager with one class, seats player 0 and returns its body; Seat adds more players the
 * same way. Enemies come from Enemies.Prefab with per-test settings. Until, Tap and Special wrap
 * common frame patterns, and the log list gathers every Unity log message after Level so tests can
 * check what the game printed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Attack = UniversalEnemy.AttackType;
using Object = UnityEngine.Object;

public class WeaponsTests
{
    /// <summary>
    /// A new instance per test means a reset world, a null manager and an empty log before every
    /// test.
    /// </summary>
    public WeaponsTests() => EngineHost.Reset();

    /// <summary>
    /// These are indices into a seat's key row; P1 and P2 are the rows for seats 0 and 1. Key index
    /// 0 is used in W2_Bullets, after which a shot climbs above y 50.
    /// </summary>
    const int Left = 2, Right = 3, Fire = 4, Jump = 5;
    static readonly KeyCode[] P1 = Rig.Keys[0], P2 = Rig.Keys[1];
    PlayerManager manager;
    readonly List<string> log = new List<string>();

    // A level: the sounds, the rig at the origin, a floor (top at y 0) and player 0 of class T; gives its body.
    GameObject Level<T>(string floor = "Ground") where T : SpecialWeapon
    {
        // One class array feeds both the tracker and the first seat, so player 0 gets the same
        // Hero class the manager was built with.
        var classes = new[] { Rig.Class(Rig.PlayerClass<T>("Hero")) };
        EngineHost.Build(() =>
        {
            Rig.Audio();
            manager = Rig.Tracker(classes);
            // The tag defaults to Ground; the grenade distance test passes Untagged instead. The
            // 200 by 4 box covers the x range the tests use.
            var ground = new GameObject("Floor") { tag = floor };
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 4);
        });
        // This handler catches every message from here on, including what seating the player
        // prints.
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
        EngineHost.Step();
        return Seat<T>(0, classes[0]);
    }

    GameObject Seat<T>(int seat, Classes? entry = null) where T : SpecialWeapon
    {
        // Without an entry, a new class of T named after the seat is made. One frame lets the
        // player spawn, and the body is the player object's first child.
        manager.AddPlayer(seat, entry ?? Rig.Class(Rig.PlayerClass<T>("Seat" + seat)));
        EngineHost.Step();
        return manager.GetPlayerByIndex(seat).transform.GetChild(0).gameObject;
    }

    // An enemy from the example's prefab, facing -x.
    static UniversalEnemy Enemy(float x, float y, Attack attack, params (string, object)[] settings)
        => Object.Instantiate(Enemies.Prefab(attack, settings), new Vector3(x, y, 0), Quaternion.Euler(0, -90, 0))
            .GetComponent<UniversalEnemy>();

    /// <summary>
    /// Steps until the condition holds or the frame budget runs out, then checks once more. True
    /// therefore means the condition held within the budget, 300 frames by default.
    /// </summary>
    static bool Until(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
        return done();
    }

    /// <summary>
    /// Press and release each get their own frame, so code that watches for either a press or a
    /// release sees both.
    /// </summary>
    static void Tap(params KeyCode[] keys)
    {
        EngineHost.Press(keys);
        EngineHost.Step();
        EngineHost.Release(keys);
        EngineHost.Step();
    }

    // Fills the meter, then presses fire and jump together (no shot leaves).
    static void Special(GameObject body)
    {
        // Ten points is the meter maximum, as W3 shows with maxValue 10, so this fills it.
        body.GetComponent<SpecialWeaponPoints>().SWPS.currentPoints = 10;
        EngineHost.Step();
        Tap(P1[Fire], P1[Jump]);
    }

    /// <summary>
    /// Counts PlayOneShot clips on the shared sfx source by name; OneShots does the same on a
    /// component's own AudioSource.
    /// </summary>
    static int Sounds(string name) => AudioManager.Instance.sfxSource.OneShots.Count(c => c.name == name);
    static int OneShots(Component source, string name) => source.GetComponent<AudioSource>().OneShots.Count(c => c.name == name);
    static BulletBehavior[] Bullets() => Object.FindObjectsOfType<BulletBehavior>();
    /// <summary>
    /// Meter tags count from 1, so Meter(1) is seat 0's bar and Meter(2) is seat 1's.
    /// </summary>
    static Slider Meter(int seat) => GameObject.FindGameObjectWithTag("p" + seat + " UI").GetComponent<Slider>();
    static string FillSprite(int seat) => Meter(seat).transform.Find("Border/Fill").GetComponent<Image>().sprite.name;
    static int Lives(GameObject body) => body.GetComponent<LivePlayerData>().lives;

    [Fact]
    public void W1_Fire()
    {
        var gun = Level<Overcharge>().GetComponent<WeaponBehavior>();
        // While fire is held, after two frames exactly one bullet exists. It was fired by seat 0
        // and moves at 20 along +x.
        EngineHost.Press(P1[Fire]);
        EngineHost.Steps(2);
        var first = Assert.Single(Bullets());
        Assert.Equal(0, first.firedByIndex);
        Assert.Equal(0, Vector3.Distance(new Vector3(20, 0, 0), first.GetComponent<Rigidbody>().velocity), 3);

        // Fifty frames of holding give 9 to 11 bullets. Each one takes a round from the 30, plays
        // the muzzle flash once and plays the rifle sound once.
        EngineHost.Steps(48);
        int shots = Bullets().Length;
        Assert.InRange(shots, 9, 11);
        Assert.Equal(30 - shots, gun.ammoCount);
        Assert.Equal(shots, gun.muzzleFlash.playCount);
        Assert.Equal(shots, Sounds(Rig.RifleShot));

        // Once empty, ammo stays at zero for 49 to 51 frames, and the rifle sounds total exactly
        // the 30 rounds.
        Assert.True(Until(() => gun.ammoCount == 0));
        int frames = 0;
        while (gun.ammoCount == 0 && frames < 200) { EngineHost.Step(); frames++; }
        Assert.InRange(frames, 49, 51);
        Assert.Equal(30, Sounds(Rig.RifleShot));
    }

    [Fact]
    public void W1_ReloadOnlyOnEmptyAndWithoutHoldingFire()
    {
        var gun = Level<Overcharge>().GetComponent<WeaponBehavior>();
        // One tap fires one round, and a hundred idle frames do not reload a partly used magazine:
        // ammo stays at 29.
        Tap(P1[Fire]);
        EngineHost.Steps(100);
        Assert.Equal(29, gun.ammoCount);

        // Held until empty and then released, the gun is still reloading 45 frames later and full
        // by 51, with no shot beyond the 30.
        EngineHost.Press(P1[Fire]);
        Assert.True(Until(() => gun.ammoCount == 0));
        EngineHost.Release(P1[Fire]);
        EngineHost.Steps(45);
        Assert.True(gun.isReloading);
        EngineHost.Steps(6);
        Assert.Equal(30, gun.ammoCount);
        Assert.False(gun.isReloading);
        Assert.Equal(30, Sounds(Rig.RifleShot));
    }

    [Fact]
    public void W1_TheShotgunSoundsOnThePressOnly()
    {
        var gun = Level<DragonBreatheShotgunBehavour>().GetComponent<WeaponBehavior>();
        // Holding fire for 55 frames uses three of six shells but plays the shotgun sound once. A
        // separate tap adds one shell and one sound.
        EngineHost.Press(P1[Fire]);
        EngineHost.Steps(55);
        EngineHost.Release(P1[Fire]);
        EngineHost.Steps(30);
        Assert.Equal(3, 6 - gun.ammoCount);
        Assert.Equal(1, Sounds(Rig.ShotgunShot));
        Tap(P1[Fire]);
        Assert.Equal(4, 6 - gun.ammoCount);
        Assert.Equal(2, Sounds(Rig.ShotgunShot));
    }

    [Fact]
    public void W2_Bullets()
    {
        var body = Level<Overcharge>();
        // The enemy has 10 health at x 1, and a Ground-tagged rock sits at x 3. In order the three
        // shots hit the enemy, kill it, then hit the rock.
        var enemy = Enemy(1, 0.5f, Attack.NONE, ("health", 10f));
        var wall = new GameObject("Rock") { tag = "Ground" };
        wall.transform.position = new Vector3(3, 0.5f, 0);
        wall.AddComponent<BoxCollider>();
        var points = body.GetComponent<SpecialWeaponPoints>().SWPS;

        foreach (var target in new[] { "enemy", "kill", "ground" })
        {
            Tap(P1[Fire]);
            var bullet = Bullets().Last();
            // On any hit the bullet hides its mesh and stops at once. It still exists four frames
            // later and is gone two frames after that.
            Assert.True(Until(() => !bullet.GetComponent<MeshRenderer>().enabled, 20));
            Assert.Equal(Vector3.zero, bullet.GetComponent<Rigidbody>().velocity);
            EngineHost.Steps(4);
            Assert.True(bullet != null);
            EngineHost.Steps(2);
            Assert.True(bullet == null);
            Assert.Equal(target == "enemy", enemy != null);
        }
        // The two enemy hits give two meter points and the rock gives none. The kill adds 10 to
        // seat 0's score.
        Assert.Equal(2, points.currentPoints);
        Assert.Equal(10, manager.GetScoreByIndex(0));

        // With key index 0 held before the tap, the bullet goes upward. It is still alive above y
        // 50 after 144 frames and removed within ten more.
        EngineHost.Press(P1[0]);
        EngineHost.Step();
        Tap(P1[Fire]);
        var stray = Bullets().Last();
        EngineHost.Steps(144);
        Assert.True(stray != null && stray.transform.position.y > 50);
        EngineHost.Steps(10);
        Assert.True(stray == null);
    }

    [Fact]
    public void W2_AnEnemyWithoutDamageScriptStillGivesPoints()
    {
        var body = Level<Overcharge>();
        // The object is tagged Enemy but has no UniversalEnemy. The bullet still stops on it, logs
        // the missing script and gives one point.
        var dummy = new GameObject("Dummy") { tag = "Enemy" };
        dummy.transform.position = new Vector3(1, 0.5f, 0);
        dummy.AddComponent<BoxCollider>();
        Tap(P1[Fire]);
        var bullet = Bullets().Last();
        Assert.True(Until(() => !bullet.GetComponent<MeshRenderer>().enabled, 20));
        Assert.Contains(log, m => m.StartsWith("Dummy has no UniversalEnemy script attached"));
        // Stopped, it hurts no enemy that comes into it.
        dummy.SetActive(false);
        // With the dummy inactive, the new enemy is the only thing at the stopped bullet. It
        // survives a frame and the point count stays at 1.
        var late = Enemy(bullet.transform.position.x, 0.5f, Attack.NONE);
        EngineHost.Step();
        Assert.True(late != null);
        Assert.Equal(1, body.GetComponent<SpecialWeaponPoints>().SWPS.currentPoints);
    }

    [Fact]
    public void W3_SpecialMeter()
    {
        var body = Level<Overcharge>();
        // With 1000 health the enemy stays alive, so every held-fire shot earns a point.
        Enemy(1, 0.5f, Attack.NONE, ("health", 1000f));
        var points = body.GetComponent<SpecialWeaponPoints>().SWPS;
        Assert.Equal(10, Meter(1).maxValue);

        EngineHost.Press(P1[Fire]);
        // At 5 points the bar reads 5 a frame later with the plain fill sprite. At 12 it reads 10,
        // clamped to the maximum, with the full sprite.
        Assert.True(Until(() => points.currentPoints == 5));
        EngineHost.Step();
        Assert.Equal(5, Meter(1).value);
        Assert.Equal("p1_Special_Bar", FillSprite(1));
        Assert.True(Until(() => points.currentPoints == 12));
        EngineHost.Step();
        Assert.Equal(10, Meter(1).value);
        Assert.Equal("p1_Special_Full", FillSprite(1));

        // Fire is released, then held again while jump is tapped. This also calls the special,
        // emptying the bar and back to the plain sprite.
        EngineHost.Release(P1[Fire]);
        EngineHost.Steps(10);
        EngineHost.Press(P1[Fire]);
        EngineHost.Step();
        Tap(P1[Jump]);
        Assert.Contains("Called Special Weapons", log);
        Assert.Equal(0, Meter(1).value);
        Assert.Equal("p1_Special_Bar", FillSprite(1));
        Assert.True(body.GetComponent<Overcharge>().isOvercharged);
    }

    [Fact]
    public void W3_EachSeatHasItsMeterAndNoSpecialWithoutPoints()
    {
        Level<Overcharge>();
        var second = Seat<Overcharge>(1);
        // Seat 1 has no points, so fire plus jump calls no special.
        Tap(P2[Fire], P2[Jump]);
        Assert.DoesNotContain("Called Special Weapons", log);
        Assert.False(second.GetComponent<Overcharge>().isOvercharged);

        // Twenty-five points on seat 1 fill Meter 2 to its maximum of 10, while seat 0's bar stays
        // at 0.
        second.GetComponent<SpecialWeaponPoints>().SWPS.currentPoints = 25;
        EngineHost.Step();
        Assert.Equal(10, Meter(2).value);
        Assert.Equal("p2_Special_Full", FillSprite(2));
        Assert.Equal(0, Meter(1).value);
    }

    [Fact]
    public void W4_Overcharge()
    {
        var body = Level<Overcharge>();
        var weapon = body.GetComponent<WeaponBehavior>().weaponType;
        var special = body.GetComponent<Overcharge>();
        // Using the special spends the points, takes fire rate from 10 to 20 and reload from 1 to
        // 0.5 on the weapon's weaponType, and plays Overcharge once.
        Special(body);
        Assert.False(body.GetComponent<SpecialWeaponPoints>().hasEnough);
        Assert.True(special.isOvercharged);
        Assert.Equal((20f, 0.5f), (weapon.fireRate, weapon.reloadTime));
        Assert.Equal(1, OneShots(special, "Overcharge"));

        // The effect still holds after 240 frames and is gone by 255. The values return to 10 and
        // 1 and Normal Rate plays once.
        EngineHost.Steps(240);
        Assert.True(special.isOvercharged);
        EngineHost.Steps(15);
        Assert.False(special.isOvercharged);
        Assert.Equal((10f, 1f), (weapon.fireRate, weapon.reloadTime));
        Assert.Equal(1, OneShots(special, "Normal Rate"));

        // With fireRateMultiplier set to 0, the same cycle still ends back at 10 and 1.
        special.fireRateMultiplier = 0;
        Special(body);
        EngineHost.Steps(260);
        Assert.Equal((10f, 1f), (weapon.fireRate, weapon.reloadTime));
    }

    [Fact]
    public void W4_TouchingAnEnemyRestoresTheWeapon()
    {
        var body = Level<Overcharge>();
        var weapon = body.GetComponent<WeaponBehavior>().weaponType;
        var special = body.GetComponent<Overcharge>();
        Enemy(-1.2f, 0.5f, Attack.NONE);
        Special(body);
        Assert.Equal(20f, weapon.fireRate);

        // With the enemy at x -1.2 and Right held, the overcharge ends within 30 frames, long
        // before its timer. The values are back at 10 and 1 and Normal Rate plays once.
        EngineHost.Press(P1[Right]);
        Assert.True(Until(() => !special.isOvercharged, 30));
        Assert.Equal((10f, 1f), (weapon.fireRate, weapon.reloadTime));
        Assert.Equal(1, OneShots(special, "Normal Rate"));
    }

    [Fact]
    public void W5_DragonBreath()
    {
        var body = Level<DragonBreatheShotgunBehavour>();
        // One enemy is at x 2 on the floor, one raised to y 1.7 at x 3, and one at x -1.2 behind
        // the player. One use kills all three for 30 points, 10 each, and spawns no bullet.
        var ahead = Enemy(2, 0.5f, Attack.NONE, ("health", 10f));
        var above = Enemy(3, 1.7f, Attack.NONE, ("health", 20f));
        var close = Enemy(-1.2f, 0.5f, Attack.NONE);
        var special = body.GetComponent<DragonBreatheShotgunBehavour>();
        EngineHost.Steps(10);
        Special(body);
        Assert.True(ahead == null && above == null && close == null);
        Assert.Equal(30, manager.GetScoreByIndex(0));
        Assert.Equal(1, OneShots(special, "Dragon Breath"));
        Assert.Equal(0, Meter(1).value);
        Assert.Empty(Bullets());
    }

    [Fact]
    public void W6_PiercingSniper()
    {
        var body = Level<PiercingSniperBehavour>();
        // The near and far enemies lie on the firing line at y 0.5. The aside one is at x 1 but y
        // 1.7. One shot kills both in-line enemies for 20 points and spares the raised one.
        var near = Enemy(0, 0.5f, Attack.NONE, ("health", 10f));
        var far = Enemy(2, 0.5f, Attack.NONE, ("health", 10f));
        var aside = Enemy(1, 1.7f, Attack.NONE, ("health", 10f));
        Special(body);
        Assert.True(near == null && far == null && aside != null);
        Assert.Equal(20, manager.GetScoreByIndex(0));
        // The body's particle system plays once, and "Used Piercing" is logged.
        Assert.Equal(1, body.GetComponent<ParticleSystem>().playCount);
        Assert.Equal(1, OneShots(body.GetComponent<PiercingSniperBehavour>(), "Piercing Shot"));
        Assert.Contains("Used Piercing", log);
        Assert.Equal(0, Meter(1).value);
    }

    [Fact]
    public void W7_Grenade()
    {
        var body = Level<PlayerGrenade>();
        var special = body.GetComponent<PlayerGrenade>();
        Special(body);
        // The thrown grenade has no parent and belongs to seat 0. Its velocity has vy/vx equal to
        // 1 to one decimal, so it leaves at 45 degrees.
        var grenade = GameObject.Find("Grenade(Clone)");
        Assert.Null(grenade.transform.parent);
        Assert.Equal(0, grenade.GetComponent<GrenadeBehavour>().firedByIndex);
        var v = grenade.GetComponent<Rigidbody>().velocity;
        Assert.Equal(1, v.y / v.x, 1);
        Assert.Equal(1, OneShots(special, "Grenade Throw"));
        Assert.Equal(0, Meter(1).value);

        // It explodes within 100 frames. This leaves exactly one Grenade Blast particle system,
        // ahead of the player at x > 0, that emitted 100 particles.
        Assert.True(Until(() => grenade == null, 100));
        var blast = GameObject.Find("Grenade Blast(Clone)");
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == blast.name);
        Assert.Equal(100, blast.GetComponent<ParticleSystem>().emitted);
        Assert.True(blast.transform.position.x > 0);
        // The blast object is gone within 38 frames. The Grenade Blast sound is not yet on the
        // special's source then, but it is there 100 frames later.
        EngineHost.Steps(38);
        Assert.True(blast == null);
        Assert.Equal(0, OneShots(special, "Grenade Blast"));
        EngineHost.Steps(100);
        Assert.Equal(1, OneShots(special, "Grenade Blast"));
    }

    [Fact]
    public void W7_GrenadeDamageFallsWithDistance()
    {
        var body = Level<PlayerGrenade>("Untagged");
        // With throwForce 0 the grenade drops where it spawns. The enemies, each with 30 health,
        // stand 1 and 2.3 units past it on x.
        body.GetComponent<PlayerGrenade>().grenade.throwForce = 0;
        Special(body);
        float x = GameObject.Find("Grenade(Clone)").transform.position.x;
        var near = Enemy(x + 1, 0.5f, Attack.NONE, ("health", 30f));
        var far = Enemy(x + 2.3f, 0.5f, Attack.NONE, ("health", 30f));
        // Both enemies are alive after 145 frames. Once the grenade is gone, the near one is dead
        // and the far one lives, scoring 10 and leaving a hurt clip and the blast behind.
        EngineHost.Steps(145);
        Assert.True(near != null && far != null);
        Assert.True(Until(() => GameObject.Find("Grenade(Clone)") == null, 20));
        Assert.True(near == null && far != null);
        Assert.Equal(10, manager.GetScoreByIndex(0));
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip?.name == "SFX_Enemy_Hurt_OneShot");
        Assert.NotNull(GameObject.Find("Grenade Blast(Clone)"));
    }

    [Fact]
    public void W8_EnemyLife()
    {
        Level<Overcharge>();
        // An untagged wall at x 8.6 lies on the path of the enemy, which starts at 10 and faces
        // -x.
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(8.6f, 0.5f, 0);
        var enemy = Enemy(10, 0.5f, Attack.NONE, ("moveType", UniversalEnemy.MoveType.DIRECTIONAL), ("turns", true));
        var model = enemy.transform.GetChild(0).gameObject;
        // With the manager at the origin, 10 units away, the model stays hidden and the enemy does
        // not move.
        EngineHost.Steps(5);
        Assert.False(model.activeSelf);
        Assert.Equal(10, enemy.transform.position.x, 3);

        // With the manager at x 4.1 the enemy wakes. The model shows, Walk is triggered once, and
        // it moves from 10 to 9.8 in ten frames, 0.02 per frame.
        manager.transform.position = new Vector3(4.1f, 0, 0);
        EngineHost.Steps(10);
        Assert.True(model.activeSelf);
        Assert.Equal(new[] { "Walk" }, model.GetComponent<Animator>().Triggers);
        Assert.Equal(9.8f, enemy.transform.position.x, 2);

        // Within 40 frames it turns to face +x. It then covers 0.4 in 20 frames, the same 0.02 per
        // frame.
        Assert.True(Until(() => enemy.transform.forward.x > 0, 40));
        float turnedAt = enemy.transform.position.x;
        EngineHost.Steps(20);
        Assert.Equal(turnedAt + 0.4f, enemy.transform.position.x, 2);

        // At 7.9 units the enemy survives a frame. At 8.1 it is destroyed, so the despawn distance
        // lies between the two.
        manager.transform.position = new Vector3(enemy.transform.position.x + 7.9f, 0, 0);
        EngineHost.Step();
        Assert.True(enemy != null);
        manager.transform.position += new Vector3(0.2f, 0, 0);
        EngineHost.Step();
        Assert.True(enemy == null);
    }

    [Fact]
    public void W8_AsleepEnemiesIgnoreDamageAndMorePlayersDealLess()
    {
        var body = Level<PiercingSniperBehavour>();
        Seat<Overcharge>(1);
        // One enemy has 20 health at x 2 and one has 1 health at x 6.5. It takes two sniper shots
        // to kill the first, and the second survives both, scoring 10 for seat 0 and nothing for
        // seat 1.
        var awake = Enemy(2, 0.5f, Attack.NONE, ("health", 20f));
        var asleep = Enemy(6.5f, 0.5f, Attack.NONE, ("health", 1f));
        EngineHost.Step();
        Special(body);
        Assert.True(awake != null && asleep != null);
        EngineHost.Steps(5);
        Special(body);
        Assert.True(awake == null && asleep != null);
        Assert.Equal((10, 0), (manager.GetScoreByIndex(0), manager.GetScoreByIndex(1)));

        // Woken, it dies to a bullet of seat 1 while seat 1's respawn hides it; the kill still scores for seat 1.
        manager.transform.position = new Vector3(1, 0, 0);
        // The last argument of RunUntil is a time limit, not a frame count. This waits out seat
        // 0's invincibility before it is respawned.
        Assert.True(EngineHost.RunUntil(() => !body.GetComponent<LivePlayerData>().invincible, 3));
        manager.RespawnPlayer(0);
        Assert.True(EngineHost.RunUntil(() => !body.activeInHierarchy, 3));
        var prefab = body.GetComponent<WeaponBehavior>().weaponType.bulletType.bulletPrefab;
        // The bullet is placed right on the enemy, so the hit lands on the next frame. The kill
        // raises index 0's score from 10 to 20.
        Object.Instantiate(prefab, asleep.transform.position, Quaternion.identity).GetComponent<BulletBehavior>().firedByIndex = 0;
        EngineHost.Step();
        Assert.True(asleep == null);
        Assert.Equal(20, manager.GetScoreByIndex(0));
    }

    [Fact]
    public void W9_EnemyShot()
    {
        var body = Level<Overcharge>();
        // One shooter is at -0.5 with a burst of 2 and an offset of -0.35, and a default one is at
        // -3.4. After one frame there are two enemy bullets, both at speed 4.
        Enemy(-0.5f, 0.5f, Attack.SHOOT, ("burstSize", 2), ("bulletOffset", -0.35f));
        Enemy(-3.4f, 0.5f, Attack.SHOOT);
        var clock = Stopwatch.StartNew();
        EngineHost.Step();
        var shots = Object.FindObjectsOfType<SimpleEnemyBullet>();
        Assert.Equal(2, shots.Length);
        Assert.All(shots, s => Assert.Equal(4f, s.speed));
        var stray = shots.Single(s => s.transform.position.x < -3);
        float x = stray.transform.position.x;
        // One more frame moves the far bullet 0.08 along -x; at speed 4 that is a 0.02 step.
        EngineHost.Step();
        Assert.Equal(x - 0.08f, stray.transform.position.x, 3);
        // Each shot plays through its own SFX 3D clone.
        Assert.Equal(2, Object.FindObjectsOfType<AudioSource>().Count(s => s.name == "SFX 3D(Clone)"));

        // The player loses a life while the far bullet still exists, and that bullet is removed
        // later. The stopwatch bounds the whole run at 4.9 to 7 seconds of wall time.
        Assert.True(EngineHost.RunUntil(() => Lives(body) == 2, 4));
        Assert.True(stray != null);
        Assert.True(EngineHost.RunUntil(() => stray == null, 5));
        Assert.InRange(clock.Elapsed.TotalSeconds, 4.9, 7);
    }

    [Fact]
    public void W10_EnemyBlastAndTouch()
    {
        var body = Level<Overcharge>();
        var second = Seat<Overcharge>(1);
        // The blaster at -3.4 has attack range 1, cooldown 0.3 and explosion size 2. The toucher
        // at -0.8 kills on touch.
        var blaster = Enemy(-3.4f, 0.5f, Attack.EXPLODE, ("attackRange", 1f), ("attackCooldown", 0.3f), ("ExplosionSize", 2f));
        var toucher = Enemy(-0.8f, 0.5f, Attack.NONE, ("killOnTouch", true));
        var model = blaster.transform.GetChild(0).gameObject;
        // Five points show as 5 on seat 0's meter once invincibility ends. The blaster's model is
        // idling with a single binky tween.
        body.GetComponent<SpecialWeaponPoints>().SWPS.currentPoints = 5;
        Assert.True(EngineHost.RunUntil(() => !body.GetComponent<LivePlayerData>().invincible, 3));
        Assert.Equal(5, Meter(1).value);
        Assert.Equal("binky", Assert.Single(model.GetComponents<iTween>()).tweenName);

        // With seat 0 moving right and seat 1 left, seat 0 loses a life within the limit and its
        // meter drops to 0.
        EngineHost.Press(P1[Right], P2[Left]);
        Assert.True(EngineHost.RunUntil(() => Lives(body) == 2, 1));
        Assert.Equal(0, Meter(1).value);
        // Before blowing up, the model gains 0.1-time tweens and drops binky. The blast removes
        // the blaster, costs seat 1 a life, logs Boom and plays the sound and particles once, and
        // the toucher survives.
        Assert.True(EngineHost.RunUntil(() => model.GetComponents<iTween>().Any(t => t.time == 0.1f), 1));
        Assert.DoesNotContain(model.GetComponents<iTween>(), t => t.tweenName == "binky");
        Assert.True(EngineHost.RunUntil(() => blaster == null, 1));
        Assert.Equal(2, Lives(second));
        Assert.Contains("Boom", log);
        Assert.Equal(1, Sounds("SFX_Enemy_Detonator_Explosion_OneShot"));
        Assert.Equal(1, GameObject.Find("Explosion(Clone)").GetComponent<ParticleSystem>().playCount);
        Assert.True(toucher != null);

        // This blaster is in range, but after assignDamage(9, -1) half a second of run adds no
        // second detonator sound.
        var dud = Enemy(1, 3, Attack.EXPLODE, ("attackRange", 99f), ("attackCooldown", 0.3f));
        EngineHost.Steps(2);
        dud.assignDamage(9, -1);
        EngineHost.Run(0.5f);
        Assert.Equal(1, Sounds("SFX_Enemy_Detonator_Explosion_OneShot"));
    }
}
