/*
 * Drives the title and pause menus, the class-selection cursors, the lobby's character select and
 * hot join, the pause flow and the mid-game panels with simulated key presses and frame steps,
 * then checks scene loads, selection, text and component state. Each test starts from a reset
 * host, and every log message is recorded so tests can assert on what the game printed. Helpers
 * build scenes in code. Title fills the menu's public reference fields with placeholders, and
 * Cursors builds class icons and a chain of cursors. OpenLobby registers and loads the lobby
 * scene. StartLevel goes further: it joins and readies one seat, then steps until the level has
 * loaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenusTests
{
    /// <summary>
    /// Every log message in arrival order; M6 compares the whole list, so any extra message from
    /// the game fails those asserts.
    /// </summary>
    readonly List<string> logs = new List<string>();

    public MenusTests()
    {
        EngineHost.Reset();
        Application.logMessageReceived += (message, stack, type) => logs.Add(message);
    }

    /// <summary>
    /// Holds the key for exactly one frame, then runs the remaining frames with it up, so frames
    /// counts every stepped frame: the default 2 gives one pressed and one released frame, and
    /// Tap(key, 30) runs 30 frames in all. With frames = 1 the trailing Steps call gets 0.
    /// </summary>
    static void Tap(KeyCode key, int frames = 2)
    {
        EngineHost.Press(key);
        EngineHost.Step();
        EngineHost.Release(key);
        EngineHost.Steps(frames - 1);
    }

    /// <summary>
    /// A missing path makes Transform.Find return null and .gameObject throw, failing the test at
    /// that point.
    /// </summary>
    static GameObject Find(Component root, string path) => root.transform.Find(path).gameObject;

    static string Text(Component root, string path) => Find(root, path).GetComponent<TMPro.TMP_Text>().text;

    /// <summary>
    /// True while the panel carries an iTween of type "shake", the feedback checked when a class
    /// choice is refused.
    /// </summary>
    static bool Shaking(GameObject panel) => panel.GetComponents<iTween>().Any(t => t.type == "shake");

    static PlayerManager OpenLobby(int classCount = 4)
    {
        // Classes come in a fixed order (Gunner, Dragon, Sniper, Grenadier) and the first
        // classCount are kept, so StartLevel(3) leaves Grenadier out.
        var classes = new[]
        {
            Rig.Class(Rig.PlayerClass<Overcharge>("Gunner")), Rig.Class(Rig.PlayerClass<DragonBreatheShotgunBehavour>("Dragon")),
            Rig.Class(Rig.PlayerClass<PiercingSniperBehavour>("Sniper")), Rig.Class(Rig.PlayerClass<PlayerGrenade>("Grenadier")),
        }.Take(classCount).ToArray();
        PlayerManager manager = null;
        // The Lobby builder assigns manager through the closure, so the returned value is set only
        // once the host has run that builder during the step after LoadScene.
        EngineHost.RegisterScene("Lobby", () => manager = Lobby.Scene(classes, "Level1"));
        EngineHost.RegisterScene("TitleScreen", () => new GameObject("Title"));
        EngineHost.RegisterScene("Level1", () =>
        {
            // Ground is 1 unit tall centred at y = -0.5, so its top is at y = 0, and it spans x
            // from -50 to 50.
            var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 4);
        });
        SceneManager.LoadScene("Lobby");
        EngineHost.Step();
        return manager;
    }

    static PlayerManager StartLevel(int classCount = 4)
    {
        var manager = OpenLobby(classCount);
        // S joins a seat, which shows Gunner first, and Alpha1 readies it; 160 frames match
        // M1_CharacterSelect, where the countdown hits zero and Level1 loads 160 frames after the
        // ready press.
        Tap(KeyCode.S);
        Tap(KeyCode.Alpha1);
        EngineHost.Steps(160);
        return manager;
    }

    /// <summary>
    /// Throws if the EventSystem has nothing selected.
    /// </summary>
    static string Selected() => EventSystem.current.currentSelectedGameObject.name;

    static TitleScreen Title(bool pause)
    {
        TitleScreen menu = null;
        EngineHost.Build(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            menu = new GameObject(pause ? "pausemenu" : "Menu").AddComponent<TitleScreen>();
            menu.ispausemenu = pause;
            // Each public Animator, AudioSource and GameObject field gets its own new object named
            // after the field, so no reference field of those types is left null.
            foreach (var field in typeof(TitleScreen).GetFields())
                if (field.FieldType == typeof(Animator)) field.SetValue(menu, new GameObject(field.Name).AddComponent<Animator>());
                else if (field.FieldType == typeof(AudioSource)) field.SetValue(menu, new GameObject(field.Name).AddComponent<AudioSource>());
                else if (field.FieldType == typeof(GameObject)) field.SetValue(menu, new GameObject(field.Name));
            // Only possible after the loop, because startbutton is one of the fields it fills.
            menu.selectedbutton = menu.startbutton;
            // Both side pages start hidden so the title page is the one shown.
            menu.optionspage.SetActive(false);
            menu.creditspage.SetActive(false);
            menu.volumeslider = new GameObject("Volume").AddComponent<Slider>();
            // The minimum stays above zero here; the decibel test later lowers it to reach the
            // zero case.
            menu.volumeslider.minValue = 0.0001f;
            menu.volumeslider.value = 1;
            menu.masterMixer = new AudioMixer();
            menu.volumeName = "Master";
            // Every slider change, keyed or assigned in code, goes through UpdateValueOnChange to
            // the mixer.
            menu.volumeslider.onValueChanged.AddListener(menu.UpdateValueOnChange);
        });
        return menu;
    }

    /// <summary>
    /// Taps each key in turn, two frames apiece, and records the selected button after each, joined
    /// with spaces, so one string shows the whole navigation path.
    /// </summary>
    static string Cycle(params KeyCode[] keys) => string.Join(" ", keys.Select(k => { Tap(k); return Selected(); }));

    [Fact]
    public void M3_TitleScreen()
    {
        TitleScreen menu = null;
        EngineHost.RegisterScene("TitleScreen", () => menu = Title(false));
        // A single object named "Tracker" marks which scene was loaded.
        EngineHost.RegisterScene("Lobby", () => new GameObject("Tracker"));
        SceneManager.LoadScene("TitleScreen");
        EngineHost.Step();
        // Trace: None leaves startbutton; S and DownArrow step to options and credits; K reaches
        // quit; Keypad5 wraps to start; W wraps up to quit; UpArrow goes to credits. Each of these
        // keys is accepted for up or down.
        Assert.Equal("startbutton optionsbutton creditbutton quitbutton startbutton quitbutton creditbutton",
            Cycle(KeyCode.None, KeyCode.S, KeyCode.DownArrow, KeyCode.K, KeyCode.Keypad5, KeyCode.W, KeyCode.UpArrow));
        // Six of the seven taps moved the selection, one scroll sound each; the None tap played
        // nothing.
        Assert.Equal(6, menu.scroll.PlayCount);

        // The scene change is delayed: 15 frames after playbutton the title scene is still active
        // and the exit animator has received "end", and 10 frames later build index 1, the scene
        // holding Tracker, is active.
        menu.playbutton();
        EngineHost.Steps(15);
        Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
        Assert.Contains("end", menu.exitAnimator.Triggers);
        EngineHost.Steps(10);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Tracker"));
    }

    [Fact]
    public void M3_PauseVariantSkipsCreditsAndItsAnimations()
    {
        var menu = Title(true);
        EngineHost.Step();
        // In the pause variant credits are skipped: from start, S goes to options and then
        // straight to quit, then wraps to start; W climbs back through quit to options.
        Assert.Equal("optionsbutton quitbutton startbutton quitbutton optionsbutton",
            Cycle(KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.W, KeyCode.W));
        // No frames are stepped after optionsButton here, whereas the title-screen test steps 35
        // first.
        menu.optionsButton();
        Assert.True(menu.options && menu.optionspage.activeSelf && !menu.titlepage.activeSelf);
        // J lowers the volume by 0.1 and L raises it back; Alpha1 then leaves options.
        Tap(KeyCode.J);
        Assert.Equal(0.9f, menu.volumeslider.value, 3);
        Tap(KeyCode.L);
        Assert.Equal(1, menu.volumeslider.value, 3);
        Tap(KeyCode.Alpha1);
        Assert.True(menu.titlepage.activeSelf && !menu.optionspage.activeSelf && !menu.options);
        // Opening and closing options in the pause variant fired no trigger on the title or
        // options-title animators.
        Assert.Empty(menu.titleAnimator.Triggers.Concat(menu.optionsTitle.Triggers));
    }

    [Fact]
    public void M3_OptionsVolumeInDecibelsCreditsAndQuit()
    {
        var menu = Title(false);
        EngineHost.Step();
        menu.optionsButton();
        EngineHost.Steps(35);
        Assert.True(menu.options && menu.optionspage.activeSelf && !menu.titlepage.activeSelf);
        // Five taps at 0.1 each bring the slider from 1 to 0.5.
        foreach (var key in new[] { KeyCode.A, KeyCode.LeftArrow, KeyCode.J, KeyCode.Keypad4, KeyCode.A })
            Tap(key);
        Assert.Equal(0.5f, menu.volumeslider.value, 3);
        // The mixer gets 20 times log10 of the value in decibels: 0.5 gives -6.02, 0.1 gives -20,
        // and 0.2 (one D tap up from 0.1) gives -13.98. At zero the logarithm has no finite value,
        // and -80 is expected instead.
        menu.masterMixer.GetFloat("Master", out float decibels);
        Assert.Equal(-6.02f, decibels, 2);
        menu.volumeslider.value = 0.1f;
        Assert.Equal(-20f, menu.masterMixer.Floats["Master"], 3);
        Tap(KeyCode.D);
        Assert.Equal(-13.98f, menu.masterMixer.Floats["Master"], 2);
        // minValue must drop first, because a Slider clamps an assigned value to its range and 0
        // would otherwise become 0.0001.
        menu.volumeslider.minValue = 0;
        menu.volumeslider.value = 0;
        Assert.Equal(-80f, menu.masterMixer.Floats["Master"], 3);

        // H leaves options; 30 frames run before the page flags are checked.
        Tap(KeyCode.H, 30);
        Assert.True(menu.titlepage.activeSelf && !menu.optionspage.activeSelf && !menu.options);
        menu.Creditsbutton();
        EngineHost.Steps(40);
        Assert.True(menu.credits && menu.creditspage.activeSelf && !menu.titlepage.activeSelf);
        Assert.Contains("Begin", menu.creditsText.Triggers);
        // While credits show, S still moves the button selection, which lands on startbutton.
        Tap(KeyCode.S);
        Assert.Equal("startbutton", Selected());
        Tap(KeyCode.Slash, 30);
        Assert.True(menu.titlepage.activeSelf && !menu.creditspage.activeSelf && !menu.credits);
        // Two back sounds, matching the two pages closed with H and with Slash.
        Assert.Equal(2, menu.back.PlayCount);

        menu.OnQuit();
        // Quitting is observed through the host's flag.
        Assert.True(EngineHost.QuitRequested);
    }

    /// <summary>
    /// Builds four trigger icons tagged class1 to class4 at x = 0, 150, 300 and 450, then count
    /// cursors numbered from the digit in firstTag. Each cursor has a gravity-free Rigidbody, which
    /// Unity needs on one side for trigger events with the icons. dynamic sets the fields because T
    /// may be either cursor script, and both expose the same field names. Each cursor's nextplayer
    /// starts as an inactive placeholder; for later cursors, the previous cursor's nextplayer is
    /// pointed at the new one, which starts inactive.
    /// </summary>
    static T[] Cursors<T>(int count, string firstTag) where T : MonoBehaviour
    {
        var cursors = new T[count];
        EngineHost.Build(() =>
        {
            var icons = Enumerable.Range(1, 4).Select(i =>
            {
                var icon = new GameObject("Class" + i) { tag = "class" + i };
                icon.transform.position = new Vector3(150 * (i - 1), 0, 0);
                icon.AddComponent<BoxCollider>().isTrigger = true;
                return icon;
            }).ToArray();
            // Reads the digit after the letter, so "p4" gives 4; only single-digit tags fit.
            int first = firstTag[1] - '0';
            for (int i = 0; i < count; i++)
            {
                var cursor = new GameObject("Cursor" + (first + i)) { tag = "p" + (first + i) };
                cursor.AddComponent<BoxCollider>().isTrigger = true;
                cursor.AddComponent<Rigidbody>().useGravity = false;
                var script = cursors[i] = cursor.AddComponent<T>();
                dynamic s = script;
                s.class1 = icons[0]; s.class2 = icons[1]; s.class3 = icons[2]; s.class4 = icons[3];
                // Equal to the x of the last icon.
                s.maxRange = 450f;
                s.controlling = true;
                s.playertext = new GameObject("Text" + (first + i));
                s.nextplayer = new GameObject("Cursor" + (first + i + 1));
                s.playertext.SetActive(false);
                s.nextplayer.SetActive(false);
                if (i > 0) { ((dynamic)cursors[i - 1]).nextplayer = cursor; cursor.SetActive(false); }
            }
        });
        return cursors;
    }

    [Fact]
    public void M6_CursorSelect()
    {
        var cursors = Cursors<characterselectionscript>(2, "p1");
        EngineHost.Step();
        // The asserts fit a move of one icon, 150 units, per tap: D to 150, Left back to 0, then
        // Rights to 150, 300 and 450, with the fourth held at maxRange. Three Lefts then bring it
        // back over class1.
        foreach (var key in new[] { KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow })
            Tap(key);
        Assert.Equal(450, cursors[0].transform.position.x);
        for (int i = 0; i < 3; i++) Tap(KeyCode.LeftArrow);
        // Confirming tags the chosen icon "selected", logs the choice, shows the player text,
        // activates the next cursor and stops the first.
        Tap(KeyCode.Slash);
        Assert.Equal(new[] { "p1 chose class1" }, logs);
        Assert.Equal("selected", cursors[0].class1.tag);
        Assert.True(cursors[0].playertext.activeSelf && cursors[1].gameObject.activeSelf && !cursors[0].controlling);

        // The second cursor starts at x = 0 over the already taken class1, so its confirm only
        // logs "nuh-uh".
        Tap(KeyCode.Alpha1);
        Assert.Equal("nuh-uh", logs.Last());
        // One step straight off the taken class: the cursor leaves it before it enters the next.
        Tap(KeyCode.D);
        Tap(KeyCode.Alpha1);
        Assert.Equal("p2 chose class2", logs.Last());
        Assert.True(cursors[1].playertext.activeSelf && !cursors[1].controlling);
    }

    [Fact]
    public void M6_LastCursorHandsOnToNoneAndTheTestCursorOnlyStops()
    {
        // The p4 cursor is flagged isPlayer4; the p3 cursor runs the other script.
        var last = Cursors<characterselectionscript>(1, "p4")[0];
        last.isPlayer4 = true;
        var test = Cursors<tylertestscript>(1, "p3")[0];
        EngineHost.Step();
        Tap(KeyCode.Keypad6);
        Tap(KeyCode.Keypad2);
        Tap(KeyCode.L);
        Tap(KeyCode.H);
        Tap(KeyCode.L);
        // Only the p4 cursor logs a choice. The other script stops its cursor at x = 150 but
        // leaves the icon tags as they were, and the last cursor's placeholder nextplayer stays
        // inactive.
        Assert.Equal(new[] { "p4 chose class2" }, logs);
        Assert.False(last.controlling || test.controlling || last.nextplayer.activeSelf);
        Assert.Equal(150, test.transform.position.x);
        Assert.Equal("class1", test.class1.tag);
    }

    [Fact]
    public void M1_CharacterSelect()
    {
        var manager = OpenLobby();
        var select = manager.PlayerSelect;
        // Before the level, Escape must not open the hot-join alert.
        Tap(KeyCode.Escape);
        Assert.False(Find(manager.HotJoinUI, "HotjoinAlert").activeSelf);
        Assert.False(Find(select, "1PlayerPanel").activeSelf);
        Tap(KeyCode.S);
        Assert.True(Find(select, "1PlayerPanel").activeSelf);
        Assert.Equal("Gunner", Text(select, "1PlayerPanel/ClassTex"));
        Tap(KeyCode.D);
        Assert.Equal("Dragon", Text(select, "1PlayerPanel/ClassTex"));
        Tap(KeyCode.Alpha1);
        // "3" shows right after the ready tap and "1" 110 frames later, with only the lobby
        // loaded. After 50 more it reads "0", Level1 is loaded as a second scene and the select
        // screen is hidden.
        Assert.Equal("Starting in: 3", select.timertext.text);
        EngineHost.Steps(110);
        Assert.Equal("Starting in: 1", select.timertext.text);
        Assert.Equal(1, SceneManager.loadedSceneCount);
        EngineHost.Steps(50);

        Assert.Equal("Starting in: 0", select.timertext.text);
        Assert.Contains("Starting Game...", logs);
        Assert.Equal("Level1", SceneManager.GetSceneAt(1).name);
        Assert.False(select.gameObject.activeSelf);
        // The seat's first child is the spawned body, named after the chosen class; 20 more frames
        // let it land on Level1's ground.
        var player = manager.GetPlayerByIndex(0);
        Assert.Equal("Dragon", player.transform.GetChild(0).name);
        EngineHost.Steps(20);
        Assert.True(player.GetComponentInChildren<CharacterController>().isGrounded);
        // Seat 1's join prompt is hidden because the seat is taken, while seat 2's is shown.
        Assert.True(manager.HotJoinUI.unlocked && !Find(manager.HotJoinUI, "JoinPlayer1").activeSelf && Find(manager.HotJoinUI, "JoinPlayer2").activeSelf);
        Assert.Equal(1, manager.numPlayers);
    }

    [Fact]
    public void M1_TwoSeatsJoinOnOneFrameATakenClassShakesAndUnreadyStopsTheCountdown()
    {
        var select = OpenLobby().PlayerSelect;
        // Both keys on one frame must join both seats on that frame.
        EngineHost.Press(KeyCode.W, KeyCode.UpArrow);
        EngineHost.Step();
        Assert.True(Find(select, "1PlayerPanel").activeSelf && Find(select, "2PlayerPanel").activeSelf);
        // Slash readies seat 2 on the class both seats start on, so seat 1 trying it shakes its
        // panel and starts no countdown.
        Tap(KeyCode.Slash);
        Tap(KeyCode.Alpha1);
        Assert.True(Shaking(Find(select, "1PlayerPanel")));
        Assert.Equal("", select.timertext.text);
        Tap(KeyCode.D);
        Tap(KeyCode.Alpha1);
        Assert.Equal("Starting in: 3", select.timertext.text);
        // Seat 2 unreadies 100 frames into the countdown, which clears the text; 150 more frames,
        // past where the start would have come, load nothing.
        EngineHost.Steps(100);
        Tap(KeyCode.Slash);
        Assert.Equal("", select.timertext.text);
        EngineHost.Steps(150);
        Assert.Equal(1, SceneManager.loadedSceneCount);
        Assert.DoesNotContain("Starting Game...", logs);
        // Both ready, one leaves and a new seat joins unready: no start.
        Tap(KeyCode.Slash);
        Tap(KeyCode.Period);
        Tap(KeyCode.K);
        EngineHost.Steps(200);
        Assert.DoesNotContain("Starting Game...", logs);
    }

    [Fact]
    public void M1_TheLastPlayerOutLoadsBuildIndexOne()
    {
        var select = OpenLobby().PlayerSelect;
        EngineHost.Press(KeyCode.A, KeyCode.LeftArrow);
        EngineHost.Step();
        Tap(KeyCode.Alpha1);
        // Holding BackQuote and Period empties both seats; 60 frames shrink both panels to zero
        // scale, and with nobody left the host must reach build index 1 with only one scene
        // loaded.
        EngineHost.Press(KeyCode.BackQuote, KeyCode.Period);
        EngineHost.Steps(60);
        Assert.Equal(Vector3.zero, Find(select, "1PlayerPanel").transform.localScale);
        Assert.Equal(Vector3.zero, Find(select, "2PlayerPanel").transform.localScale);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 2));
        Assert.Equal(1, SceneManager.loadedSceneCount);
    }

    [Fact]
    public void M2_HotJoin()
    {
        var manager = StartLevel();
        var hotJoin = manager.HotJoinUI;
        // StartLevel leaves seat 1 on Gunner; Escape in the level opens the hot-join alert.
        Tap(KeyCode.Escape);
        Assert.True(Find(hotJoin, "HotjoinAlert").activeSelf);
        // K joins seat 3 and hides its join prompt; L steps to Dragon and H spawns a Dragon body
        // in a seat tagged "p3", closing panel and alert.
        Tap(KeyCode.K);
        Assert.True(Find(hotJoin, "3PlayerPanel").activeSelf && !Find(hotJoin, "JoinPlayer3").activeSelf);
        Tap(KeyCode.L);
        Assert.Equal("Dragon", Text(hotJoin, "3PlayerPanel/ClassTex"));
        Tap(KeyCode.H);
        Assert.Equal("Dragon", manager.GetPlayerByIndex(2).transform.GetChild(0).name);
        Assert.Equal("p3", manager.GetPlayerByIndex(2).tag);
        Assert.False(Find(hotJoin, "3PlayerPanel").activeSelf || Find(hotJoin, "HotjoinAlert").activeSelf);
        Assert.Equal(2, manager.numPlayers);
    }

    [Fact]
    public void M2_HotJoinShakesStopsAtTheLastClassBacksOutAndCloses()
    {
        var manager = StartLevel(3);
        var hotJoin = manager.HotJoinUI;
        Tap(KeyCode.Escape);
        EngineHost.Press(KeyCode.I, KeyCode.Keypad8);
        EngineHost.Step();
        Assert.True(Find(hotJoin, "3PlayerPanel").activeSelf && Find(hotJoin, "4PlayerPanel").activeSelf);
        Tap(KeyCode.H);
        // Seat 3 starts on Gunner, which is taken, so H shakes its panel and spawns nothing.
        Assert.True(Shaking(Find(hotJoin, "3PlayerPanel")));
        Assert.Null(manager.GetPlayerByIndex(2));
        // With three classes, four L taps end on Sniper, the last class, without wrapping.
        for (int i = 0; i < 4; i++) Tap(KeyCode.L);
        Assert.Equal("Sniper", Text(hotJoin, "3PlayerPanel/ClassTex"));
        // On one frame H confirms seat 3 and Keypad1 backs seat 4 out, restoring its join prompt.
        EngineHost.Press(KeyCode.H, KeyCode.Keypad1);
        EngineHost.Step();
        Assert.Equal("Sniper", manager.GetPlayerByIndex(2).transform.GetChild(0).name);
        Assert.True(Find(hotJoin, "JoinPlayer4").activeSelf && !Find(hotJoin, "HotjoinAlert").activeSelf);
        Assert.Equal(2, manager.numPlayers);

        // Two Escapes open then close the alert. A third opens it: the alert is still open 240
        // frames later and closed 20 frames after that without input.
        Tap(KeyCode.Escape);
        Tap(KeyCode.Escape);
        Assert.False(Find(hotJoin, "HotjoinAlert").activeSelf);
        Tap(KeyCode.Escape, 240);
        Assert.True(Find(hotJoin, "HotjoinAlert").activeSelf);
        EngineHost.Steps(20);
        Assert.False(Find(hotJoin, "HotjoinAlert").activeSelf);
        Assert.DoesNotContain(logs, l => l.Contains("Exception"));
    }

    [Fact]
    public void M4_Pause()
    {
        var manager = StartLevel();
        var menu = Title(true);
        PauseMenu pause = null;
        EngineHost.Build(() => (pause = new GameObject("Pause").AddComponent<PauseMenu>()).titlescreen = menu);
        EngineHost.Step();
        Assert.False(menu.gameObject.activeSelf);
        EngineHost.Press(KeyCode.Escape);
        // Pause needs Escape held: at 140 frames time still runs, and by 160 the menu is active,
        // timeScale is 0 and the player is deactivated with its hitbox off.
        EngineHost.Steps(140);
        Assert.Equal(1, Time.timeScale);
        EngineHost.Steps(20);
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        var player = manager.GetPlayerByIndex(0).GetComponentInChildren<PlayerController>();
        Assert.True(player.deactivated && !player.playerHitbox.enabled);
        EngineHost.Release(KeyCode.Escape);
        // Menu navigation still works with time stopped.
        Tap(KeyCode.S);
        Assert.Equal("optionsbutton", Selected());

        // resume returns control at once: D moves the player within 10 frames, and mainMenu
        // reaches the title scene within 5.
        pause.resume();
        float x = player.transform.position.x;
        EngineHost.Press(KeyCode.D);
        EngineHost.Steps(10);
        Assert.True(player.transform.position.x > x);
        Assert.False(menu.gameObject.activeSelf || player.deactivated);
        pause.mainMenu();
        EngineHost.Steps(5);
        Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M7_Panels()
    {
        var manager = StartLevel();
        var ui = Object.FindFirstObjectByType<MidGameUI>();
        // Only seat 1 has joined, so only its background shows. setUIVisible(false) hides lives
        // and background, and true brings back even the unused Player 4 Special.
        Assert.True(Find(ui, "Player 1 UI/Background").activeSelf && !Find(ui, "Player 2 UI/Background").activeSelf);
        Assert.Equal("3", Text(ui, "Player 1 UI/Lives"));
        ui.setUIVisible(false);
        Assert.False(Find(ui, "Player 1 UI/Lives").activeSelf || Find(ui, "Player 1 UI/Background").activeSelf);
        ui.setUIVisible(true);
        Assert.True(Find(ui, "Player 4 UI/Special").activeSelf && Find(ui, "Player 1 UI").activeSelf);

        var body = manager.GetPlayerByIndex(0).transform.GetChild(0);
        Player card = null;
        LivesDisplay lives = null;
        EngineHost.Build(() =>
        {
            // Player fills the two Text fields from its PlayerData by the first frame; the
            // LivesDisplay is tagged "p1 Lives" and bound to seat 1's LivePlayerData.
            card = new GameObject("Card").AddComponent<Player>();
            card.playerData = ScriptableObject.CreateInstance<PlayerData>();
            card.playerData.Class = "Gunner";
            card.playerData.classDescription = "Fires fast";
            card.ClassText = new GameObject("Class").AddComponent<Text>();
            card.classDescriptionText = new GameObject("Description").AddComponent<Text>();
            var text = new GameObject("Lives") { tag = "p1 Lives" }.AddComponent<Text>();
            lives = text.gameObject.AddComponent<LivesDisplay>();
            lives.playerData = body.GetComponent<LivePlayerData>();
        });
        EngineHost.Step();
        Assert.Equal("Gunner Fires fast", card.ClassText.text + " " + card.classDescriptionText.text);
        Assert.Equal("3", lives.GetComponent<Text>().text);
        // Spawn invincibility must end first, or the DeathZone placed on the body would cost no
        // life; two frames after it appears, the display reads 2.
        Assert.True(EngineHost.RunUntil(() => !lives.playerData.invincible, 3));
        EngineHost.Build(() =>
        {
            var zone = new GameObject("DeathZone").AddComponent<DeathZone>();
            zone.transform.position = body.position;
            zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        });
        EngineHost.Steps(2);
        Assert.Equal("2", lives.GetComponent<Text>().text);
    }
}
