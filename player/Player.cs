// Stand-in for the Unity player (not Unity): builds the scenes that Unity would load from GARTADOR's scene data,
// loads Root (or the scenes named on the command line), and runs frames on the stubs/ engine from typed input:
// each line is one frame's input followed by idle frames up to one second, then a status line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GARTADOR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Each typed token here calls the matching component that is loaded at that moment. The
    /// null-conditional calls make the token do nothing when no such object or StageManager
    /// instance exists, for example "shoot" while only Title is loaded.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>
    {
        ["shoot"] = () => GameObject.FindObjectOfType<ShootButton>()?.OnPointerDown(new PointerEventData()),
        ["right"] = () => GameObject.FindObjectOfType<GimmickManager>()?.RotateRight(),
        ["left"] = () => GameObject.FindObjectOfType<GimmickManager>()?.RotateLeft(),
        ["reset"] = () => GameObject.FindObjectOfType<GimmickManager>()?.ResetGimmick(),
        ["resetall"] = () => GameObject.FindObjectOfType<GimmickManager>()?.ResetAllGimmick(),
        ["next"] = () => StageManager.instance?.ChangeNextStage(),
        ["prev"] = () => StageManager.instance?.ChangePrevStage(),
        ["retry"] = () => StageManager.instance?.ResetStage(),
        ["door"] = () => GameObject.FindObjectOfType<AutoDoor>()?.OpenDoor(),
        ["shake"] = () => GameObject.FindObjectOfType<CameraShake>()?.Shake(),
    };

    /// <summary>
    /// Registers one builder per scene name, so SceneManager can create that scene's objects when
    /// it loads. Stage00 and Stage01 share one layout and differ only in their two lens colours.
    /// </summary>
    static Player()
    {
        SceneManager.builders["Root"] = Root;
        SceneManager.builders["Title"] = Title;
        SceneManager.builders["StageBase"] = StageBase;
        SceneManager.builders["Stage00"] = () => Stage(LaserColor.Color.Red, LaserColor.Color.Green);
        SceneManager.builders["Stage01"] = () => Stage(LaserColor.Color.Blue, LaserColor.Color.Red);
        SceneManager.builders["Result"] = () => new GameObject("ResultManager").AddComponent<ResultManager>();
    }

    public static void Main(string[] args)
    {
        // Scene names given as arguments replace Root rather than being added to it.
        Open(args.Length > 0 ? args : new[] { "Root" });
        Console.WriteLine(Status());
        string line;
        // One status line is printed after opening and one after each input line, so output has
        // one more status line than input has lines.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.WriteLine(Status());
        }
        Close();
    }

    // Unloads what is loaded, loads the scenes and runs one second.
    public static void Open(params string[] scenes)
    {
        // Closing first means a repeated Open starts from no loaded scenes.
        Close();
        foreach (var scene in scenes)
            SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        // An empty line gives no input but still runs the frames, so the new scenes get their
        // first second.
        Run("");
    }

    public static void Close()
    {
        while (SceneManager.sceneCount > 0)
            SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(0));
    }

    public static void Run(string line)
    {
        // Runs of spaces produce no empty tokens.
        var tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < tokens.Length; i++)
        {
            // "mouse" consumes the next two tokens, so "mouse 100 200" sets the position to (100,
            // 200, 0). With fewer than two tokens after it, the other branches are tried. A
            // coordinate that is not a number makes float.Parse throw out of Run.
            if (tokens[i] == "mouse" && i + 2 < tokens.Length)
                Input.mousePosition = new Vector3(float.Parse(tokens[++i]), float.Parse(tokens[++i]), 0);
            else if (buttons.TryGetValue(tokens[i], out var button))
                button();
            else if (Enum.TryParse(tokens[i], out KeyCode key) && char.IsLetter(tokens[i][0]))
                Input.Press(key);
            else
                Console.WriteLine("Unknown input: " + tokens[i]);
        }
        // All the line's inputs are applied before the first of these 60 frames.
        for (int frame = 0; frame < 60; frame++)
            Engine.Frame();
    }

    public static string Status()
    {
        var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name);
        var zanki = GameObject.FindObjectOfType<ZankiChecker>();
        // With no GamePlayManager instance and no ZankiChecker, the result is only the bracketed
        // names, for example "[Root Title]".
        return "[" + string.Join(" ", scenes) + "]" + (GamePlayManager.instance ? " " + GamePlayManager.instance.state : "") + (zanki ? " " + zanki.text.text : "");
    }

    static void Root()
    {
        var fade = new GameObject("FadeScreen").AddComponent<FadeScreen>();
        var animator = fade.gameObject.AddComponent<Animator>();
        // Game goes to FadeIn on isFading, and Loading goes to FadeOut when isFading is false.
        // FadeIn and FadeOut also each have a Skip transition onward.
        animator.state = "Game";
        animator.Transition("Game", "FadeIn", "isFading").Transition("FadeIn", "Loading").Transition("FadeIn", "Loading", "Skip")
            .Transition("Loading", "FadeOut", "isFading", false).Transition("FadeOut", "Game").Transition("FadeOut", "Game", "Skip");
        // The SceneLoader is fetched, not added, so it must already be on the object once
        // GameStateManager is added.
        new GameObject("GameStateManager").AddComponent<GameStateManager>().GetComponent<SceneLoader>().screen = fade;
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("ScoreManager").AddComponent<ScoreManager>();
    }

    static void Title()
    {
        // The prefab gets its Text before TitleManager receives it.
        var info = GameObject.Prefab("InfomationPanel");
        info.AddComponent<Text>().text = "Place the lenses, then shoot the laser.";
        new GameObject("TitleManager").AddComponent<TitleManager>().InfomationPrefab = info;
    }

    static void StageBase()
    {
        var canvas = new GameObject("Canvas").AddComponent<Animator>();
        canvas.state = "Wait";
        // Every named state is entered from Wait by the trigger of the same name and has a
        // transition back to Wait.
        foreach (var name in new[] { "Ready", "Start", "Miss", "GameOver", "Goal" })
            canvas.Transition("Wait", name, name).Transition(name, "Wait");
        new GameObject("GamePlayManager").AddComponent<GamePlayManager>().canvasAnimator = canvas;
        new GameObject("RuleManager").AddComponent<RuleManager>();
        // 2 matches the two stage scenes registered in the constructor.
        new GameObject("StageManager").AddComponent<StageManager>().StageMax = 2;
        new GameObject("ShootButton").AddComponent<ShootButton>();
        var zanki = new GameObject("Zanki").AddComponent<Text>();
        zanki.text = "Zanki: ";
        // ZankiChecker gets the Text beside it, and Status prints that text.
        zanki.gameObject.AddComponent<ZankiChecker>().text = zanki;
    }

    // The land (its top at y = 0), a camera 10 above it, two lenses at x = 0 and 3 in the line of a white laser
    // from x = -5, and a door at x = 8 that opens to z = 3.
    static void Stage(LaserColor.Color first, LaserColor.Color second)
    {
        var land = new GameObject("Land") { layer = 19 }.AddComponent<BoxCollider>();
        land.center = new Vector3(0, -0.5f, 0);
        // A box 1 high, centred half a unit down, spans y from -1 to 0.
        land.size = new Vector3(40, 1, 40);
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, 0);
        // The camera field of CameraShake is private, so it is set by reflection. The
        // GimmickManager camera below is public and set directly.
        Set(camera.gameObject.AddComponent<CameraShake>(), "camera", camera);
        var laserPrefab = GameObject.Prefab("Laser");
        laserPrefab.AddComponent<Laser>();
        var gimmicks = new GameObject("Gimmicks");
        gimmicks.AddComponent<GimmickManager>().camera = camera;
        // The lenses sit at y 0.5, the laser's height, so its +x ray meets the lens at x = 0
        // first.
        Lens(gimmicks, first, 0, laserPrefab);
        Lens(gimmicks, second, 3, laserPrefab);
        var laser = new GameObject("Laser");
        laser.transform.position = new Vector3(-5, 0.5f, 0);
        laser.AddComponent<Laser>().vector = new Vector3(1, 0, 0);
        var door = new GameObject("Door").AddComponent<AutoDoor>();
        door.transform.position = new Vector3(8, 0.5f, 0);
        // DoorOpen only marks a position, 3 units along z from the door.
        door.TargetPos = new GameObject("DoorOpen").transform;
        door.TargetPos.position = new Vector3(8, 0.5f, 3);
    }

    static void Lens(GameObject parent, LaserColor.Color color, float x, GameObject laser)
    {
        // The enum value names the object, for example "RedLens".
        var lens = new GameObject(color + "Lens") { layer = 17 };
        lens.transform.position = new Vector3(x, 0.5f, 0);
        lens.transform.SetParent(parent.transform);
        lens.AddComponent<BoxCollider>();
        lens.AddComponent<MeshRenderer>();
        var colorLens = lens.AddComponent<ColorLens>();
        Set(colorLens, "myColor", color);
        // Each lens gets its colour and the shared laser prefab through private fields.
        Set(colorLens, "laser", laser);
    }

    // Unity fills private [SerializeField] fields from the scene data.
    static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
