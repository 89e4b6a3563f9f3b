// The start: builds scene 0 (the game), scene 1 (the credits) and the prefabs as the editor would
// hold them, plays both MIDI controllers from typed lines and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MidiJack;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from standard input. Setup builds the shared prefabs, registers the builders for
/// scene 0 (game) and scene 1 (credits) with PlayerLoop, and loads scene 0. Main then passes each
/// typed line to Run. Run turns on, off and cc lines into packed packets queued on MidiMaster, and
/// turns click into a SceneLoader call. A wait line advances PlayerLoop by whole frames and then
/// returns a one-line Screen report. The static fields are filled when their scene is built, and
/// they are how Screen and click reach the live objects.
/// </summary>
public static class Play
{
    /// <summary>
    /// Set by the scene 0 builder. Once scene 1 loads, this object is destroyed and tests as false,
    /// so Screen prints only the scene number.
    /// </summary>
    public static Parameters parameters;
    public static InputManager left, right;
    public static GameObject cauldron;
    /// <summary>
    /// Kept after the credits unload, when it tests as false in Run's click check. It is null until
    /// the credits are first built.
    /// </summary>
    public static SceneLoader button;

    public static int Main(string[] args)
    {
        // Makes the two-decimal brew colours in Screen print with a dot whatever the machine's
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // With no arguments, task C is prefab 0 and task A is prefab 1.
        string[] tasks = args.Length == 0 ? new[] { "C", "A" } : args;
        // Needs exactly two words, each A, B, C or S. A single task, or a pair such as "A D",
        // exits with code 2.
        if (tasks.Length != 2 || tasks.Any(t => t is not ("A" or "B" or "C" or "S")))
        {
            Console.Error.WriteLine("usage: dotnet run --project play -- [TASK TASK], TASK being A, B, C or S");
            return 2;
        }
        Setup(tasks[0], tasks[1]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string answer = Run(line);
            if (answer != null) { Console.WriteLine(answer); }
        }
        return 0;
    }

    /// <summary>Builds the prefabs, registers both scenes and loads scene 0; rare is the spawner's prefab 0.</summary>
    public static void Setup(string rare, string common)
    {
        // Pure red, green and blue potions, shared by every task C prefab.
        var potions = new[] { Potion(1, 0, 0), Potion(0, 1, 0), Potion(0, 0, 1) };
        // PlayerLoop.building is still false here, so these prefabs never join a scene. Both task
        // prefabs share this one vial.
        var vial = new GameObject("vial pivot");
        var fiole = Child(vial, "vial").AddComponent<Fiole>();
        fiole.gameObject.AddComponent<SpriteRenderer>();
        fiole.fx_fluid = fiole.gameObject.AddComponent<ParticleSystem>();
        fiole.waterPipeSource = fiole.gameObject.AddComponent<AudioSource>();
        fiole.clip = new AudioClip();
        Child(fiole.gameObject, "mask").AddComponent<SpriteMask>();
        var prefabs = new List<GameObject> { Task(rare, vial, potions), Task(common, vial, potions) };
        // The lambda captures the prefab list, so each reload of scene 0 gives the spawner the
        // same prefab objects.
        PlayerLoop.builders[0] = () => Game(prefabs);
        PlayerLoop.builders[1] = Credits;
        PlayerLoop.Load(0);
    }

