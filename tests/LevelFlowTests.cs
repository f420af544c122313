/*
 * Drives the level flow frame by frame: each test registers scene builders with EngineHost, loads
 * a scene through SceneManager, simulates keys with Press and Release and advances with Step or
 * Steps. It then asserts on what the game code leaves behind: UI text, active objects, animator
 * triggers, loaded scenes, audio sources and log messages. Most tests start from Level1, which
 * sets the static players and classes fields that Seat then reads, so Level1 must run before Seat.
 * The frame counts passed to Steps are the timing under test, and changing them moves the point at
 * which each assertion looks.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests
{
    /// <summary>
    /// xUnit builds a new instance for every fact, so EngineHost is reset before each test. The
    /// static fields below are not cleared here; the next Level1 call overwrites them.
    /// </summary>
    public LevelFlowTests() => EngineHost.Reset();

    static string Active => SceneManager.GetActiveScene().name;

    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Shared between Level1 and Seat, since the tracker and class array are created inside a scene
    /// builder that runs later.
    /// </summary>
    static PlayerManager players;
    static Classes[] classes;

    // "Level1": the players' rig, the ground and the level end at x; "Level2" waits after it.
    // With lobby the rig stays in the first scene and "Level1" is loaded over it, as character select does.
    static LoadingVolume Level1(bool cutscene, float x, bool lobby = false)
    {
        // Assigned only when the Level1 builder runs. The method therefore steps two frames before
        // returning it, so the builder has run before end is handed back.
        LoadingVolume end = null;
        // Two player classes; Seat indexes this array by seat, so it accepts at most two scores.
        classes = new[] { Rig.Class(Rig.PlayerClass<Overcharge>("Gunner")), Rig.Class(Rig.PlayerClass<PlayerGrenade>("Bomber")) };
        if (lobby) EngineHost.Build(() => players = Rig.Tracker(classes));
        EngineHost.RegisterScene("Level1", () =>
        {
            if (!lobby) players = Rig.Tracker(classes);
            Rig.Audio("BGM_Level");
            // A 60 × 1 × 4 box whose centre sits half a unit down, so it spans y from -1 to 0 and
            // its top face is at y = 0.
            var ground = Add<BoxCollider>("Ground");
            ground.center = Vector3.down / 2;
            ground.size = new Vector3(60, 1, 4);
            end = Level.End("Level2", Vector3.right * x, cutscene);
        });
        // Level2 holds only "Ground 2", so tests detect that Level2 has loaded by finding that
        // object.
        EngineHost.RegisterScene("Level2", () => new GameObject("Ground 2"));
        // Additive mode keeps the first scene loaded, which is why a later test still sees
        // "Untitled" at index 0.
        SceneManager.LoadScene("Level1", lobby ? LoadSceneMode.Additive : LoadSceneMode.Single);
        EngineHost.Steps(2);
        return end;
    }

    /// <summary>
    /// Adds seat i with classes[i], then gives that player scores[i] points. Seat(0) seats one
    /// player with no score; three or more scores would index past classes.
    /// </summary>
    static void Seat(params int[] scores)
    {
        for (int i = 0; i < scores.Length; i++)
        {
            players.AddPlayer(i, classes[i]);
            players.GetPlayerByIndex(i).GetComponentInChildren<LivePlayerData>().AddScore(scores[i]);
        }
    }

    /// <summary>
    /// Holds the key for up to 200 frames or until the condition holds, so a condition that never
    /// comes true cannot hang the test. One more frame is stepped after release so the release is
    /// seen.
    /// </summary>
    static void Walk(KeyCode key, System.Func<bool> until)
    {
        EngineHost.Press(key);
        for (int i = 0; i < 200 && !until(); i++) EngineHost.Step();
        EngineHost.Release(key);
        EngineHost.Step();
    }

    static resultsScreen Results(LoadingVolume end) => end.GetComponentInChildren<resultsScreen>();

    [Fact]
    public void L1_LevelEnd()
    {
        var end = Level1(true, 0.5f);
        var results = Results(end);
        Seat(30, 30);
        Walk(KeyCode.D, () => end.used);
        Assert.True(players.GetPlayerByIndex(1).GetComponentInChildren<PlayerController>().deactivated);
        // Minutes, then seconds padded to two digits and three decimals; a walk of under ten
        // seconds gives "0:0s.mmm".
        Assert.Matches(@"^Time: 0:0\d\.\d\d\d$", results.currentTimeText.text);
        // Only two seats are filled, so the third line stays empty.
        Assert.Equal(new[] { "Player 1: 30", "Player 2: 30", "" }, new[] { results.player1Text.text, results.player2Text.text, results.player3Text.text });
        Assert.Null(GameObject.Find("Mid-Game UI"));
        // Timing: the canvas is up within 50 frames of the level ending, and the crowns within a
        // further 51. Both are crowned because the scores tie at 30.
        EngineHost.Steps(50);
        Assert.True(results.canvas.activeSelf);
        EngineHost.Steps(51);
        Assert.True(results.crown1.activeSelf && results.crown2.activeSelf);
        EngineHost.Press(KeyCode.Period);
        EngineHost.Step();
        Assert.True(results.videoscreen.activeSelf);
    }

    [Fact]
    public void L1_TimeIsPaddedAndTopScoresCrowned()
    {
        // Each case pairs seat scores with the expected state of crown1 to crown4 as digits. For
        // example, (10, 30) gives "0100": only the top scorer is crowned, ties are all crowned,
        // and all-zero scores crown nobody.
        foreach (var (scores, crowned) in new[] { (new[] { 30, 30 }, "1100"), (new[] { 10, 30 }, "0100"), (new[] { 20 }, "1000"), (new[] { 0, 0 }, "0000") })
        {
            EngineHost.Reset();
            var results = Results(Level1(true, -2));
            // One long frame: the level has lasted 65.03 s when the player spawns into its end.
            Time.timeScale = 3250.51f;
            EngineHost.Step();
            Time.timeScale = 1;
            Seat(scores);
            EngineHost.Steps(105);
            // 65.03 s is shown as "1:05.030": seconds padded to two digits and milliseconds to
            // three.
            Assert.Equal("Time: 1:05.030", results.currentTimeText.text);
            Assert.Equal(crowned, string.Concat(new[] { results.crown1, results.crown2, results.crown3, results.crown4 }.Select(c => c.activeSelf ? 1 : 0)));
        }
    }

    [Fact]
    public void L2_Loading()
    {
        var end = Level1(false, 0.5f);
        var loading = end.GetComponentInChildren<loadingscreen>();
        players.transform.root.tag = "God";
        Seat(0);
        Walk(KeyCode.D, () => end.used);
        // The loading background animator gets "none" then "start" when the end is used, and the
        // bar has not moved yet.
        Assert.Equal(new[] { "none", "start" }, loading.BG.Triggers);
        Assert.Equal(0, loading.slider.value);
        EngineHost.Steps(77);
        Assert.True(loading.LoadingScreen.activeSelf);
        // After 77 frames the loading screen is up and the bar reads a third, checked to three
        // decimals.
        Assert.Equal(1 / 3f, loading.slider.value, 3);
        EngineHost.Steps(2);
        // Two frames later both levels are loaded together, so Level2 arrives before Level1 goes.
        Assert.Equal(2, SceneManager.loadedSceneCount);
        Assert.NotNull(GameObject.Find("Ground 2"));
        EngineHost.Steps(27);
        // Level1 is unloaded by now, while the tracker's camera survives the change of scene.
        Assert.Null(GameObject.Find("Ground"));
        Assert.NotNull(GameObject.Find("Player Tracker Cam"));
        Assert.Equal("end", loading.BG.Triggers.Last());
    }

    [Fact]
    public void L2_LoadingscreenTestFillsItsBar()
    {
        loadingscreenTest screen = null;
        EngineHost.RegisterScene("Lobby", () =>
        {
            screen = Add<loadingscreenTest>("Loader");
            screen.LoadingScreen = new GameObject("LoadingScreen");
            screen.LoadingScreen.SetActive(false);
            screen.LoadingBarFill = Add<Image>("Fill");
        });
        EngineHost.RegisterScene("Level1", () => new GameObject("Ground"));
        SceneManager.LoadScene("Lobby");
        EngineHost.Steps(2);
        // Loadscene is called from the test rather than by a trigger; it shows the loading screen
        // at once.
        screen.Loadscene(1);
        Assert.True(screen.LoadingScreen.activeSelf);
        EngineHost.Steps(2);
        Assert.Equal(1 / 3f, screen.LoadingBarFill.fillAmount, 3);
        EngineHost.Steps(3);
        Assert.Equal("Level1", Active);
        // Lobby is replaced rather than kept, so a single scene remains.
        Assert.Equal(1, SceneManager.loadedSceneCount);
    }

    [Fact]
    public void L2_OldLevelUnloadedOrResetZoneLoadsDirectly()
    {
        // The end at x = -2 lies behind the players, and with the lobby flag Level1 sits over the
        // "Untitled" scene.
        Level1(false, -2, true);
        Seat(0);
        EngineHost.Steps(110);
        // Level1 has been swapped for Level2, while the lobby scene and the tracker camera stay.
        Assert.Equal(new[] { "Untitled", "Level2" }, new[] { SceneManager.GetSceneAt(0).name, SceneManager.GetSceneAt(1).name });
        Assert.Equal(2, SceneManager.loadedSceneCount);
        Assert.NotNull(GameObject.Find("Player Tracker Cam"));

        EngineHost.Reset();
        // With resetZone set, seating a player reaches Level2 within one frame, as the only loaded
        // scene.
        Level1(false, -2).resetZone = true;
        Seat(0);
        EngineHost.Step();
        Assert.Equal("Level2", Active);
        Assert.Equal(1, SceneManager.loadedSceneCount);
    }

    [Fact]
    public void L3_Cutscene()
    {
        var end = Level1(true, -2);
        var results = Results(end);
        var scene = end.GetComponentInChildren<cutscene>();
        Seat(30);
        EngineHost.Steps(105);
        Assert.True(results.crown1.activeSelf);
        // Alpha1, pressed once the results are shown, starts the cutscene: the hot-join object and
        // the results canvas go, and the video plays cutscene1.
        EngineHost.Press(KeyCode.Alpha1);
        EngineHost.Steps(55);
        Assert.Null(GameObject.Find("HotJoin"));
        Assert.False(results.canvas.activeSelf);
        Assert.True(scene.video.isPlaying && scene.videoscene.activeSelf);
        Assert.Equal(scene.cutscene1, scene.video.clip);
        EngineHost.Steps(600);
        // After 600 frames the video has ended but Level1 is still active. Hot join returns 50
        // frames later, and Level2 is loaded 30 frames after that.
        Assert.False(scene.video.isPlaying || results.videoscreen.activeSelf);
        Assert.Equal("Level1", Active);
        EngineHost.Steps(50);
        Assert.NotNull(GameObject.Find("HotJoin"));
        EngineHost.Steps(30);
        Assert.True(SceneManager.GetSceneByName("Level2").isLoaded);
    }

    [Fact]
    public void L3_NextsceneAndLoadsceneButtons()
    {
        var end = Level1(true, -2);
        var results = Results(end);
        Seat(30);
        EngineHost.Steps(105);
        // Calls the button handler directly; the canvas stays up for at least 34 frames and is
        // hidden by frame 36.
        results.nextscene();
        EngineHost.Steps(34);
        Assert.True(results.canvas.activeSelf);
        EngineHost.Steps(2);
        Assert.False(results.canvas.activeSelf);
        end.GetComponentInChildren<cutscene>().Loadscene("Level2");
        EngineHost.Steps(80);
        Assert.True(SceneManager.GetSceneByName("Level2").isLoaded);
    }

    [Fact]
    public void L4_LevelEndTriggers()
    {
        // The same walk-through is run once for each of the three components that can end a level.
        foreach (var type in new[] { typeof(EndLevelScript), typeof(ResultsEnd), typeof(resultsScreen) })
        {
            EngineHost.Reset();
            var log = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (m, s, t) => log.Add(m);
            int loads = 0;
            SceneManager.sceneLoaded += (scene, mode) => loads += scene.name == "Level2" ? 1 : 0;
            // The level's own end at x = 20 is out of reach, so only the trigger added below at x
            // = 0.5 can end the level.
            var results = Results(Level1(false, 20));
            EngineHost.Build(() =>
            {
                // A resultsScreen is its own trigger, so its collider goes on the results object.
                // The other two go on a separate "End" object, and their public resultsScreen
                // field is set by reflection.
                var trigger = type == typeof(resultsScreen) ? results.gameObject.AddComponent<BoxCollider>() : Add<BoxCollider>("End");
                trigger.isTrigger = true;
                trigger.transform.position = Vector3.right / 2;
                if (type != typeof(resultsScreen)) type.GetField("resultsScreen").SetValue(trigger.gameObject.AddComponent(type), results);
            });
            Seat(30, 30);
            // Both players walk through: the first entry ends the level, the second does nothing.
            var bodies = new[] { 0, 1 }.Select(i => players.GetPlayerByIndex(i).GetComponentInChildren<PlayerController>().transform).ToArray();
            // Both keys are held until every body has passed x = 1.5, through the trigger at 0.5,
            // with a 200-frame cap.
            EngineHost.Press(KeyCode.D, KeyCode.RightArrow);
            for (int i = 0; i < 200 && bodies.Any(b => b.position.x < 1.5f); i++) EngineHost.Step();
            EngineHost.Release(KeyCode.D, KeyCode.RightArrow);
            // Only EndLevelScript logs "ouch!", once per player passing through.
            Assert.Equal(type == typeof(EndLevelScript) ? 2 : 0, log.Count(m => m.StartsWith("ouch!")));
            EngineHost.Steps(150);
            // Level2 is loaded exactly once, and Level1's ground is gone.
            Assert.Equal(1, loads);
            Assert.Null(GameObject.Find("Ground"));
        }
    }

    [Fact]
    public void L6_Prologue()
    {
        Prologue prologue = null;
        Image fade = null;
        EngineHost.RegisterScene("Prologue", () =>
        {
            fade = Add<Image>("Fade");
            fade.color = Color.black;
            prologue = Add<Prologue>("Prologue");
            prologue.animator = prologue.gameObject.AddComponent<Animator>();
            prologue.fadeTransition = fade.gameObject.AddComponent<FadeTransition>();
        });
        EngineHost.RegisterScene("TitleScreen", () => { });
        SceneManager.LoadScene("Prologue");
        // The fade image starts black; about half of it has faded after 26 frames, and by frame 56
        // it is disabled and the animator has one StartCutscene trigger.
        EngineHost.Steps(26);
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        EngineHost.Steps(30);
        Assert.False(fade.enabled);
        Assert.Equal("StartCutscene", prologue.animator.Triggers.Single());
        EngineHost.Steps(770);
        // After 770 more frames the fade comes back up while the prologue scene is still active.
        // 30 frames later the title screen has loaded.
        Assert.True(fade.enabled && fade.color.a > 0.4f);
        Assert.Equal("Prologue", Active);
        EngineHost.Steps(30);
        Assert.Equal("TitleScreen", Active);

        // Reloading runs the builder again, so prologue now refers to the new instance, whose
        // triggers are checked below.
        SceneManager.LoadScene("Prologue");
        EngineHost.Steps(2);
        // Space skips at once: one frame later the title screen is active and SkipCutscene follows
        // StartCutscene.
        EngineHost.Press(KeyCode.Space);
        EngineHost.Step();
        Assert.Equal("TitleScreen", Active);
        Assert.Equal(new[] { "StartCutscene", "SkipCutscene" }, prologue.animator.Triggers);
    }

    [Fact]
    public void L7_LevelLoader()
    {
        LevelLoader loader = null;
        animationTest crossfade = null;
        EngineHost.RegisterScene("Level1", () =>
        {
            loader = Add<LevelLoader>("LevelLoader");
            loader.transition = loader.gameObject.AddComponent<Animator>();
            loader.fadeOnStart = true;
            crossfade = Add<animationTest>("Crossfade");
            crossfade.transition = loader.transition;
            crossfade.levelLoader = loader;
        });
        EngineHost.RegisterScene("Level2", () => new GameObject("Ground"));
        SceneManager.LoadScene("Level1");
        EngineHost.Steps(2);
        // fadeOnStart fires "end" as soon as the scene starts.
        Assert.Equal("end", loader.transition.Triggers.Single());
        crossfade.FadeOut();
        EngineHost.Steps(95);
        // The change of scene comes between 95 and 105 frames after FadeOut.
        Assert.Equal("Level1", Active);
        EngineHost.Steps(10);
        Assert.Equal("Level2", Active);
        // loader still refers to the Level1 component, so these are all the triggers it received,
        // including after its scene went.
        Assert.Equal(new[] { "end", "start", "start", "end" }, loader.transition.Triggers);
    }

    [Fact]
    public void L9_Audio()
    {
        EngineHost.RegisterScene("TitleScreen", () => Rig.Audio("BGM_Title"));
        EngineHost.RegisterScene("Level1", () => Rig.Audio("BGM_Level"));
        EngineHost.RegisterScene("Level2", () => { Rig.Audio("BGM_Level"); new GameObject("Spot").transform.position = Vector3.one; });
        SceneManager.LoadScene("TitleScreen");
        EngineHost.Step();
        var audio = AudioManager.Instance;
        Assert.True(audio.musicSource.isPlaying && audio.musicSource.loop);
        Assert.Equal("BGM_Title", audio.musicSource.clip.name);
        // Adds a second clip to the first SFX entry; over eight plays both clip names must appear
        // among the one-shots.
        audio.sfxClips[0].clip.Add(new AudioClip("Jump 2", 0.5f));
        for (int i = 0; i < 8; i++) audio.PlaySFX2D("SFX_Player_Jump");
        Assert.Equal(new[] { "Jump 2", "SFX_Player_Jump" }, audio.sfxSource.OneShots.Select(c => c.name).Distinct().OrderBy(n => n));

        SceneManager.LoadScene("Level1");
        EngineHost.Steps(2);
        // The manager from the title screen persists and no second copy is kept.
        Assert.Same(audio, AudioManager.Instance);
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Equal("BGM_Level", audio.musicSource.clip.name);
        SceneManager.LoadScene("Level2");
        EngineHost.Steps(2);
        // Two plays: the title track and Level1's. Level2 uses the same track, which is not
        // restarted.
        Assert.Equal(2, audio.musicSource.PlayCount);

        // The 3D one-shot is a clone of an "SFX 3D" object placed at the spot's position, with a
        // spatial blend of 0.8.
        audio.PlaySFXOneShot3D(GameObject.Find("Spot").transform, "SFX_Enemy_Hurt_OneShot", 1);
        var copy = GameObject.Find("SFX 3D(Clone)").GetComponent<AudioSource>();
        Assert.True(copy.isPlaying && copy.spatialBlend == 0.8f && copy.transform.position == Vector3.one);
        audio.StopSFX3D(copy.gameObject);
        Assert.False(copy.isPlaying);
        // A Unity object compares equal to null once destroyed; here that has happened within 26
        // frames of being stopped.
        EngineHost.Steps(26);
        Assert.True(copy == null);
    }

    [Fact]
    public void L9_UnknownSoundsAreLogged()
    {
        var log = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (m, s, t) => log.Add(m);
        AudioManager audio = null;
        EngineHost.Build(() => audio = Rig.Audio("BGM_Title"));
        audio.PlaySFX2D("Nope");
        audio.PlaySFXOneShot3D(audio.transform, "Nope", 1);
        // An unknown track is logged and leaves the current music playing, whereas an empty name
        // stops it and logs twice, as the expected list shows.
        audio.PlayMusic("Nope");
        audio.StopSFX3D(new GameObject("Quiet"));
        Assert.True(audio.musicSource.isPlaying);
        audio.PlayMusic("");
        Assert.False(audio.musicSource.isPlaying);
        Assert.Equal(new[] { "Sound (SFX) Not Found", "Sound (SFX) Not Found", "Sound (BGM) Not Found", "No 3d AudioSource to stop!",
            "Music field left blank... stopping existing music!", "Sound (BGM) Not Found" }, log);
        Assert.Empty(audio.sfxSource.OneShots);
    }

    [Fact]
    public void L9_MusicManagerPlaysOnlyInItsScenes()
    {
        // The same builder serves both scenes; each load adds a fresh MusicManager with an "Intro"
        // clip.
        System.Action music = () => Add<AudioSource>("Music").gameObject.AddComponent<MusicManager>().musicClip = new AudioClip("Intro", 30);
        EngineHost.RegisterScene("OpeningCutscene", music);
        EngineHost.RegisterScene("TitleScreen", music);
        EngineHost.RegisterScene("Level1", () => { });
        SceneManager.LoadScene("OpeningCutscene");
        EngineHost.Step();
        var source = MusicManager.instance.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        SceneManager.LoadScene("TitleScreen");
        EngineHost.Steps(2);
        Assert.Single(Object.FindObjectsOfType<MusicManager>());
        // Moving to the title screen keeps the one manager and does not restart its source.
        Assert.Equal(1, source.PlayCount);
        SceneManager.LoadScene("Level1");
        EngineHost.Step();
        // Level1 has no MusicManager and the music stops there.
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void L10_Underwater()
    {
        var log = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (m, s, t) => log.Add(m);
        var mixer = new AudioMixer();
        Level1(false, 30);
        EngineHost.Build(() =>
        {
            // A 4-unit cube centred at x = -1 spans x from -3 to 1, so both players start inside
            // it: two splash one-shots and the Underwater snapshot at full weight.
            var water = Add<BoxCollider>("Water");
            water.isTrigger = true;
            water.size = new Vector3(4, 4, 4);
            water.center = Vector3.left;
            var toggle = water.gameObject.AddComponent<UnderwaterMixerToggle>();
            toggle.mainMixer = mixer;
            toggle.audioMixerSnapshots = new[] { new AudioMixerSnapshot("Normal"), new AudioMixerSnapshot("Underwater") };
            var pit = Add<BoxCollider>("Pit");
            pit.isTrigger = true;
            // The pit spans x from -3.0 to -2.6, inside the water near its left edge.
            pit.transform.position = new Vector3(-2.8f, 0.5f, 0);
            pit.size = new Vector3(0.4f, 1, 1);
            pit.gameObject.AddComponent<DeathZone>();
        });
        Seat(0, 0);
        EngineHost.Step();
        Assert.Equal(new[] { 0f, 1 }, mixer.SnapshotWeights);
        Assert.Equal(2, AudioManager.Instance.sfxSource.OneShots.Count(c => c.name == "SFX_Water_Splash_Oneshot"));
        var drowning = players.GetPlayerByIndex(1).GetComponentInChildren<PlayerController>();
        // Waits, up to the limit of 5, for the second player's invincibility to end so the pit can
        // kill them.
        EngineHost.RunUntil(() => !drowning.GetComponent<LivePlayerData>().invincible, 5);
        Walk(KeyCode.LeftArrow, () => drowning.dead);
        Assert.Contains("player has died in water... players left in water trigger: 1", log);
        // One player remains in the water, so the snapshot stays Underwater.
        Assert.Equal(new[] { 0f, 1 }, mixer.SnapshotWeights);
        Walk(KeyCode.D, () => log.Contains("player left the water! players left in water trigger: 0"));
        // Once the last player leaves, the weights flip back to the Normal snapshot.
        Assert.Equal(new[] { 1f, 0 }, mixer.SnapshotWeights);
    }

    [Fact]
    public void L12_HealthColours()
    {
        var material = new Material();
        HaadisPlayerHealthScript health = null;
        Rigidbody striker = null;
        EngineHost.Build(() =>
        {
            health = Add<BoxCollider>("Haadi").gameObject.AddComponent<HaadisPlayerHealthScript>();
            health.gameObject.AddComponent<MeshRenderer>();
            // Sets the private myMaterial field, which the test later checks is left white.
            typeof(HaadisPlayerHealthScript).GetField("myMaterial", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(health, material);
            striker = Add<BoxCollider>("Striker").gameObject.AddComponent<Rigidbody>();
            // Without gravity the striker stays where the test puts it, at x = 5, out of reach.
            striker.useGravity = false;
            striker.tag = "Striker";
            striker.position = Vector3.right * 5;
        });
        EngineHost.Step();
        var own = health.GetComponent<Renderer>().material;
        Assert.Equal(Color.green, own.color);
        // Each pass moves the striker to x = 0.9, into contact, then back to x = 5. Colours go
        // green, yellow, red and stay red on the third hit.
        foreach (var colour in new[] { Color.yellow, Color.red, Color.red })
        {
            striker.position = Vector3.right * 0.9f;
            EngineHost.Step();
            striker.position = Vector3.right * 5;
            EngineHost.Step();
            Assert.Equal(colour, own.color);
        }
        Assert.Equal(0, health.Health);
        Assert.False(health.isAlive);
        // The colours went to the renderer's own material, not to the one set by reflection.
        Assert.Equal(Color.white, material.color);
    }
}
