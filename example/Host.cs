// The host's part, which the Unity editor and player do for the real game: it builds the scene in
// code (no scene files are written), runs the engine stand-in's frames and takes the player's input as
// typed lines. After each line it prints what the screen shows; the log stays on stderr.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static state outlives scene reloads: buttons and panels hold the current build's objects, Build
/// empties them first, and Do and Show read them between frames.
/// </summary>
public static class Host
{
    public const string SceneName = "Game";
    /// <summary>
    /// Maps the typed name to the button's object and its handler; the object carries no component
    /// and only decides, through activeInHierarchy, whether a click counts.
    /// </summary>
    static readonly Dictionary<string, (GameObject button, Action handler)> buttons =
        new Dictionary<string, (GameObject, Action)>();
    static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// Input ends when Application.Quit sets Engine.quit or stdin closes; the screen is printed
    /// once before the first command and after each one.
    /// </summary>
    public static void Main()
    {
        Launch();
        Console.WriteLine(Show());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
            Console.WriteLine(Show());
        }
        // Writing here keeps PlayerPrefs set during play for the next launch, which Engine.Launch
        // reloads, also when input simply ends without a quit.
        PlayerPrefs.Save();
    }

    /// <summary>Loads the scene and runs its first frame, so every script has started before input.</summary>
    public static void Launch()
    {
        // Registered under SceneName so that a SceneManager.LoadScene of that name, carried out at
        // a frame's end, calls Build again for a fresh scene.
        Engine.scenes[SceneName] = Build;
        Engine.Launch(SceneName);
        Engine.Frame();
    }

    /// <summary>click NAME, drag FROM TO (shares of the screen width), key escape, wait SECONDS.</summary>
    public static void Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An empty line gives no first word, so FirstOrDefault is null and the default branch
        // prints the command list.
        switch (w.FirstOrDefault())
        {
            case "click":
                // An unknown name, or a button under a hidden panel, is ignored, yet both frames
                // below still run; a handler's exception is logged and play goes on.
                if (buttons.TryGetValue(w[1], out var b) && b.button.activeInHierarchy)
                {
                    try { b.handler(); }
                    catch (Exception e) { Debug.LogError(e); }
                }
                // The second frame starts the scene that a button reloads.
                Engine.Frame();
                Engine.Frame();
                break;
            case "drag":
                // The pointer moves in six steps, i from 0 to 5, at mid-height; drag 0.2 0.8 gives
                // x of 216, 345.6, 475.2, 604.8, 734.4 and 864 on the 1080-wide screen.
                float from = Number(w[1]), to = Number(w[2]);
                // Held for all six frames, so only the first of them sees GetMouseButtonDown,
                // since the frame before ended with the button up.
                Input.mouseHeld = true;
                for (int i = 0; i <= 5; i++)
                {
                    Input.mousePosition = new Vector3((from + (to - from) * i / 5) * Screen.width, Screen.height / 2f, 0);
                    Engine.Frame();
                }
                // Releasing and running one more frame lets scripts see the button up before the
                // next command.
                Input.mouseHeld = false;
                Engine.Frame();
                break;
            case "key":
                // Only escape is known; any other key name just runs one frame. The press lasts
                // for that frame alone, since Input.EndFrame clears it.
                if (w[1] == "escape") Input.PressKey(KeyCode.Escape);
                Engine.Frame();
                break;
            case "wait":
                // Engine.Run runs seconds times the 30-frame rate, rounded: wait 1.5 is 45 frames,
                // wait 0.01 none; it stops early once the game quits.
                Engine.Run(Number(w[1]));
                break;
            default:
                Console.Error.WriteLine("commands: click NAME, drag FROM TO, key escape, wait SECONDS");
                break;
        }
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same whatever the machine's locale; text that is not a
    /// number throws a FormatException.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Where a hurdle's gap is, in degrees from under the falling object (0: it falls through).</summary>
    public static float GapAngle(GameObject hurdle)
    {
        // The gap lies on the hurdle's local x axis, so turning Vector3.right by the hurdle's
        // rotation gives its world direction, and atan2 of -z against x reads its angle in the
        // horizontal plane, where 0 points at the object's x = 2. Built with Euler(-90, 0, 0) then
        // Rotate(0, 0, 90), the gap comes out as (0, 0, -1), which reads 90.
        Vector3 gap = hurdle.transform.rotation * Vector3.right;
        return (float)(Math.Atan2(-gap.z, gap.x) * 180 / Math.PI);
    }

    public static string Show()
    {
        // Only panels active in the hierarchy are listed, and Engine.Live yields only active
        // objects, so labels under a hidden panel do not print.
        var s = new StringBuilder("panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        foreach (var g in Engine.Live())
        {
            var text = g.GetComponent<Text>();
            if (text != null) s.Append("\n" + g.name + ": " + text.text);
            var image = g.GetComponent<Image>();
            // An image without a sprite prints its fill, 0.5 as fill 0.50; one with a sprite, as
            // the sound button's, prints the sprite's name.
            if (image != null) s.Append("\n" + g.name + ": " + (image.sprite != null ? image.sprite.name : "fill " + image.fillAmount.ToString("0.00")));
        }
        var ball = BallController.Instance;
        s.Append("\nobject: height " + ball.transform.position.y.ToString("0.00") + (ball.gameObject.activeSelf ? "" : " (hidden)"));
        // Each hurdle in level order: its gap rounded to whole degrees while it is active, broken
        // once it has been switched off.
        s.Append("\nhurdle gaps: " + string.Join(", ", PlatformsControllerLevel.Instance.HurdlesGenerated.Select(
            h => h.activeSelf ? (int)Math.Round(GapAngle(h)) + "°" : "broken")));
        return s.ToString();
    }

    /// <summary>
    /// The parent is set before SetActive, so activeInHierarchy already sees the parent's state;
    /// during Build, Engine.building keeps SetActive and AddComponent from waking scripts, which
    /// LoadScene does after the build.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    static GameObject Panel(string name, bool active)
    {
        // Panels are top-level objects, registered for Show's first line.
        var g = Obj(name, null, active);
        panels.Add(g);
        return g;
    }

    static Text Label(string name, GameObject parent) => Obj(name, parent).AddComponent<Text>();

    /// <summary>
    /// A later button of the same name replaces the earlier entry.
    /// </summary>
    static void Button(string name, GameObject parent, Action handler) => buttons[name] = (Obj(name, parent), handler);

    /// <summary>The scene that the editor would load; the game reloads it by name.</summary>
    static void Build()
    {
        // Build runs again on each reload, after LoadScene has destroyed the old objects, so
        // entries left over would point at them.
        buttons.Clear();
        panels.Clear();
        var game = Obj("GameController").AddComponent<GameController>();
        game.gameObject.AddComponent<count>();
        game.CameraLerpStrenght = 0.2f;
        game.CameraYOffset = 3;
        game.RotateSpeed = 360;
        game.TimeforGameOver = 1;
        game.ComboTimeout = 1.5f;
        game.AudioVolume = 1;

        var start = Panel("StartCanvas", true);
        var hud = Panel("HUD", false);
        var menu = Obj("MenuController").AddComponent<MenuController>();
        menu.ScoreText = Label("Score", hud);
        menu.Combo = Label("Combo", hud).gameObject;
        menu.ProgressBarImage = Obj("ProgressBarImage", Obj("ProgressBar", hud)).AddComponent<Image>();
        menu.CurrentLevel = Label("CurrentLevel", hud);
        menu.NextLevel = Label("NextLevel", hud);
        menu.CurrentLevelGamePlay = Label("CurrentLevelGamePlay", hud);
        Button("HudRestart", hud, menu.RestartButton);
        menu.reastartButtonObject = buttons["HudRestart"].button;
        Button("Pause", hud, menu.PauseGame);

        menu.WinPanel = Panel("Canvas2", false);
        Button("NextLevel", menu.WinPanel, menu.NextLevelButton);
        Button("NextLevel2", menu.WinPanel, menu.NextLevelButton2);
        var lose = menu.LosePanel = Panel("LoseGamePanel", false);
        var comment = lose.AddComponent<GOPanelUpdate>();
        comment.commentSpot = Label("Comment", lose);
        // One Image serves both as the lose panel's fillBar and as the menu's game-over bar, so
        // both scripts write the same fill.
        comment.fillBar = menu.GameOverProgressBarImage = Obj("GameOverProgressBarImage", lose).AddComponent<Image>();
        menu.GameOverCurrentLevel = Label("GameOverCurrentLevel", lose);
        menu.GameOverNextLevel = Label("GameOverNextLevel", lose);
        Button("Restart", lose, menu.RestartButton);
        Button("Restart2", lose, menu.RestartButton2);
        menu.pausePanel = Panel("PausePanel", false);
        Button("Resume", menu.pausePanel, menu.ResumeGame);
        menu.ExitUI = Panel("ExitUI", false);
        Button("ExitYes", menu.ExitUI, menu.ExitYes);
        Button("ExitNo", menu.ExitUI, menu.ExitNo);

        var initial = Obj("InitialCanvasState").AddComponent<InitialCanvasState>();
        initial.firstLaunchCanvas = start;
        initial.otherCanvas = new[] { hud };
        initial.scoreText = Label("BestScore", start);
        Button("Start", start, initial.StartBtnClicked);
        Button("Start2", start, initial.StartBtnClicked2);

        var sound = Obj("Sound").AddComponent<AudioBtn>();
        sound.imgSpot = sound.gameObject.AddComponent<Image>();
        sound.OnImg = new Sprite { name = "sound on" };
        sound.OffImg = new Sprite { name = "sound off" };
        // AudioBtn's audioSource field is not public, so reflection sets it; if no non-public
        // instance field has that name, GetField returns null and SetValue throws, stopping the
        // build.
        typeof(AudioBtn).GetField("audioSource", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(sound, sound.gameObject.AddComponent<AudioSource>());
        // Registered by hand because its object holds the AudioBtn itself; having no parent panel,
        // no panel's state hides it.
        buttons["Sound"] = (sound.gameObject, sound.BtnClicked);

        Obj("SDKManager").AddComponent<SDKManager>();

        var camera = Obj("Camera");
        camera.transform.position = new Vector3(0, 3, -12);
        camera.AddComponent<CameraController>();
        camera.AddComponent<SimpleCameraShake>().shakeCam = camera.transform;

        // The object falls at x = 2, over the hurdles' rings of radius 2.
        var ball = Obj("Object").AddComponent<BallController>();
        ball.transform.position = new Vector3(2, 0, 0);
        ball.speed = 5;
        ball.RotationPercentage = 50;
        ball.currentMat = new Material();
        // The object's Rigidbody puts its collider pairs into the engine's overlap checks; the 0.5
        // box is what meets the pieces and the finish line.
        ball.gameObject.AddComponent<Rigidbody>();
        ball.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        ball.CurrentActiveObject = Obj("Body", ball.gameObject);
        var outline = Obj("Outline", ball.gameObject).AddComponent<Renderer>();
        var tint = ball.CurrentActiveObject.AddComponent<yoyo>();
        tint.thisrend = ball.CurrentActiveObject.AddComponent<Renderer>();
        tint.rend = outline;
        game.Player = ball.gameObject;

        var platforms = Obj("Platforms").AddComponent<PlatformsController>();
        var level = Obj("Level").AddComponent<PlatformsControllerLevel>();
        // Each value comes back from GapAngle: 180, 90 and -90 for the three hurdles, top to
        // bottom.
        float[] gaps = { 180, 90, -90 };
        for (int i = 0; i < gaps.Length; i++)
        {
            // A ring of seven pieces around the vertical axis, the gap at the hurdle's local x axis.
            var hurdle = Obj("Hurdle" + (i + 1), level.gameObject);
            // Five units apart, at y = -5, -10 and -15, with the finish at -20; as children of
            // Level they are collected in this order by PlatformsControllerLevel.Awake.
            hurdle.transform.position = new Vector3(0, -5 * (i + 1), 0);
            // Turning -90 about x lays the ring's local xy plane flat, so the pieces circle the
            // vertical axis; Rotate then turns the ring about its own axis by the gap's angle.
            hurdle.transform.rotation = Quaternion.Euler(-90, 0, 0);
            hurdle.transform.Rotate(0, 0, gaps[i]);
            hurdle.AddComponent<BreakingGlass>();
            hurdle.AddComponent<RotationDetection>();
            // k runs from 1 to 7 in 45-degree steps, leaving k = 0, the local +x direction, empty
            // as the gap; k = 1 sits at about (1.41, 1.41, 0), k = 2 at (0, 2, 0).
            for (int k = 1; k < 8; k++)
            {
                var piece = Obj("Piece" + k, hurdle);
                piece.tag = "hurdle";
                piece.transform.localPosition = new Vector3(2 * (float)Math.Cos(k * Math.PI / 4), 2 * (float)Math.Sin(k * Math.PI / 4), 0);
                piece.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.5f, 1.2f);
                piece.AddComponent<Rigidbody>();
            }
        }
        platforms.FinishLine = Obj("FinishLine");
        platforms.FinishLine.tag = "Finish";
        // Below the last hurdle; the 10-wide box spans x = 2, so the falling object reaches it.
        platforms.FinishLine.transform.position = new Vector3(0, -20, 0);
        platforms.FinishLine.AddComponent<BoxCollider>().size = new Vector3(10, 0.5f, 10);
    }
}
