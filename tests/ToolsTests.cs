/*
 * Checks the title-screen idle cutscene, random map segment placement, the console log dump and
 * the debug panel by driving EngineHost frame by frame. Each test starts from EngineHost.Reset in
 * the constructor and registers any scene it will load. It then builds objects inside
 * EngineHost.Build and moves time with Step, Steps, Press and Release before asserting on scene
 * names, hierarchy or files on disk. TitleScreen is the shared builder for the cutscene
 * controller, with options and credits hidden, so the idle timer alone decides whether the
 * cutscene starts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ToolsTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this reset runs before each one and no scene,
    /// object or key state carries over.
    /// </summary>
    public ToolsTests() => EngineHost.Reset();

    /// <summary>
    /// Options and credits start inactive because an open menu keeps the title screen, as the
    /// second test shows. The controller is returned so a test can open a menu later.
    /// </summary>
    static CutsceneController TitleScreen(float idleTime)
    {
        CutsceneController controller = null;
        EngineHost.Build(() =>
        {
            controller = new GameObject("Cutscene").AddComponent<CutsceneController>();
            controller.idleTime = idleTime;
            controller.mainMenu = new GameObject("MainMenu");
            controller.optionsMenu = new GameObject("Options");
            controller.creditsMenu = new GameObject("Credits");
            controller.optionsMenu.SetActive(false);
            controller.creditsMenu.SetActive(false);
        });
        return controller;
    }

    [Fact]
    public void L5_IdleCutscene()
    {
        // A later LoadScene of that name runs the factory, so the cutscene scene needs only one
        // placeholder object.
        EngineHost.RegisterScene("TitleScreen", () => TitleScreen(0.5f));
        EngineHost.RegisterScene("OpeningCutscene", () => new GameObject("Video"));
        SceneManager.LoadScene("TitleScreen");
        // With an idle time of 0.5, twenty frames still leave the title screen active, and thirty
        // in total reach the cutscene. The two assertions bracket the switch.
        EngineHost.Steps(20);
        Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
        EngineHost.Steps(10);
        Assert.Equal("OpeningCutscene", SceneManager.GetActiveScene().name);

        // Skipping does not need the controller that started the cutscene: a new, unconfigured one
        // returns to TitleScreen after a single frame.
        new GameObject("Skip").AddComponent<CutsceneController>().SkipCutscene();
        EngineHost.Step();
        Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L5_AKeyOrAnOpenMenuKeepsTheTitleScreen()
    {
        // The controller is built straight into the start scene, so staying put shows as the
        // active scene still being Untitled.
        EngineHost.RegisterScene("OpeningCutscene", () => { });
        var controller = TitleScreen(0.3f);
        EngineHost.Steps(10);
        // A key pressed after ten frames keeps the title screen through ten more, even with the
        // short 0.3 idle time.
        EngineHost.Press(KeyCode.Space);
        EngineHost.Steps(10);
        Assert.Equal("Untitled", SceneManager.GetActiveScene().name);
        // An open options menu keeps the title screen in place for thirty further frames.
        controller.optionsMenu.SetActive(true);
        EngineHost.Steps(30);
        Assert.Equal("Untitled", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L8_MapGeneration()
    {
        // The two segment templates are the generator's choices, and six locations 20 units apart
        // on x are where it places them.
        var segments = EngineHost.BuildPrefab(() => new[] { new GameObject("Canyon"), new GameObject("Bridge") });
        Transform[] places = null;
        EngineHost.Build(() =>
        {
            places = Enumerable.Range(0, 6).Select(i => new GameObject("Location" + i).transform).ToArray();
            // The distinct positions mean each placement check can only pass if a clone sits
            // exactly on its own location.
            for (int i = 0; i < 6; i++) places[i].position = new Vector3(20 * i, 0, 0);
            var map = new GameObject("Map").AddComponent<MapGeneration>();
            map.mapSegments = segments.ToList();
            map.locationSegments = places.ToList();
        });
        // One frame is enough for the generator to parent one clone under every location.
        EngineHost.Step();
        foreach (var place in places)
        {
            Assert.Equal(1, place.childCount);
            var segment = place.GetChild(0);
            Assert.Contains(segment.name, new[] { "Canyon(Clone)", "Bridge(Clone)" });
            Assert.Equal(place.position, segment.position);
        }
        // Random picks: not the first segment everywhere.
        Assert.Equal(2, places.Select(p => p.GetChild(0).name).Distinct().Count());
    }

    [Fact]
    public void L11_LogDump()
    {
        // HOME points at a fresh temp folder so MyDocuments resolves inside it. The StartsWith
        // check proves this before any log is written.
        string home = Directory.CreateTempSubdirectory().FullName;
        System.Environment.SetEnvironmentVariable("HOME", home);
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        string folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "410debug");
        Assert.StartsWith(home, folder);
        EngineHost.Build(() => new GameObject("Log").AddComponent<ConsoleLogOutput>());
        EngineHost.Step();
        Debug.LogWarning("boss spawned");
        // A warning logged after the component's first frame, then M and one more frame, must
        // yield exactly one LogOutput_ file that starts with "Log Enabled." and holds the warning.
        EngineHost.Press(KeyCode.M);
        EngineHost.Step();

        var file = Assert.Single(Directory.GetFiles(folder, "LogOutput_*.txt"));
        var lines = File.ReadAllLines(file);
        Assert.Equal("Log Enabled.", lines[0]);
        Assert.Contains("boss spawned", lines);
        // The dump notice itself is not written into the file.
        Assert.DoesNotContain(lines, l => l.StartsWith("Log data dumped"));
    }

    [Fact]
    public void M5_DebugPanel()
    {
        // Lobby is registered first and Level1 second, so the later jump to index 1 must bring up
        // Level1's Ground object.
        EngineHost.RegisterScene("Lobby", () => { });
        EngineHost.RegisterScene("Level1", () => new GameObject("Ground"));
        DebugBuild panel = null;
        EngineHost.Build(() =>
        {
            panel = new GameObject("Debug").AddComponent<DebugBuild>();
            panel.DebugUI = new GameObject("DebugUI");
            panel.Button = new GameObject("Button");
            panel.DebugUI.SetActive(false);
            panel.Button.SetActive(false);
        });
        // R toggles only on a fresh press. It is released for a frame before the second press
        // hides both the panel and the cursor.
        EngineHost.Press(KeyCode.R);
        EngineHost.Step();
        Assert.True(panel.DebugUI.activeSelf && panel.Button.activeSelf && Cursor.visible);
        EngineHost.Release(KeyCode.R);
        EngineHost.Step();
        EngineHost.Press(KeyCode.R);
        EngineHost.Step();
        Assert.False(panel.DebugUI.activeSelf || Cursor.visible);

        // The scene number arrives as text. After gotoScene the panel belongs to the unloaded
        // scene and is destroyed, which Unity's overloaded == reports as null.
        panel.ReadStringInput("1");
        panel.gotoScene();
        EngineHost.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Ground"));
        Assert.True(panel == null);
    }

    [Fact]
    public void M5_HideClosesThePanel()
    {
        DebugBuild panel = null;
        EngineHost.Build(() =>
        {
            panel = new GameObject("Debug").AddComponent<DebugBuild>();
            panel.DebugUI = new GameObject("DebugUI");
            panel.Button = new GameObject("Button");
        });
        // Hide turns off both objects and the cursor even though they start active, and the next R
        // press then opens the panel rather than closing it.
        panel.Hide();
        Assert.False(panel.DebugUI.activeSelf || panel.Button.activeSelf || Cursor.visible);
        EngineHost.Press(KeyCode.R);
        EngineHost.Step();
        Assert.True(panel.DebugUI.activeSelf);
    }
}
