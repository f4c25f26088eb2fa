// The start: does the engine's part. It runs the frame loop and reads typed commands on standard
// input, printing one line of what the screen shows after each. `hit` and `effect` stand in for the
// game's enemies, which are not among these files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scenes;

public static class Game
{
    /// <summary>
    /// Each Frame call advances time by this; it equals Time.fixedDeltaTime, so at timeScale 1
    /// every frame runs exactly one FixedUpdate step, and at 0 none.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Raised through Application.quitting; it ends the read loop in Main and cuts a running batch
    /// in Frames short.
    /// </summary>
    public static bool Quit;

    static Game()
    {
        // Invariant culture keeps float.Parse of inputs such as mouse=1.5,2 and the printed
        // numbers using a dot on any machine locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.quitting += () => Quit = true;
    }

    public static void Main()
    {
        Start(0);
        Console.WriteLine(Screen());
        for (string line; !Quit && (line = Console.ReadLine()) != null;) Console.WriteLine(Run(line));
    }

    public static void Start(int scene)
    {
        (Quit, Time.timeScale, Engine.sceneBuilder) = (false, 1f, Build);
        Engine.LoadScene(scene);
        // One frame so that Start runs on the new scene before the first screen is printed.
        Engine.Frame(FrameTime);
    }

    // "N input…" holds the inputs for N frames; "click NAME", "hit N" and "effect" act, then run a frame.
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only scene 1 has a PlayerManager; elsewhere hit and effect fall through to the help
        // line.
        var player = Current == 1 ? PlayerManager.Instance.CurrentPlayer : null;
        switch (words.FirstOrDefault())
        {
            case "click" when words.Length == 2:
                // A known button whose panel is inactive counts as absent, and no frame runs.
                if (!Buttons.TryGetValue(words[1], out var b) || !b.button.activeInHierarchy) return $"no button {words[1]} on the screen";
                b.click();
                break;
            // The number is the last word, so hit 30 deals 30 and hit -10 heals 10.
            case "hit" when player != null && int.TryParse(words.Last(), out int damage):
                player.GetComponent<Damagable>().TakeDamage(damage);
                break;
            case "effect" when player != null:
                player.GetComponent<StatusEffectManager>().AddStatusEffect(Effect);
                break;
            // For example 5 A=1 B holds axis A at 1 and button B for five frames.
            case string count when int.TryParse(count, out int frames):
                Frames(frames, words.Skip(1));
                return Screen();
            default:
                return "commands: N [input…] | click NAME | hit N | effect";
        }
        Frames(1, Array.Empty<string>());
        return Screen();
    }

    private static void Frames(int count, IEnumerable<string> inputs)
    {
        // mouse=X,Y moves the mouse, NAME=VALUE sets an axis, and a bare NAME holds a button.
        foreach (var input in inputs.Select(i => i.Split('=')))
        {
            if (input[0] == "mouse")
            {
                var xy = input[1].Split(',').Select(float.Parse).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1], 0);
            }
            else if (input.Length == 2) Input.axes[input[0]] = float.Parse(input[1]);
            else Input.held.Add(input[0]);
        }
        // Held buttons count as pressed only in the batch's first frame, since down is cleared
        // after each frame.
        Input.down.UnionWith(Input.held);
        // Build increments Loads, so a change means that a scene was loaded during the batch.
        int loads = Loads;
        for (int i = 0; i < count && !Quit; i++)
        {
            Engine.Frame(FrameTime);
            Input.down.Clear();
        }
        // A new scene is shown after its first frame.
        if (Loads != loads) Engine.Frame(FrameTime);
        // Axes and buttons last for one command only; the mouse position stays.
        Input.axes.Clear();
        Input.held.Clear();
    }

    public static string Screen()
    {
        if (Quit) return "the game has quit";
        var screen = $"scene {Current} | time {Time.timeScale}";
        if (Current == 0) return screen + " | main menu: LoadGame, Quit";
        if (Current != 1) return screen + " | the ending";

        var player = PlayerManager.Instance.CurrentPlayer;
        var animator = player.GetComponentInChildren<Animator>();
        // An Image shows its sprite's name, or without a sprite its fill to two decimals, such as
        // 0.50; a text shows its string; other behaviours add nothing.
        var hud = Hud.GetComponentsInChildren<Behaviour>().Select(b => b switch
        {
            Image image => $" {b.gameObject.name}={image.sprite?.name ?? $"{image.fillAmount:F2}"}",
            TMP_Text text => $" {b.gameObject.name}={text.text}",
            _ => "",
        });
        // Enemy-layer Damagables, nearest first; only the count and the nearest position are
        // printed.
        var enemies = Object.FindObjectsByType<Damagable>(FindObjectsSortMode.None).Where(d => d.gameObject.layer == Enemy)
            .Select(d => d.transform.position).OrderBy(p => (p - player.transform.position).magnitude).ToArray();
        return screen + $" | pause {Shown(PausePanel)} | death {Shown(DeathPanel)}"
            + $" | {player.name} {player.transform.position} {player.GetComponent<PlayerMovement>().MyState} hp {player.GetComponent<Damagable>().Health}"
            + $" | anim {Join(new[] { "grounded", "walking", "dashing" }.Where(animator.GetBool))}"
            + $" | fx {Join(player.GetComponentsInChildren<ParticleSystem>().Where(p => p.isPlaying).Select(p => p.gameObject.name))}"
            + $" | hud{string.Concat(hud)}"
            + $" | enemies {enemies.Length}{string.Concat(enemies.Take(1).Select(p => $" {p}"))} | room {EnteredRoom} | portal {(Object.FindAnyObjectByType<PortalTrigger>() == null ? "closed" : "open")}"
            + $" | followers {Object.FindAnyObjectByType<SquadManager>().Followers.Count} | obstacle {ObstacleMaterial.GetColor("_Base_Color").a:F2}";
    }

    private static string Shown(GameObject panel) => panel.activeSelf ? "on" : "off";
    private static string Join(IEnumerable<string> names) => names.Any() ? string.Join(",", names) : "-";
}
