// The start: it does the engine's and the scene's part. It builds the scene that the scripts
// look up, then applies one typed command a line, runs frames and prints what the scene shows.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Shown at start and after any line that is not a command; the upper-case words stand for
    /// numbers, and RATE is in frames per second.
    /// </summary>
    const string Help = "commands: touch began X Y | touch moved X Y | frames N [RATE] | intro on | intro off | go | nitro | respawn | move X Y Z | rebirth";
    /// <summary>
    /// Counts every frame run since start, across all commands; Status prints it.
    /// </summary>
    static int frame;

    /// <summary>
    /// Creation order matters: the player loop updates scripts in the order they were added and
    /// Find returns the first object of a name, so the camera, level and managers update before the
    /// car's scripts. Fields set here, such as the level, are in place before any Awake, since
    /// scripts first wake during the next frame run.
    /// </summary>
    public static void BuildScene(int level)
    {
        var cam = new GameObject("Player_Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<DragToLook>();
        new GameObject("Levels").AddComponent<Levels>().level = level;
        var fps = new GameObject("tmp_fps");
        fps.AddComponent<TextMeshPro>();
        fps.AddComponent<FPS>();
        var music = new GameObject("Looper");
        music.AddComponent<Looper>().loopy = music.AddComponent<AudioSource>();
        var audio = new GameObject("AUDIOcontrol");
        audio.AddComponent<AUDIOcontrol>().sounds = new[] { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() };
        new GameObject("RaceManager").AddComponent<RaceManager>();
        var node = new GameObject("Node");
        // The reset zone; the rebirth command hands its collider to the car as a trigger it
        // entered.
        new GameObject("Rebirth") { tag = "rebirth" }.AddComponent<Collider>();

        var car = new GameObject("Car") { tag = "Player" };
        car.AddComponent<Rigidbody>().mass = 1000;
        // The wheel collider sits on the car itself, so the car counts as grounded while its own y
        // is at most the wheel radius of 0.5.
        car.AddComponent<RCCCarControllerV2>().FrontLeftWheelCollider = car.AddComponent<WheelCollider>();
        // An empty node left at the origin, given to the car as its last passed node.
        car.AddComponent<Statistics>().lastPassedNode = node.transform;
        var player = car.AddComponent<PepPlayer>();
        player.nitrotrails = new[] { car.AddComponent<TrailRenderer>(), car.AddComponent<TrailRenderer>() };
        player.nitroAudioSource = car.AddComponent<AudioSource>();
        player.initnitro = car.AddComponent<AudioSource>();
        player.nitros = new[] { new GameObject("Flame1").AddComponent<Renderer>(), new GameObject("Flame2").AddComponent<Renderer>() };

        // Two pickups, at z = 20 and z = 40, each with its own glow object.
        for (int i = 1; i <= 2; i++)
        {
            var pickup = new GameObject("Nitro" + i);
            pickup.transform.position = new Vector3(0, 0, 20 * i);
            pickup.AddComponent<NitroPick>().glow = new GameObject("Glow" + i).transform;
        }
    }

    // Applies one command and runs its frames; false, with no frame run, when it is not a command.
    public static bool Command(string line)
    {
        // Repeated spaces are dropped, so a line with doubled spaces reads the same.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var car = GameObject.Find("Car");
        int count = 1;
        float rate = 60;
        try
        {
            // The key joins the first word and the word count, so a command with the wrong number
            // of words falls to default: "touch began 10 20" gives "touch 4" and "frames 5" gives
            // "frames 2". An empty line gives "", which also falls to default.
            switch (w.Length == 0 ? "" : w[0] + " " + w.Length)
            {
                case "touch 4" when w[1] == "began" || w[1] == "moved":
                    var phase = w[1] == "began" ? TouchPhase.Began : TouchPhase.Moved;
                    // The touch lasts only the frame run below, since RunFrame clears
                    // Input.touches at the end of each frame.
                    Input.touches = new[] { new Touch { phase = phase, position = new Vector3(Number(w[2]), Number(w[3]), 0) } };
                    break;
                case "frames 2":
                case "frames 3":
                    // Example: "frames 10 30" runs ten frames of 1/30 s each; a zero or negative
                    // count runs none but the line still counts as a command.
                    count = int.Parse(w[1]);
                    rate = w.Length == 3 ? Number(w[2]) : 60;
                    break;
                case "intro 2" when w[1] == "on" || w[1] == "off":
                    gv.introloop = w[1] == "on";
                    break;
                case "go 1":
                    // Starts the race in the manager and marks the car as driving in one
                    // assignment.
                    GameObject.Find("RaceManager").GetComponent<RaceManager>().raceStarted = gv.isdriving = true;
                    break;
                case "nitro 1":
                    gv.nitropressed = true;
                    break;
                case "respawn 1":
                    gv.respawn = true;
                    break;
                case "move 4":
                    // Only the position changes; the body keeps its velocity.
                    car.transform.position = new Vector3(Number(w[1]), Number(w[2]), Number(w[3]));
                    break;
                case "rebirth 1":
                    // Delivers the reset zone's collider to every script on the car, as entering
                    // that trigger would.
                    car.SendMessage("OnTriggerEnter", GameObject.Find("Rebirth").GetComponent<Collider>());
                    break;
                default:
                    return false;
            }
        }
        catch (FormatException)
        {
            // Each number is parsed before anything is assigned, so a rejected line leaves the
            // scene as it was.
            return false;
        }
        // Every command but frames runs one frame at 60 per second, so its effect shows in the
        // printed status.
        for (int i = 0; i < count; i++, frame++)
        {
            PlayerLoop.RunFrame(1 / rate);
        }
        return true;
    }

    /// <summary>
    /// Reads a dot as the decimal mark whatever the culture.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// One console line describing the scene: the first flame and the first trail stand for both,
    /// and vectors and colours print with two decimals.
    /// </summary>
    static string Status()
    {
        var cam = GameObject.Find("Player_Camera");
        var car = GameObject.Find("Car");
        // The Looper's first audio source, the one handed to the Looper as its music.
        var music = GameObject.Find("Looper").GetComponent<AudioSource>();
        var player = car.GetComponent<PepPlayer>();
        var sound = player.nitroAudioSource;
        return $"frame {frame} | level {gv.level} {cam.GetComponent<Camera>().backgroundColor} | look {cam.transform.forward}"
            + $" | fps {GameObject.Find("tmp_fps").GetComponent<TextMeshPro>().text} | music playing {music.isPlaying} {music.volume:F2}"
            + $" | nitros {gv.nitros} pickups {GameObject.Find("Nitro1").transform.position} {GameObject.Find("Nitro2").transform.position}"
            + $" | boost {gv.nitroactiv} top {car.GetComponent<RCCCarControllerV2>().maxspeed:F2} flames {player.nitros[0].enabled} {player.nitros[0].transform.localScale}"
            + $" trails {player.nitrotrails[0].enabled} sound {sound.isPlaying} {sound.volume:F2} | car {car.transform.position} velocity {car.GetComponent<Rigidbody>().velocity}";
    }

    static void Main(string[] args)
    {
        // Makes the floats interpolated in Status print with a dot.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The optional first argument picks the level; without one it is 0.
        BuildScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine(Help);
        string line;
        // Reads commands until the end of input.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line) ? Status() : Help);
        }
    }
}
