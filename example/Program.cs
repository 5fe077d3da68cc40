// The start: does the host's part that Unity's scene and event system would do for the scripts,
// then plays them from commands on standard input, one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Program
{
    /// <summary>
    /// Builds the scene and its first frame, then runs each input line as a command until input
    /// ends; time moves only on 'run', so input given between runs waits for the next frame.
    /// </summary>
    public static void Main()
    {
        BuildScene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    // The objects that the scripts look up, by name or through their public fields.
    public static void BuildScene()
    {
        Engine.NewScene();
        var camera = Make("Main Camera", 0, 10, 0);
        camera.transform.Rotate(new Vector3(1, 0, 0), 90);
        camera.AddComponent<Camera>();
        camera.AddComponent<DepthOfField>();
        var fireShrine = camera.AddComponent<FireShrine>();

        var player = Make("Player", 0, 0, -2.5f);
        // A sphere of the default radius 0.5, so it meets a shrine trigger within 2 units and the
        // table within 1.5; from (0, 0, -2.5) it touches neither, since Shrine4 is 2.5 away.
        player.AddComponent<CharacterController>();
        var playerControl = player.AddComponent<PlayerControl>();

        var pathShower = Make("PathShower", 0, 0, 0);
        var showPath = pathShower.AddComponent<ShowPath>();

        var shrines = new GameObject[4];
        // Shrine1 to Shrine4 sit on a circle of radius 5: (5,0,0), (0,0,5), (-5,0,0), (0,0,-5).
        float[] xs = { 5, 0, -5, 0 }, zs = { 0, 5, 0, -5 };
        for (int i = 0; i < shrines.Length; i++)
        {
            shrines[i] = Make("Shrine" + (i + 1), xs[i], 0, zs[i]);
            Trigger(shrines[i], 1.5f);
            // Each shrine's only child is an inactive Fire with no collider, so clicks and
            // triggers meet the shrine alone.
            Make("Fire", xs[i], 0, zs[i], false).transform.SetParent(shrines[i].transform);
        }

        var table = Make("CenterTable", 0, 0, 0);
        Trigger(table, 1);
        table.AddComponent<Renderer>();
        table.AddComponent<ColorChanger>();

        var scores = Make("Scores", 0, 0, 0);
        scores.AddComponent<ScoreCounter>();
        Make("Timer", 0, 0, 0).AddComponent<Text>();
        Make("Points", 0, 0, 0).AddComponent<Text>();
        Make("DrunkMeter", 0, 0, 0).AddComponent<Slider>();
        var game = Make("Game", 0, 0, 0);
        var startGame = game.AddComponent<StartGame>();
        var menu = Make("Menu", 0, 0, 0);
        // These start inactive, and GameObject.Find skips inactive objects, so the fields set
        // below are how the scripts are given them.
        var nextLevelUI = Make("NextLevelUI", 0, 0, 0, false);
        var gameOverUI = Make("GameOverUI", 0, 0, 0, false);
        var winParticle = Make("WinParticle", 0, 0, 0, false);
        winParticle.AddComponent<ParticleSystem>();
        var loseParticle = Make("LoseParticle", 0, 0, 0);
        loseParticle.AddComponent<ParticleSystem>();
        var loseSound = Make("LoseSound", 0, 0, 0);
        loseSound.AddComponent<AudioSource>();
        var guide = Make("Guide", 0, 0, 0, false);

        // playerPath runs Shrine4, Shrine3, Shrine2, Shrine1, the reverse of the order given to
        // showPath.
        fireShrine.playerPath = shrines.Reverse().ToArray();
        playerControl.nextLevelUI = nextLevelUI;
        playerControl.gameoverUI = gameOverUI;
        playerControl.winParticle = winParticle;
        playerControl.loseParticle = loseParticle;
        playerControl.loseSound = loseSound;
        showPath.pathObjects = shrines;
        showPath.ps = guide.AddComponent<ParticleSystem>();
        startGame.player = player;
        startGame.showPath = pathShower;
        startGame.UI = menu;
        startGame.particleSystem = guide;
        startGame.GameOverUI = gameOverUI;
        startGame.scoreCounter = scores;
        // Unity shows the scene's first frame before any input.
        Engine.Frame();
    }

    static GameObject Make(string name, float x, float y, float z, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static void Trigger(GameObject go, float radius)
    {
        var trigger = go.AddComponent<Collider>();
        trigger.radius = radius;
        trigger.isTrigger = true;
    }

    public static void Command(string line)
    {
        // Splitting drops empty words, so a blank line has no words[0] and, like a missing
        // argument, a bad number or an unknown command, ends in the catch below.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "run":
                    for (int i = int.Parse(words[1]); i > 0; i--)
                    {
                        Engine.Frame();
                    }
                    break;
                case "axis":
                    Input.SetAxis(words[1], float.Parse(words[2]));
                    break;
                case "key":
                    // Enum.Parse takes the KeyCode name, so 'key F' works and an unknown name is
                    // reported as unreadable; like buttons and clicks, the press lasts only
                    // through the next frame.
                    Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "button":
                    Input.PressButton(words[1]);
                    break;
                case "click":
                    Input.Click(float.Parse(words[1]), float.Parse(words[2]));
                    break;
                case "ui":
                    Click(words[1], words[2]);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception)
        {
            // Any exception that escapes the command is reported this way, not only a parsing one;
            // exceptions thrown inside script methods are already caught and printed by
            // Engine.Call.
            Console.WriteLine("can't read: " + line);
        }
    }

    // A UI button's click: the public method of a behaviour on the named object, even an inactive one.
    static void Click(string name, string method)
    {
        // Searches every object in creation order, inactive ones included, and takes the first
        // behaviour whose type has a public method of that name; 'ui Game StartNewGame' thus
        // reaches the StartGame on Game.
        var behaviour = Engine.objects.Where(o => o.name == name).SelectMany(o => o.components.OfType<MonoBehaviour>())
            .FirstOrDefault(b => b.GetType().GetMethod(method) != null);
        if (behaviour == null)
        {
            Console.WriteLine("no " + method + " on " + name);
        }
        else
        {
            // Called outside a frame, so whatever the method changes is seen by Start and Update
            // only on the next 'run'.
            Engine.Call(behaviour, method);
        }
    }

    static void Show()
    {
        // Only objects active in the hierarchy print, so a Fire stays out of the list until it is
        // switched on.
        foreach (var go in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var parent = go.transform.parent;
            var line = (parent == null ? "" : parent.name + "/") + go.name + " " + go.transform.position + " " + go.transform.rotation;
            foreach (var c in go.components)
            {
                // Components with nothing to show add nothing, and a particle system or audio
                // source that is not playing falls through to the empty case.
                line += c switch
                {
                    Text t => " text " + t.text,
                    Slider s => " value " + s.value,
                    Renderer r => " colour " + r.material.color,
                    ParticleSystem p when p.isPlaying => " plays",
                    AudioSource a when a.isPlaying => " plays",
                    DepthOfField d => " aperture " + d.aperture,
                    _ => ""
                };
            }
            Console.WriteLine(line);
        }
    }
}
