// The start of Espatulas: the Unity player's part, a frame of 0.1 s a typed line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static System.Reflection.BindingFlags;

/// <summary>
/// Static fields hold the objects that Gameplay builds, so Frame, Screen and the tests can read
/// them between frames; each gameplay load replaces them with new objects.
/// </summary>
public static class Player
{
    public static GameObject gamePlayUI, gameOverUI, aboutPopup;
    public static Transform camera, top;
    public static Text score, scoreGO, highScoreGO;
    public static Animator title, tapToDrop;
    static Collider offLimit;
    /// <summary>
    /// These are built in the static constructor while Engine.built is null, so the prefabs never
    /// join Engine.objects and get no Start or Update; gameController only receives them as
    /// serialized fields.
    /// </summary>
    static readonly GameObject pancakePrefab = new() { tag = "pancake" }, crownPrefab = new();

    static Player()
    {
        pancakePrefab.AddComponent<Rigidbody>();
        Serialize(pancakePrefab.AddComponent<pancake>(), "starFxPrefab", new GameObject());
        crownPrefab.AddComponent<crown>();
        Engine.scenes["startLoading"] = () => Add<homeLoading>();
        Engine.scenes["gameplay"] = Gameplay;
    }

    static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Frame(line));
    }

    public static void Start() => SceneManager.LoadScene("startLoading");

    // Sets a script's [SerializeField] fields as the scene would.
    static void Serialize(object script, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            script.GetType().GetField((string)fields[i], Instance | Public | NonPublic).SetValue(script, fields[i + 1]);
    }

    static T Add<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    /// <summary>
    /// Runs inside Engine.Load, so each object built here joins the scene and gets Awake only after
    /// the whole scene, including gameController's serialized fields, is set up.
    /// </summary>
    static void Gameplay()
    {
        camera = new GameObject().transform;
        camera.position = new(0, 1.678f, 0);
        top = new GameObject { tag = "plate" }.transform;
        offLimit = new GameObject { tag = "offLlimit" }.AddComponent<Collider>();
        offLimit.transform.position = new(0, -1, 0);
        gamePlayUI = new GameObject();
        score = Add<Text>();
        title = Add<Animator>();
        tapToDrop = Add<Animator>();
        gameOverUI = new GameObject();
        gameOverUI.SetActive(false);
        aboutPopup = new GameObject();
        aboutPopup.SetActive(false);
        Serialize(gameOverUI.AddComponent<gameOver>(), "aboutPopup", aboutPopup);
        scoreGO = Add<Text>();
        highScoreGO = Add<Text>();
        Serialize(Add<gameController>(), "pancakesOverPlate", score, "gameTitle", title.gameObject,
            "gameTitleAnimator", title, "tapToDrop", tapToDrop.gameObject, "tapToDropAnimator", tapToDrop,
            "pancakesOverPlateGO", scoreGO, "highScoreTitleGO", Add<Text>(), "highScoreGO", highScoreGO,
            "gamePlayUI", gamePlayUI, "gameOverUI", gameOverUI, "pancakesPrefab", pancakePrefab,
            "crownPrefab", crownPrefab, "cameraTransform", camera);
    }

    static bool Shown(GameObject ui) => ui != null && ui.activeSelf;

    /// <summary>
    /// The swinging pancake is the first scene object whose Rigidbody is still kinematic; Frame
    /// treats non-kinematic ones as dropped. Gives null when there is none.
    /// </summary>
    public static Transform Swinging() => Engine.objects.FirstOrDefault(go => go.GetComponent<Rigidbody>() is { isKinematic: true })?.transform;

    public static string Frame(string word)
    {
        if (word == "tap" && Shown(gamePlayUI)) gameController.instance.dropPancake();
        var button = word switch { "restart" => "restartGame", "about" => "aboutTheGame", "close" => "aboutTheGameClose", _ => null };
        // Button words reach gameOver only while its screen is shown, so "about" during play does
        // nothing.
        if (button != null && Shown(gameOverUI)) Engine.Send(gameOverUI, button);
        // "up" is held for this frame only, so the next frame reports it to GetKeyUp as released.
        Engine.Frame(0.1f, word == "up" ? [word] : []);
        // The physics: a dropped pancake falls straight onto the stack's top, or past it.
        foreach (var pancake in Engine.objects.Select(go => go.transform).Where(t => t.gameObject.GetComponent<Rigidbody>() is { isKinematic: false } && t.position.y > top.position.y).ToArray())
        {
            // A pancake lands within 0.3 either side of the top's x; with an offset of 0.5 it
            // misses and is moved to the off-limit collider at y -1.
            var lands = Math.Abs(pancake.position.x - top.position.x) <= 0.3f;
            pancake.position = lands ? new(pancake.position.x, top.position.y + 0.1f, 0) : offLimit.transform.position;
            Engine.Send(pancake.gameObject, lands ? "OnCollisionEnter" : "OnTriggerEnter", lands ? new Collision(top.gameObject) : (object)offLimit);
            // The next landing stacks 0.1 higher. A landed pancake sits level with top and a
            // missed one below it, so neither passes the y filter again.
            if (lands) top = pancake;
        }
        return Screen();
    }

    public static string Screen()
    {
        if (gameController.instance == null) return "loading";
        var pancake = Swinging();
        var theCrown = Engine.objects.FirstOrDefault(go => go.GetComponent<crown>() != null)?.transform;
        // The triggers part lists every trigger fired on the title and tap-to-drop animators since
        // this gameplay scene built them, title first.
        return $"score [{score.text}]" + (pancake == null ? "" : $" pancake x {pancake.position.x:0.00} y {pancake.position.y:0.00}")
            + $" camera {camera.position.y:0.00} triggers [{string.Join(" ", title.fired.Concat(tapToDrop.fired))}]"
            + (Shown(gamePlayUI) ? " | gameplay" : "")
            + (Shown(gameOverUI) ? $" | game over: score {scoreGO.text}, high score {highScoreGO.text}" : "")
            + (theCrown == null ? "" : $", crown at {theCrown.position.y:0.00} turned {theCrown.rotation.eulerAngles.y:0}")
            + (Shown(aboutPopup) ? ", about open" : "");
    }
}
