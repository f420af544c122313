/*
 * Adds player seats to a built level and drives them with each seat's keys from Rig.Keys. It
 * checks seating rules, movement, jumping, aiming, crouching, specials, semisolid platforms,
 * lives, respawn, bounds, hazards, elevators, the camera, start points and the singleton. Level
 * builds the rig, an audio manager and optional ground, adds the requested seats and steps 20
 * frames; Body, Pc and Data reach a seat's spawned body and its components. The asserts agree with
 * a body spawning at local x = -2, walking 0.04 units per frame and standing 0.15 above the
 * surface under it.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayersTests
{
    /// <summary>
    /// Column indices into each seat's row of Rig.Keys.
    /// </summary>
    const int Up = 0, Down = 1, Left = 2, Right = 3, Fire = 4, Jump = 5;
    /// <summary>
    /// Warnings, errors and exceptions only; plain Log messages are left out, so tests can demand
    /// exact warnings or none.
    /// </summary>
    readonly List<string> warnings = new List<string>();
    GameObject gunner, sniper;
    PlayerManager pm;

    public PlayersTests()
    {
        EngineHost.Reset();
        Application.logMessageReceived += (text, stack, type) => { if (type != LogType.Log) warnings.Add(text); };
        // Prefabs are kept so a test can edit one before Level, as P7 sets the Sniper's lives, and
        // pass them to IsClassTaken.
        gunner = Rig.PlayerClass<Overcharge>("Gunner");
        sniper = Rig.PlayerClass<PiercingSniperBehavour>("Sniper");
    }

    // The rig, an audio manager and (unless left out) the ground under it, started; then the seats.
    void Level(bool ground = true, params int[] seats)
    {
        EngineHost.Build(() =>
        {
            Rig.Audio();
            pm = Rig.Tracker(new[] { Rig.Class(gunner), Rig.Class(sniper), Rig.Class(Rig.PlayerClass<PlayerGrenade>("Bomber")) });
            // 200 wide and 1 tall at y = -0.5, so the top is at y = 0 and a standing body sits at
            // y = 0.15.
            if (ground) Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 10)).tag = "Ground";
        });
        EngineHost.Step();
        // Each seat gets the class at its own index: seat 0 Gunner, seat 1 Sniper, seat 2 Bomber.
        foreach (int seat in seats) pm.AddPlayer(seat, pm.playerClasses[seat]);
        EngineHost.Steps(20);
    }

    static GameObject Block(string name, Vector3 at, Vector3 scale)
    {
        var block = new GameObject(name);
        block.transform.position = at;
        block.transform.localScale = scale;
        block.AddComponent<BoxCollider>();
        return block;
    }

    /// <summary>
    /// A 0.2-wide trigger column one unit tall, centred on at, carrying T; a body walking at y =
    /// 0.15 passes through it.
    /// </summary>
    static void Zone<T>(Vector3 at) where T : Component => EngineHost.Build(() =>
    {
        var zone = Block(typeof(T).Name, at, new Vector3(0.2f, 1, 1));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<T>();
    });

    Transform Body(int seat) => pm.GetPlayerByIndex(seat).transform.GetChild(0);
    PlayerController Pc(int seat) => Body(seat).GetComponent<PlayerController>();
    LivePlayerData Data(int seat) => Body(seat).GetComponent<LivePlayerData>();
    static KeyCode Key(int seat, int key) => Rig.Keys[seat][key];
    /// <summary>
    /// Releases without stepping, so the release takes effect on the following step.
    /// </summary>
    static void Hold(int seat, int key, int frames) { EngineHost.Press(Key(seat, key)); EngineHost.Steps(frames); EngineHost.Release(Key(seat, key)); }
    /// <summary>
    /// The pivot angle is rounded because Euler angles read back in 0 to 360 with float error.
    /// </summary>
    static (int, float) Aim(PlayerController pc) => (pc.animator.GetInteger("AimAngle"), Mathf.Round(pc.fireRotation.transform.localEulerAngles.z));
    static string Lives(int n) => GameObject.Find("Mid-Game UI").transform.Find("Player " + n + " UI/Lives").GetComponent<TMP_Text>().text;
    static bool Played(string sound) => AudioManager.Instance.sfxSource.OneShots.Any(c => c.name == sound);
    /// <summary>
    /// Waits out spawn or respawn invincibility so the next hit costs a life.
    /// </summary>
    void Unhurt(int seat) => Assert.True(EngineHost.RunUntil(() => !Data(seat).invincible, 5));

    [Fact]
    public void P1_Seats()
    {
        Level();
        // Seat index 1 gives name "Player1" but tag "p2" and panel "Player 2 UI": names use the
        // index, while tags and UI use the index plus one.
        pm.AddPlayer(1, pm.playerClasses[0]);
        var seat = pm.GetPlayerByIndex(1);
        Assert.Equal(("Player1", "p2", "Gunner"), (seat.name, seat.tag, seat.transform.GetChild(0).name));
        Assert.Same(pm.InputManager.GetPlayerControls(1), Pc(1).controls);
        Assert.Equal((1, "Player1"), (Data(1).index, Data(1).publicName));
        var panel = GameObject.Find("Mid-Game UI").transform.Find("Player 2 UI");
        Assert.True(panel.Find("Background").gameObject.activeSelf && panel.Find("Special").gameObject.activeSelf);
        Assert.Same(pm.playerClasses[0].classTexture, panel.Find("Background/Avatar").GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal("3", Lives(2));
        // A new seat starts invincible with the iFrame1 tween on its model.
        Assert.True(Data(1).invincible);
        Assert.Contains(Body(1).Find("Model").GetComponents<iTween>(), t => t.tweenName == "iFrame1");
        Assert.Equal(1, pm.numPlayers);
        Assert.True(pm.IsClassTaken(gunner) && !pm.IsClassTaken(sniper));
        // 0 for a filled seat, -1 for the empty seat 0.
        Assert.Equal((0, -1), (pm.GetScoreByIndex(1), pm.GetScoreByIndex(0)));
    }

    [Fact]
    public void P1_ATakenSeatOrClassIsRefused()
    {
        Level(true, 0);
        // Refilling seat 0 and giving seat 2 the in-use Gunner each log one warning; seat 4 with
        // Sniper logs nothing and adds nothing, so the count stays 1 and Sniper stays free.
        pm.AddPlayer(0, pm.playerClasses[1]);
        pm.AddPlayer(2, pm.playerClasses[0]);
        pm.AddPlayer(4, pm.playerClasses[1]);
        Assert.Equal(new[] { "Attempted to create a player that already exists", "Attempted to create a player of class that is in use" }, warnings);
        Assert.Equal("Gunner", Body(0).name);
        // Unity's == is used so a destroyed or missing object counts as null.
        Assert.True(pm.GetPlayerByIndex(2) == null && pm.numPlayers == 1 && !pm.IsClassTaken(sniper));
    }

    [Fact]
    public void P2_Controls()
    {
        Level(true, 0, 1);
        // From x = -2 at 0.04 per frame, 10 frames left give -2.4 and 5 frames right give -1.8;
        // localScale.x shows each body's facing.
        Hold(1, Left, 10);
        Hold(0, Right, 5);
        EngineHost.Step();
        Assert.Equal(-2.4f, Body(1).localPosition.x, 3);
        Assert.Equal(-1.8f, Body(0).localPosition.x, 3);
        Assert.Equal((-1f, 1f), (Body(1).localScale.x, Body(0).localScale.x));
        // None of these three keys may move seat 1.
        EngineHost.Press(KeyCode.D, KeyCode.Space, KeyCode.Return);
        EngineHost.Steps(5);
        Assert.Equal(-2.4f, Body(1).localPosition.x, 3);
    }

    [Fact]
    public void P3_MoveAndJump()
    {
        Level(true, 0);
        Assert.Equal(0.15f, Body(0).position.y, 3);
        EngineHost.Press(Key(0, Right));
        EngineHost.Steps(20);
        // 20 frames right from -2 give -1.2.
        Assert.Equal(-1.2f, Body(0).localPosition.x, 3);
        Assert.Equal("Moving", Pc(0).StateToString());
        EngineHost.Release(Key(0, Right));
        var states = new HashSet<string>();
        float top = 0;
        // Jump is released after one frame and pressed again at frame 15 in mid-air. The peak lies
        // between 0.8 and 0.9, the body lands back at 0.15, and only one jump sound plays, so the
        // second press adds no jump.
        EngineHost.Press(Key(0, Jump));
        for (int i = 0; i < 50; i++)
        {
            EngineHost.Step();
            if (i == 0) EngineHost.Release(Key(0, Jump));
            if (i == 15) EngineHost.Press(Key(0, Jump));
            if (i == 16) EngineHost.Release(Key(0, Jump));
            top = Mathf.Max(top, Body(0).position.y);
            states.Add(Pc(0).StateToString());
        }
        Assert.InRange(top, 0.8f, 0.9f);
        Assert.Equal(0.15f, Body(0).position.y, 3);
        Assert.Contains("Jumping", states);
        Assert.Equal("Idle", Pc(0).StateToString());
        Assert.Equal(1, AudioManager.Instance.sfxSource.OneShots.Count(c => c.name == "SFX_Player_Jump"));
    }

    [Fact]
    public void P3_FacingFollowsTheLastMoveAndDriftInZIsPulledBack()
    {
        Level(true, 0);
        // Three frames left give scale x = -1, which holds through five idle frames; one right
        // frame flips it back.
        Hold(0, Left, 3);
        EngineHost.Steps(5);
        Assert.Equal(new Vector3(-1, 1, 1), Body(0).localScale);
        Hold(0, Right, 1);
        Assert.Equal(Vector3.one, Body(0).localScale);
        // A 0.5 push off the z = 0 plane is back within 0.001 after 20 frames.
        Body(0).position += new Vector3(0, 0, 0.5f);
        EngineHost.Steps(20);
        Assert.InRange(Body(0).position.z, -0.001f, 0.001f);
    }

    [Fact]
    public void P3_WalkingOffALedgeFallsAndLandingKeepsTheWalk()
    {
        Level(false);
        EngineHost.Build(() =>
        {
            // The ledge spans x = -3 to -1.5 with its top at 0, and the floor's top is at -2.5.
            // Walking right from -2 runs off the edge: Moving, then Jumping while falling, then
            // Moving again on the floor at y = -2.35 with the key still held.
            Block("Ledge", new Vector3(-2.25f, -0.5f, 0), new Vector3(1.5f, 1, 10));
            Block("Floor", new Vector3(0, -3, 0), new Vector3(200, 1, 10));
        });
        pm.AddPlayer(0, pm.playerClasses[0]);
        EngineHost.Steps(20);
        EngineHost.Press(Key(0, Right));
        var states = new List<string>();
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Step();
            states.Add(Pc(0).StateToString());
        }
        // Keeps the first state and each change, so repeated frames collapse.
        Assert.Equal(new[] { "Idle", "Moving", "Jumping", "Moving" }, states.Where((state, i) => i == 0 || state != states[i - 1]));
        Assert.Equal(-2.35f, Body(0).position.y, 3);
        var animator = Pc(0).animator;
        // Falling fires the Jump trigger but plays no jump sound.
        Assert.True(animator.Triggers.Contains("Jump") && animator.GetBool("Grounded") && animator.GetBool("Moving"));
        Assert.False(Played("SFX_Player_Jump"));
    }

    [Fact]
    public void P4_AimAndCrouch()
    {
        Level(true, 0);
        var pc = Pc(0);
        var pivot = pc.fireRotation.transform;
        // Up alone gives angle 2 at 90 degrees, Up with Right gives 1 at 45, and Down with Right
        // gives -1 at 315. Down alone crouches with aim 0 and drops the pivot from 0.1 to -0.15;
        // releasing restores both. In the air, Down aims at -2, 270 instead of crouching.
        EngineHost.Press(Key(0, Up));
        EngineHost.Steps(2);
        Assert.Equal((2, 90f), Aim(pc));
        EngineHost.Press(Key(0, Right));
        EngineHost.Steps(3);
        Assert.Equal((1, 45f), Aim(pc));
        EngineHost.Release(Key(0, Up));
        EngineHost.Press(Key(0, Down));
        EngineHost.Steps(2);
        Assert.Equal((-1, 315f), Aim(pc));
        EngineHost.Release(Key(0, Right));
        EngineHost.Steps(4);
        Assert.Equal("Crouching", pc.StateToString());
        Assert.Equal((0, 0f), Aim(pc));
        Assert.Equal(new Vector3(0, -0.15f, 0), pivot.localPosition);
        EngineHost.Release(Key(0, Down));
        EngineHost.Steps(2);
        Assert.Equal(("Idle", new Vector3(0, 0.1f, 0)), (pc.StateToString(), pivot.localPosition));
        Hold(0, Jump, 3);
        EngineHost.Press(Key(0, Down));
        EngineHost.Steps(2);
        Assert.Equal(("Jumping", (-2, 270f)), (pc.StateToString(), Aim(pc)));
    }

    [Fact]
    public void P4_EveryWayOutOfTheCrouchRestoresThePivot()
    {
        Level(true, 0);
        var pc = Pc(0);
        // Leaving a crouch by walking or by jumping must each restore the pivot to 0.1; 40 frames
        // let the body settle between runs.
        foreach (int way in new[] { Right, Jump })
        {
            EngineHost.Press(Key(0, Down));
            EngineHost.Steps(3);
            Assert.Equal(new Vector3(0, -0.15f, 0), pc.fireRotation.transform.localPosition);
            Hold(0, way, 3);
            EngineHost.Release(Key(0, Down));
            Assert.Equal(way == Right ? "Moving" : "Jumping", pc.StateToString());
            Assert.Equal(new Vector3(0, 0.1f, 0), pc.fireRotation.transform.localPosition);
            EngineHost.Steps(40);
        }
        // A respawn while crouched must also leave the pivot at 0.1 once Down is up.
        EngineHost.Press(Key(0, Down));
        Unhurt(0);
        pm.RespawnPlayer(0);
        EngineHost.Step();
        EngineHost.Release(Key(0, Down));
        EngineHost.Steps(3);
        Assert.Equal(new Vector3(0, 0.1f, 0), pc.fireRotation.transform.localPosition);
    }

    [Fact]
    public void P5_SpecialInput()
    {
        Level(true, 0);
        var overcharge = Body(0).GetComponent<Overcharge>();
        // Ten points let the special fire. Jump one frame after Fire triggers it instead of a jump
        // and drains the points to 0, and the flags clear the next frame.
        Body(0).GetComponent<SpecialWeaponPoints>().SWPS.currentPoints = 10;
        EngineHost.Step();
        EngineHost.Press(Key(0, Fire));
        EngineHost.Step();
        EngineHost.Press(Key(0, Jump));
        EngineHost.Step();
        Assert.True(Pc(0).specialed && overcharge.usedSpecial && overcharge.isOvercharged);
        Assert.Equal("Idle", Pc(0).StateToString());
        Assert.Equal(0, Body(0).GetComponent<SpecialWeaponPoints>().SWPS.currentPoints);
        EngineHost.Step();
        Assert.False(Pc(0).specialed || overcharge.usedSpecial);
    }

    [Fact]
    public void P5_AJumpAfterTheWindowIsAJump()
    {
        Level(true, 0);
        EngineHost.Press(Key(0, Fire));
        // Eight frames of held Fire pass the combo window, so Jump jumps.
        EngineHost.Steps(8);
        EngineHost.Press(Key(0, Jump));
        EngineHost.Step();
        Assert.False(Pc(0).specialed);
        EngineHost.Step();
        Assert.Equal("Jumping", Pc(0).StateToString());
    }

    [Fact]
    public void P6_Semisolid()
    {
        Level(true, 0);
        EngineHost.Build(() =>
        {
            // The collider is 0.05 tall centred at 0.525, so its top is 0.55 and a body resting on
            // it sits at 0.7; x = -2 puts it right above the spawn.
            var platform = Block("Platform", new Vector3(-2, 0.525f, 0), Vector3.one);
            platform.tag = "Semisolid";
            platform.GetComponent<BoxCollider>().size = new Vector3(2, 0.05f, 1);
            platform.AddComponent<SemisolidPlatform>().semisolidCollider = platform.GetComponent<BoxCollider>();
        });
        EngineHost.Step();
        Hold(0, Jump, 1);
        EngineHost.Steps(60);
        Assert.Equal(0.7f, Body(0).position.y, 3);
        // Down plus Jump drops through to the ground at 0.15, and the pivot is restored
        // afterwards.
        EngineHost.Press(Key(0, Down));
        EngineHost.Steps(3);
        Hold(0, Jump, 1);
        EngineHost.Steps(3);
        EngineHost.Release(Key(0, Down));
        EngineHost.Steps(60);
        Assert.Equal(0.15f, Body(0).position.y, 3);
        Assert.Equal(new Vector3(0, 0.1f, 0), Pc(0).fireRotation.transform.localPosition);
    }

    [Fact]
    public void P7_Lives()
    {
        Level(true, 0);
        Zone<DeathZone>(new Vector3(-1.6f, 0.15f, 0));
        var hitbox = Pc(0).playerHitbox;
        Unhurt(0);
        // From -2 at 0.04 per frame the zone at -1.6 is reached in about 10 frames.
        EngineHost.Press(Key(0, Right));
        Assert.True(EngineHost.RunUntil(() => Data(0).lives == 2, 1));
        EngineHost.Release(Key(0, Right));
        Assert.Equal("2", Lives(1));
        // A hit takes one life, plays the death sound and sets invincibility; the Dead trigger
        // follows a frame later. The body is hidden, moved to (-2, 0.5, 0) and shown again with
        // the respawn sound, its hitbox on and iFrame0 running.
        Assert.True(Played("SFX_Player_Die") && Data(0).invincible);
        EngineHost.Step();
        Assert.Contains("Dead", Pc(0).animator.Triggers);
        Assert.True(EngineHost.RunUntil(() => !Body(0).gameObject.activeInHierarchy, 4));
        Assert.Equal(new Vector3(-2, 0.5f, 0), Body(0).localPosition);
        Assert.True(EngineHost.RunUntil(() => Body(0).gameObject.activeInHierarchy, 4));
        Assert.True(Played("SFX_Player_Respawn_Oneshot") && hitbox.enabled && Data(0).invincible);
        Assert.Contains(Body(0).Find("Model").GetComponents<iTween>(), t => t.tweenName == "iFrame0");
        // When invincibility ends the tweens are gone and the model colour is white again.
        Unhurt(0);
        Assert.Empty(Body(0).Find("Model").GetComponents<iTween>());
        Assert.Equal(Color.white, Body(0).Find("Model").GetComponent<SkinnedMeshRenderer>().material.color);
        Assert.Equal(2, Data(0).lives);
    }

    [Fact]
    public void P7_HitsWhileInvincibleCostNothingAndTheLastLifeEmptiesTheSeat()
    {
        // Seat 1 spawns with one life; its first walk through the zone is still inside
        // invincibility and costs nothing.
        sniper.GetComponentInChildren<LivePlayerData>().lives = 1;
        Level(true, 1);
        Zone<DeathZone>(new Vector3(-1.6f, 0.15f, 0));
        Hold(1, Right, 15);
        Assert.Equal(1, Data(1).lives);
        Hold(1, Left, 15);
        Unhurt(1);
        EngineHost.Press(Key(1, Right));
        // Losing the last life removes the seat: no players, score -1, lives "0", every panel part
        // hidden and the join prompt shown. With hot join unlocked, Escape then seat 2's Fire
        // reopens its panel.
        Assert.True(EngineHost.RunUntil(() => pm.GetPlayerByIndex(1) == null, 4));
        Assert.Equal((0, -1), (pm.numPlayers, pm.GetScoreByIndex(1)));
        Assert.Equal("0", Lives(2));
        var panel = GameObject.Find("Mid-Game UI").transform.Find("Player 2 UI");
        Assert.All(panel.Cast<Transform>(), part => Assert.False(part.gameObject.activeSelf));
        var hotJoin = pm.HotJoinUI.transform;
        Assert.True(hotJoin.Find("JoinPlayer2").gameObject.activeSelf);
        pm.HotJoinUI.unlocked = true;
        EngineHost.Press(KeyCode.Escape);
        EngineHost.Step();
        EngineHost.Press(Key(1, Fire));
        EngineHost.Step();
        Assert.True(hotJoin.Find("2PlayerPanel").gameObject.activeSelf);
    }

    [Fact]
    public void P8_OutOfBounds()
    {
        Level(false, 0);
        var logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        // Without ground the body falls; the loop gives up after 200 steps if the log never comes.
        int frames = 0;
        while (!logs.Contains("Player out of bounds, attempting to reset player pos") && frames++ < 200) EngineHost.Step();
        Assert.InRange(frames, 60, 120);
        Assert.InRange(Body(0).localPosition.y, 0.4f, 0.5f);
        Assert.Equal(-2, Body(0).localPosition.x, 3);

        // While seat 1 is hidden by its respawn, seat 2 falling out is still put back, and nothing throws.
        EngineHost.Build(() => Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 10)));
        pm.AddPlayer(1, pm.playerClasses[1]);
        Unhurt(0);
        Unhurt(1);
        // Seat 0 is hidden by the respawn but keeps its score of 0, so it is still seated.
        pm.RespawnPlayer(0);
        Assert.True(EngineHost.RunUntil(() => !Body(0).gameObject.activeInHierarchy, 3));
        Assert.Equal(0, pm.GetScoreByIndex(0));
        // Seat 1 dropped far below while seat 0 is hidden must be back above 0 within 8 frames,
        // with no warning logged during the whole test.
        Body(1).localPosition = new Vector3(0, -25, 0);
        EngineHost.Steps(8);
        Assert.True(Body(1).localPosition.y > 0);
        Assert.Empty(warnings);
    }

    [Fact]
    public void P9_ResetAndLock()
    {
        Level(true, 0, 2);
        Hold(2, Left, 20);
        // Seat 0 goes to (-1, 0.5, 0) and seat 2 to (-0.5, 0.5, 0) whatever moves came before.
        pm.ResetPlayerTransforms();
        Assert.Equal(new Vector3(-1, 0.5f, 0), Body(0).localPosition);
        Assert.Equal(new Vector3(-0.5f, 0.5f, 0), Body(2).localPosition);
        EngineHost.Steps(20);
        // While locked, input is ignored and the hitboxes are off; after unlocking, 4 frames at
        // 0.04 take seat 0 from -1 to -0.84.
        pm.LockPlayerInput();
        Hold(0, Right, 10);
        Assert.Equal(-1, Body(0).localPosition.x, 3);
        Assert.False(Pc(0).playerHitbox.enabled || Pc(2).playerHitbox.enabled);
        pm.UnlockPlayerInput();
        Hold(0, Right, 4);
        Assert.Equal(-0.84f, Body(0).localPosition.x, 3);
        Assert.True(Pc(0).playerHitbox.enabled && Pc(2).playerHitbox.enabled);
    }

    [Fact]
    public void P10_Hazards()
    {
        Level(true, 0, 1);
        // Seat 1 walks left from -2 into the SlamTrigger at -2.4 and seat 0 right into the
        // DeathZone at -1.6; each loses one life.
        Zone<SlamTrigger>(new Vector3(-2.4f, 0.15f, 0));
        Zone<DeathZone>(new Vector3(-1.6f, 0.15f, 0));
        UniversalEnemy enemy = null;
        EngineHost.Build(() =>
        {
            var robot = Block("Robot", new Vector3(-2.4f, 0.15f, 0), new Vector3(0.2f, 0.2f, 0.2f));
            robot.tag = "Enemy";
            new GameObject("Eyes").transform.SetParent(robot.transform);
            robot.AddComponent<Animator>();
            robot.AddComponent<Rigidbody>().useGravity = false;
            enemy = robot.AddComponent<UniversalEnemy>();
        });
        EngineHost.Steps(2);
        // The robot inside the SlamTrigger is gone within two frames; Unity's == reports a
        // destroyed object as null.
        Assert.True(enemy == null);
        Unhurt(0);
        Unhurt(1);
        EngineHost.Press(Key(0, Right), Key(1, Left));
        Assert.True(EngineHost.RunUntil(() => Data(0).lives == 2 && Data(1).lives == 2, 1));
    }

    [Fact]
    public void P11_Elevator()
    {
        Level(false);
        Elevator Lift(float x, bool automatic)
        {
            // Each lift rests at (x, -0.5, 0), which is also its last stop.
            var lift = Block("Lift", new Vector3(x, -0.5f, 0), Vector3.one).AddComponent<Elevator>();
            lift.automatic = automatic;
            lift.elevatorStops = new[] { new Vector3(x, 0, 0), new Vector3(x + 1, 1, 0), new Vector3(x, -0.5f, 0) };
            return lift;
        }
        Elevator auto = null, touched = null;
        EngineHost.Build(() => { auto = Lift(0, true); touched = Lift(-2, false); });
        var path = new List<Vector3>();
        for (int i = 0; i < 80; i++)
        {
            EngineHost.Step();
            path.Add(auto.transform.position);
        }
        // The manual lift does not move without a rider.
        Assert.Equal(new Vector3(-2, -0.5f, 0), touched.transform.position);
        int at = 0;
        // Each stop, then the first again, must appear in order: FindIndex starts from the
        // previous match, and Unity's Vector3 == allows a tiny tolerance.
        foreach (var stop in auto.elevatorStops.Append(auto.elevatorStops[0]))
        {
            at = path.FindIndex(at, p => p == stop);
            Assert.True(at >= 0);
        }
        // Seat 0 spawns at x = -2 above the manual lift, which must then rise.
        pm.AddPlayer(0, pm.playerClasses[0]);
        EngineHost.Steps(30);
        Assert.True(touched.transform.position.y > -0.5f);
    }

    [Fact]
    public void P12_Camera()
    {
        Level(true, 0, 1);
        EngineHost.Steps(5);
        // The manager's transform carries the camera follow; it starts at 0 and follows seat 0
        // right.
        Assert.Equal(0, pm.transform.position.x);
        EngineHost.Press(Key(0, Right));
        EngineHost.Steps(70);
        EngineHost.Release(Key(0, Right));
        float x = pm.transform.position.x;
        Assert.True(x > 0);
        // Seat 1 walking left leaves the camera still, and walking right moves it again; five
        // frames after the long walk ends it has moved exactly 1 more.
        Hold(1, Left, 25);
        x = pm.transform.position.x;
        EngineHost.Steps(10);
        Assert.Equal(x, pm.transform.position.x);
        Hold(1, Right, 10);
        Assert.True(pm.transform.position.x > x);
        Hold(1, Right, 90);
        x = pm.transform.position.x;
        EngineHost.Steps(5);
        Assert.Equal(x + 1, pm.transform.position.x, 3);
    }

    [Fact]
    public void P12_TheBossCameraTakesOverInABossScene()
    {
        EngineHost.RegisterScene("Defender Boss", () => new GameObject("PlayerStartPoint"));
        EngineHost.RegisterScene("Level 2", () => new GameObject("PlayerStartPoint"));
        Level(true, 0);
        var follow = pm.GetComponent<CameraFollow>();
        // The boss scene swaps to the boss camera and turns off the main camera and both edge
        // colliders; the camera then stays at 0 while seat 0 walks. "Level 2" swaps back.
        SceneManager.LoadScene("Defender Boss", LoadSceneMode.Additive);
        EngineHost.Steps(2);
        Assert.True(follow.bossCam.activeSelf && !follow.mainCam.activeSelf && !follow.backCollider.activeSelf && !follow.frontCollider.activeSelf);
        Hold(0, Right, 60);
        Assert.Equal(0, pm.transform.position.x);
        SceneManager.UnloadSceneAsync("Defender Boss");
        SceneManager.LoadScene("Level 2", LoadSceneMode.Additive);
        EngineHost.Steps(2);
        Assert.True(!follow.bossCam.activeSelf && follow.mainCam.activeSelf && follow.backCollider.activeSelf && follow.frontCollider.activeSelf);
    }

    [Fact]
    public void P13_StartPoint()
    {
        // In "Level 1" the manager goes to the start point raised by 5, (12, -3, 1) becoming (12,
        // 2, 1), and the controller is enabled. In "Shenandoah_Boss" it goes to (-2.41, -0.32, 0)
        // instead of the start point's (40, 5, 0).
        void Spawn(string scene, Vector3 at) => EngineHost.RegisterScene(scene, () => new GameObject("PlayerStartPoint", typeof(PlayerStartPoint)).transform.position = at);
        Spawn("Level 1", new Vector3(12, -3, 1));
        Spawn("Shenandoah_Boss", new Vector3(40, 5, 0));
        Level(true, 0);
        SceneManager.LoadScene("Level 1", LoadSceneMode.Additive);
        EngineHost.Steps(2);
        Assert.Equal(new Vector3(12, 2, 1), pm.transform.position);
        Assert.True(Body(0).GetComponent<CharacterController>().enabled);
        SceneManager.LoadScene("Shenandoah_Boss", LoadSceneMode.Additive);
        EngineHost.Steps(2);
        Assert.Equal(new Vector3(-2.41f, -0.32f, 0), pm.transform.position);
    }

    [Fact]
    public void P14_Singleton()
    {
        EngineHost.RegisterScene("Level 1", () => { });
        Level(true, 0, 1);
        var first = SingletonEnforcer.Instance;
        // Unity's != treats a destroyed instance as missing.
        Assert.True(first != null);
        Assert.Equal("God", GameObject.Find("ObdatraGetsThingsRight").tag);
        // The extra enforcer is removed, leaving one and the same Instance.
        EngineHost.Build(() => new GameObject("Idol", typeof(SingletonEnforcer)).tag = "FalseIdol");
        EngineHost.Step();
        Assert.Single(Object.FindObjectsOfType<SingletonEnforcer>());
        Assert.Same(first, SingletonEnforcer.Instance);
        Hold(1, Left, 20);
        pm.LockPlayerInput();
        // Loading "Level 1" after a lock removes the extra object, resets seats 0 and 1 to x = -1
        // and -0.5, and re-enables their hitboxes with deactivated cleared.
        SceneManager.LoadScene("Level 1", LoadSceneMode.Additive);
        EngineHost.Step();
        Assert.Null(GameObject.Find("Idol"));
        Assert.Equal((-1f, -0.5f), (Body(0).localPosition.x, Body(1).localPosition.x));
        Assert.True(Pc(0).playerHitbox.enabled && !Pc(1).deactivated);
    }
}
