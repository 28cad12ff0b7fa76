// The start of Espatulas: it does the Unity player's part and no more. It builds the two scenes
// that the scripts load, loads "startLoading", runs a frame of 0.1 s for each typed line, stands in
// for the physics and the on-screen buttons, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public static GameObject gamePlayUI, gameOverUI, aboutPopup, camera, top;
    public static Text score, scoreGO, highScoreTitleGO, highScoreGO;
    public static Animator title, tapToDrop;
    static GameObject offLimit;
    static readonly List<GameObject> built = new(), settled = new();

    static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Frame(line));
    }

    public static void Start()
    {
        Engine.scenes["startLoading"] = () => Scene(() => New().AddComponent<homeLoading>());
        Engine.scenes["gameplay"] = () => Scene(Gameplay);
        SceneManager.LoadScene("startLoading");
    }

    static GameObject[] Scene(Action build)
    {
        built.Clear();
        build();
        return built.ToArray();
    }

    static GameObject New(string tag = "Untagged")
    {
        var go = new GameObject { tag = tag };
        built.Add(go);
        return go;
    }

    // Sets the [SerializeField] fields of a script, as the scene would: name, value, name, value...
    static void Serialize(object script, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            script.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, fields[i + 1]);
    }

    static void Gameplay()
    {
        camera = New();
        camera.transform.position = new Vector3(0, 1.678f, 0);
        top = New("plate");
        offLimit = New("offLlimit");
        offLimit.AddComponent<Collider>();
        gamePlayUI = New();
        score = New().AddComponent<Text>();
        var gameTitle = New();
        title = gameTitle.AddComponent<Animator>();
        var tapHint = New();
        tapToDrop = tapHint.AddComponent<Animator>();
        gameOverUI = New();
        aboutPopup = New();
        aboutPopup.SetActive(false);
        Serialize(gameOverUI.AddComponent<gameOver>(), "aboutPopup", aboutPopup);
        scoreGO = New().AddComponent<Text>();
        highScoreTitleGO = New().AddComponent<Text>();
        highScoreGO = New().AddComponent<Text>();
        var pancakePrefab = new GameObject { tag = "pancake" };
        pancakePrefab.AddComponent<Rigidbody>();
        Serialize(pancakePrefab.AddComponent<pancake>(), "starFxPrefab", new GameObject());
        var crownPrefab = new GameObject();
        crownPrefab.AddComponent<crown>();
        Serialize(New().AddComponent<gameController>(), "pancakesOverPlate", score, "gameTitle", gameTitle,
            "gameTitleAnimator", title, "tapToDrop", tapHint, "tapToDropAnimator", tapToDrop,
            "pancakesOverPlateGO", scoreGO, "highScoreTitleGO", highScoreTitleGO, "highScoreGO", highScoreGO,
            "gamePlayUI", gamePlayUI, "gameOverUI", gameOverUI, "pancakesPrefab", pancakePrefab,
            "crownPrefab", crownPrefab, "cameraTransform", camera.transform);
    }

    static bool Shown(GameObject ui) => ui != null && ui.activeSelf;

    public static GameObject Swinging() => Engine.objects.FirstOrDefault(go => go.GetComponent<Rigidbody>() is { isKinematic: true });

    public static string Frame(string word)
    {
        if (word == "tap" && Shown(gamePlayUI)) gameController.instance.dropPancake();
        var buttons = Shown(gameOverUI) ? gameOverUI.GetComponent<gameOver>() : null;
        if (word == "restart") buttons?.restartGame();
        if (word == "about") buttons?.aboutTheGame();
        if (word == "close") buttons?.aboutTheGameClose();
        Engine.Frame(0.1f, word == "up" ? [word] : []);
        // The physics: a dropped pancake falls straight down onto the top of the stack, or past it.
        foreach (var go in Engine.objects.Where(go => go.GetComponent<Rigidbody>() is { isKinematic: false } && !settled.Contains(go)).ToArray())
        {
            settled.Add(go);
            var position = go.transform.position;
            if (Math.Abs(position.x - top.transform.position.x) > 0.3f)
            {
                Engine.Send(go, "OnTriggerEnter", offLimit.GetComponent<Collider>());
                continue;
            }
            go.transform.position = new Vector3(position.x, top.transform.position.y + 0.1f, position.z);
            Engine.Send(go, "OnCollisionEnter", new Collision { gameObject = top });
            top = go;
        }
        return Screen();
    }

    public static string Screen()
    {
        if (!Shown(gamePlayUI) && !Shown(gameOverUI)) return "loading";
        var line = $"score [{score.text}]";
        var pancake = Swinging();
        if (pancake != null) line += $" pancake x {pancake.transform.position.x:0.00} height {pancake.transform.position.y:0.00}";
        line += $" camera {camera.transform.position.y:0.00} triggers [{string.Join(" ", title.fired.Concat(tapToDrop.fired))}]";
        if (Shown(gamePlayUI)) return line + " | gameplay";
        line += $" | game over: score {scoreGO.text}, high score {highScoreGO.text}";
        var theCrown = Engine.objects.FirstOrDefault(go => go.GetComponent<crown>() != null);
        if (theCrown != null) line += $", crown at {theCrown.transform.position.y:0.00} turned {theCrown.transform.rotation.eulerAngles.y:0}";
        return line + (Shown(aboutPopup) ? ", about open" : "");
    }
}
