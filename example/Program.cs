// The start of the game: it does Unity's part. It builds the scene "Main" in code, takes gamepad input
// as typed commands, steps frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program {
    /// <summary>
    /// Replaced by each build of Main; the printout and the tests reach the players and the camera
    /// through it.
    /// </summary>
    internal static GameManager GameManager;
    /// <summary>
    /// How many objects were still in GameObject.All when Main began building, that is, the ones
    /// the load kept; this is 0 on the first load from an empty scene.
    /// </summary>
    static int Survivors;

    static void Main() {
        Start();
        Run(Console.In, Console.Out);
    }

    internal static void Start() {
        // Makes float.Parse and the F2 printouts use a dot as the decimal mark whatever the
        // machine's locale, so a command such as wait 0.1 reads the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The builder must be registered before loading, because LoadScene only looks the name up;
        // every later load of Main runs BuildMain again.
        SceneManager.Scenes["Main"] = BuildMain;
        SceneManager.LoadScene("Main");
    }

    // Reads one command a line until the input ends or the game quits.
    internal static void Run(TextReader input, TextWriter output) {
        string line;
        while (!Application.HasQuit && (line = input.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // For axis HorizontalPlayer1 1, rest is HorizontalPlayer1 1 and last is 1; press and
            // release use rest whole as a key name, such as joystick 1 button 0.
            string rest = string.Join(" ", words.Skip(1)), last = words[^1];
            switch (words[0]) {
                case "pad":
                    int slot = int.Parse(words[1]);
                    while (Input.JoystickNames.Count < slot) Input.JoystickNames.Add("");
                    Input.JoystickNames[slot - 1] = string.Join(" ", words.Skip(2));
                    break;
                case "axis":
                    Input.Axes[words[1]] = float.Parse(last);
                    break;
                case "press":
                    Input.Keys.Add(rest);
                    break;
                case "release":
                    Input.Keys.Remove(rest);
                    break;
                case "screen":
                    Screen.width = int.Parse(words[1]);
                    Screen.height = int.Parse(last);
                    break;
                case "wait":
                    // Each second is 50 frames of 0.02 s, rounded, so wait 0.1 steps 5 frames and
                    // wait 2.5 steps 125; stepping stops as soon as the game quits, and then
                    // nothing is printed.
                    for (int i = (int)Math.Round(double.Parse(last) * 50); i > 0 && !Application.HasQuit; i--) PlayerLoop.Step();
                    if (!Application.HasQuit) Print(output);
                    break;
                case "click":
                    // Find sees only objects active in the hierarchy, so a button under a hidden
                    // panel, a missing name or an object without a Button gives null; the click
                    // then does nothing, as it does on a button that is not interactable.
                    var button = GameObject.Find(rest)?.GetComponent<Button>();
                    if (button != null && button.interactable) button.onClick();
                    break;
                default:
                    output.WriteLine($"unknown command: {line}");
                    break;
            }
        }
    }

    // The clones of a prefab that are in the scene now.
    internal static List<GameObject> Clones(string prefab) => GameObject.All.Where(o => o.name == prefab + "(Clone)").ToList();

    static void Print(TextWriter output) {
        output.WriteLine($"-- {Time.realtimeSinceStartup:F2} s: TimePlayed {GameManager.TimePlayed}, GameOver {GameManager.GameOver}, timeScale {Time.timeScale}, camera {GameManager.MainCamera.orthographicSize}");
        foreach (var player in GameManager.Players.Where(p => p.activeSelf)) {
            output.WriteLine($"{player.name} at {player.transform.position} facing {player.GetComponent<PlayerController>().PlayerModel.forward}");
        }
        foreach (var clone in Clones("Virus").Concat(Clones("Projectile"))) {
            output.WriteLine($"{clone.name} at {clone.transform.position}");
        }
        // Each shown Text prints its text and each shown Button its name and state, in the order
        // the objects were created.
        foreach (var shown in GameObject.All.Where(o => o.activeInHierarchy)) {
            if (shown.GetComponent<Text>() is Text text) output.WriteLine(text.text);
            if (shown.GetComponent<Button>() is Button button) output.WriteLine($"[{shown.name}] interactable {button.interactable}");
        }
        output.WriteLine($"{Survivors} object(s) lived through a scene load");
    }

    // The scene "Main", as the Unity editor would hold it.
    static void BuildMain() {
        Survivors = GameObject.All.Count;
        // Prefabs are kept out of the scene, so they never start, get no Update and aren't found
        // by Find; only the copies made by Instantiate, named with (Clone), join the scene.
        var projectile = Prefab("Projectile", 0.5f);
        projectile.tag = "Projectile";
        var virus = Prefab("Virus", 1f);
        virus.AddComponent<EnemyController>();

        GameManager = new GameObject("GameManager").AddComponent<GameManager>();
        GameManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        GameManager.Players = new List<GameObject>();
        // Four players stand at x = 2i − 5, which is −3, −1, 1 and 3, and they start inactive; the
        // list keeps them in number order, so player n is Players[n − 1].
        for (int i = 1; i <= 4; i++) {
            var player = Body($"Player{i}", 0.5f);
            player.tag = "Player";
            player.transform.position = new Vector3(2 * i - 5, 0, 0);
            var controller = player.AddComponent<PlayerController>();
            controller.Player = i;
            // The printout reads the facing from this child's transform, not from the player's
            // own.
            controller.PlayerModel = Child("Model", player).transform;
            controller.Projectile = projectile;
            player.SetActive(false);
            GameManager.Players.Add(player);
        }

        var spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
        spawner.SpawnPoints = new List<GameObject>();
        foreach (var (x, z) in new[] { (-4, 2), (4, 2), (-4, -2), (4, -2) }) {
            var point = new GameObject("SpawnPoint");
            point.transform.position = new Vector3(x, 0, z);
            spawner.SpawnPoints.Add(point);
        }
        spawner.Viruses = new List<GameObject> { virus };
        new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
        new GameObject("EndGame").AddComponent<EndGame>();
        // After one reload the tests expect two Music objects: the one kept from before and the
        // new one that this build makes.
        new GameObject("Music").AddComponent<DontDestroyOnLoad>();

        var panel = new GameObject("GameOverPanel");
        // The panel starts hidden, and its text and buttons with it: until it is shown they aren't
        // found or printed and their scripts don't start.
        panel.SetActive(false);
        GameManager.GameOverPanel = panel;
        var text = Child("Text", panel);
        text.AddComponent<Text>();
        text.AddComponent<PlayerWinsText>();
        var scenes = panel.AddComponent<BSceneManager>();
        // Restart calls ResetGame on the GameManager made by this build, Play asks the panel's
        // BSceneManager for scene Main, and Quit also goes through that component.
        var clicks = new Dictionary<string, Action> { ["Restart"] = GameManager.ResetGame, ["Play"] = () => scenes.GotoScene("Main"), ["Quit"] = scenes.Quit };
        foreach (var click in clicks) {
            var button = Child(click.Key, panel);
            var component = button.AddComponent<Button>();
            component.onClick = click.Value;
            component.interactable = false;
            button.AddComponent<EnableButton>();
        }
    }

    static GameObject Child(string name, GameObject parent) {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Body(string name, float radius) {
        var body = new GameObject(name);
        body.AddComponent<Rigidbody>();
        body.AddComponent<SphereCollider>().radius = radius;
        return body;
    }

    // A prefab lies outside the scene; Instantiate puts copies of it in.
    static GameObject Prefab(string name, float radius) {
        var prefab = Body(name, radius);
        // Taken back out of GameObject.All, which the GameObject constructor has just added it to.
        GameObject.All.Remove(prefab);
        return prefab;
    }
}