    /// <summary>Answers one typed line: a MIDI packet, a wait that prints the screen, or a click.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each word after the verb becomes its value if it is a whole number from 0 to 127,
        // otherwise -1. For example, "on 1 200" gives [1, -1].
        int[] n = words.Skip(1).Select(w => int.TryParse(w, out int v) && v >= 0 && v <= 127 ? v : -1).ToArray();
        // True when there is at least one number, none is -1, and the first is a channel from 1 to
        // 16. The click case skips this test because its scene 0 would fail it.
        bool read = n.Length > 0 && n.All(v => v >= 0) && n[0] >= 1 && n[0] <= 16;
        switch (words.FirstOrDefault())
        {
            // Velocity defaults to 127, so "on 1 60" sends note 60 on channel 1 at velocity 127.
            case "on" when read && n.Length is 2 or 3:
                Send(0x90, n[0], n[1], n.Length == 3 ? n[2] : 127);
                return null;
            case "off" when read && n.Length == 2:
                Send(0x80, n[0], n[1], 0);
                return null;
            case "cc" when read && n.Length == 3:
                Send(0xB0, n[0], n[1], n[2]);
                return null;
            case "click" when n.Length == 1 && n[0] is 0 or 1:
                if (!button) { return "no button to click in this scene"; }
                button.LoadScene(n[0]);
                return null;
            // Seconds become whole frames of 0.02 s. "wait 0.5" runs 25 frames; "wait 0" runs none
            // and only prints the screen.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0:
                PlayerLoop.Run(seconds);
                return Screen();
            default:
                return "cannot read: " + line + " (on CH NOTE [VELOCITY], off CH NOTE, cc CH NUMBER VALUE, wait SECONDS, click N)";
        }
    }

    static void Send(int status, int channel, int data1, int data2)
    {
        // The channel goes into the low nibble of the status byte as 0 to 15, which MidiMaster
        // reads back as Ch1 to Ch16. For "on 2 60 100", status 0x91 sits at bits 32-39, 60 at
        // 40-47 and 100 at 48-55, and the source bits stay 0.
        MidiMaster.packets.Enqueue(((ulong)(status | channel - 1) << 32) | ((ulong)data1 << 40) | ((ulong)data2 << 48));
    }

    static string Screen()
    {
        string scene = "scene " + SceneManager.GetActiveScene().buildIndex;
        if (!parameters) { return scene; }
        Color c = parameters.solutionSprite.color;
        string house = "-";
        // Keeps the last active house in child order, so "-" means no house is active.
        foreach (Transform h in parameters.d.transform) { if (h.gameObject.activeSelf) { house = h.gameObject.name; } }
        return $"{scene} | {(parameters.isStarted() ? parameters.display.text : "waiting for a key")} | brew {c.r:0.00} {c.g:0.00} {c.b:0.00}"
            + $" | left {Current(left)} | right {Current(right)} | house {house}";
    }

    /// <summary>
    /// Names the type of the manager's current actualOne, or "-" when it has none.
    /// </summary>
    static string Current(InputManager manager) => manager.actualOne ? manager.actualOne.GetType().Name : "-";

    static void Game(List<GameObject> prefabs)
    {
        new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        parameters = new GameObject("GameManager") { tag = "GameManager" }.AddComponent<Parameters>();
        parameters.bouillon = Make<Animator>("bouillon");
        parameters.starter = Make<Animator>("starter");
        parameters.fond = Make<Animator>("fond");
        parameters.thermometre = Make<Animator>("thermometre");
        parameters.cauldronLife = parameters.cauldronMaxLife = 30;
        parameters.cauldronDecrease = 1;
        parameters.seuil = 1;
        parameters.maxWater = 10;
        parameters.display = Make<Text>("display");
        parameters.solutionSprite = Make<SpriteRenderer>("solution");
        parameters.d = Make<DecorMaisons>("houses");
        parameters.d.p = parameters;
        foreach (string house in new[] { "cyan", "yellow", "magenta", "ruins" }) { Child(parameters.d.gameObject, house).SetActive(false); }
        parameters.fin = new GameObject("fin");
        parameters.fin.SetActive(false);
        parameters.endAnimation = Make<PlayableDirector>("end animation");
        // Typed channel 1 reaches the left manager and typed channel 2 the right one.
        left = Input(MidiChannel.Ch1);
        right = Input(MidiChannel.Ch2);
        var spawner = Make<ExperienceSpawner>("spawner");
        spawner.prefabs = prefabs;
        spawner.leftManager = left;
        spawner.rightManager = right;
        spawner.moveSpeed = 10;
        spawner.p = parameters;
        cauldron = new GameObject("cauldron");
        cauldron.AddComponent<Chaudron>();
        var scale = cauldron.AddComponent<ChaudronAnimScale>();
        scale.p = parameters;
        scale.m = cauldron.AddComponent<Animator>();
        var liquid = Child(cauldron, "liquid");
        liquid.transform.localPosition = new Vector3(0, 1, 0);
        liquid.AddComponent<MouvementLiquide>().p = parameters;
    }

    static void Credits()
    {
        new GameObject("credits").AddComponent<InputManagerCredit>();
        button = Make<SceneLoader>("back button");
    }

    static InputManager Input(MidiChannel channel)
    {
        var manager = Make<InputManager>("input " + channel);
        manager.channel = channel;
        manager.p = parameters;
        manager.tapCooldown = 1;
        return manager;
    }

    /// <summary>
    /// Any kind other than A, B or C gets SluiceGates; Main admits only S besides those three.
    /// </summary>
    static GameObject Task(string kind, GameObject vial, SO_Fioles[] potions)
    {
        var task = new GameObject("task " + kind);
        switch (kind)
        {
            case "A":
                var rope = task.AddComponent<ExperienceA>();
                Child(Child(task, "lever"), "rope");
                rope.fx_fluid = task.AddComponent<ParticleSystem>();
                break;
            case "B":
                task.AddComponent<SpriteRenderer>();
                task.AddComponent<ExperienceB>();
                break;
            case "C":
                task.AddComponent<SpriteRenderer>();
                var vials = task.AddComponent<ExperienceC>();
                vials.prefabFiole = vial;
                vials.potions = potions;
                vials.colors = new List<Color>();
                break;
            default:
                task.AddComponent<SluiceGates>();
                break;
        }
        return task;
    }

    static SO_Fioles Potion(float r, float g, float b) => new SO_Fioles { potionColor = new Color(r, g, b) };

    static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
