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
    readonly List<string> logs = new List<string>();

    public MenusTests()
    {
        EngineHost.Reset();
        Application.logMessageReceived += (message, stack, type) => logs.Add(message);
    }

    static void Tap(KeyCode key, int frames = 2)
    {
        EngineHost.Press(key);
        EngineHost.Steps(frames);
    }

    static string Selected() => EventSystem.current.currentSelectedGameObject.name;

    static TitleScreen Title(bool pause)
    {
        TitleScreen menu = null;
        EngineHost.Build(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            menu = new GameObject("Menu").AddComponent<TitleScreen>();
            menu.ispausemenu = pause;
            foreach (var field in typeof(TitleScreen).GetFields())
                if (field.FieldType == typeof(Animator)) field.SetValue(menu, new GameObject(field.Name).AddComponent<Animator>());
                else if (field.FieldType == typeof(AudioSource)) field.SetValue(menu, new GameObject(field.Name).AddComponent<AudioSource>());
                else if (field.FieldType == typeof(GameObject)) field.SetValue(menu, new GameObject(field.Name));
            menu.selectedbutton = menu.startbutton;
            menu.optionspage.SetActive(false);
            menu.creditspage.SetActive(false);
            menu.volumeslider = new GameObject("Volume").AddComponent<Slider>();
            menu.volumeslider.minValue = 0.0001f;
            menu.volumeslider.value = 1;
            menu.masterMixer = new AudioMixer();
            menu.volumeName = "Master";
            menu.volumeslider.onValueChanged.AddListener(menu.UpdateValueOnChange);
        });
        return menu;
    }

    static string Cycle(params KeyCode[] keys) => string.Join(" ", keys.Select(k => { Tap(k); return Selected(); }));

    [Fact]
    public void M3_TitleScreen()
    {
        TitleScreen menu = null;
        EngineHost.RegisterScene("TitleScreen", () => menu = Title(false));
        EngineHost.RegisterScene("Lobby", () => new GameObject("Tracker"));
        SceneManager.LoadScene("TitleScreen");
        EngineHost.Step();
        Assert.Equal("startbutton optionsbutton creditbutton quitbutton startbutton quitbutton creditbutton",
            Cycle(KeyCode.None, KeyCode.S, KeyCode.DownArrow, KeyCode.K, KeyCode.Keypad5, KeyCode.W, KeyCode.UpArrow));
        Assert.Equal(6, menu.scroll.PlayCount);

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
        Assert.Equal("optionsbutton quitbutton startbutton quitbutton optionsbutton",
            Cycle(KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.W, KeyCode.W));
        menu.optionsButton();
        Assert.True(menu.options && menu.optionspage.activeSelf && !menu.titlepage.activeSelf);
        Tap(KeyCode.L);
        Assert.Equal(1, menu.volumeslider.value);
        Tap(KeyCode.Alpha1);
        Assert.True(menu.titlepage.activeSelf && !menu.optionspage.activeSelf && !menu.options);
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
        foreach (var key in new[] { KeyCode.A, KeyCode.LeftArrow, KeyCode.J, KeyCode.Keypad4, KeyCode.A })
            Tap(key);
        Assert.Equal(0.5f, menu.volumeslider.value, 3);
        menu.masterMixer.GetFloat("Master", out float decibels);
        Assert.Equal(-6.02f, decibels, 2);
        menu.volumeslider.value = 0.1f;
        Assert.Equal(-20f, menu.masterMixer.Floats["Master"], 3);
        Tap(KeyCode.D);
        Assert.Equal(-13.98f, menu.masterMixer.Floats["Master"], 2);

        Tap(KeyCode.H, 30);
        Assert.True(menu.titlepage.activeSelf && !menu.optionspage.activeSelf && !menu.options);
        menu.Creditsbutton();
        EngineHost.Steps(40);
        Assert.True(menu.credits && menu.creditspage.activeSelf && !menu.titlepage.activeSelf);
        Assert.Contains("Begin", menu.creditsText.Triggers);
        Tap(KeyCode.S);
        Assert.Equal("startbutton", Selected());
        Tap(KeyCode.Slash, 30);
        Assert.True(menu.titlepage.activeSelf && !menu.creditspage.activeSelf && !menu.credits);
        Assert.Equal(2, menu.back.PlayCount);

        menu.OnQuit();
        Assert.True(EngineHost.QuitRequested);
    }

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
            int first = firstTag[1] - '0';
            for (int i = 0; i < count; i++)
            {
                var cursor = new GameObject("Cursor" + (first + i)) { tag = "p" + (first + i) };
                cursor.AddComponent<BoxCollider>().isTrigger = true;
                cursor.AddComponent<Rigidbody>().useGravity = false;
                var script = cursors[i] = cursor.AddComponent<T>();
                dynamic s = script;
                s.class1 = icons[0]; s.class2 = icons[1]; s.class3 = icons[2]; s.class4 = icons[3];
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
        foreach (var key in new[] { KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow })
            Tap(key);
        Assert.Equal(450, cursors[0].transform.position.x);
        for (int i = 0; i < 3; i++) Tap(KeyCode.LeftArrow);
        Tap(KeyCode.Slash);
        Assert.Equal(new[] { "p1 chose class1" }, logs);
        Assert.Equal("selected", cursors[0].class1.tag);
        Assert.True(cursors[0].playertext.activeSelf && cursors[1].gameObject.activeSelf && !cursors[0].controlling);

        Tap(KeyCode.Alpha1);
        Assert.Equal("nuh-uh", logs.Last());
        Tap(KeyCode.D);
        Tap(KeyCode.D);
        Tap(KeyCode.Alpha1);
        Assert.Equal("p2 chose class3", logs.Last());
        Assert.True(cursors[1].playertext.activeSelf && !cursors[1].controlling);
    }

    [Fact]
    public void M6_LastCursorHandsOnToNoneAndTheTestCursorOnlyStops()
    {
        var last = Cursors<characterselectionscript>(1, "p4")[0];
        last.isPlayer4 = true;
        var test = Cursors<tylertestscript>(1, "p3")[0];
        EngineHost.Step();
        Tap(KeyCode.Keypad6);
        Tap(KeyCode.Keypad2);
        Tap(KeyCode.L);
        Tap(KeyCode.H);
        Tap(KeyCode.L);
        Assert.Equal(new[] { "p4 chose class2" }, logs);
        Assert.False(last.controlling || test.controlling || last.nextplayer.activeSelf);
        Assert.Equal(150, test.transform.position.x);
        Assert.Equal("class1", test.class1.tag);
    }
}
