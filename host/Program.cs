// The start: stands in for the Unity player. It loads the title and plays the scenes on commands
// typed one a line on standard input, printing a status line after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Scenes must be registered before Main calls Begin, because Engine.Start looks scenes up by
    /// index; the registration order makes Title scene 0 and Arena scene 1.
    /// </summary>
    static Program() => Scenes.Register();

    public static void Main()
    {
        // With the invariant culture, typed numbers and the printed status do not depend on the
        // machine's locale, so "0.5" parses and prints with a dot.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Begin();
        Console.WriteLine(Status());
        // Reading stops at the end of input or once Application.Quit has set Engine.quit.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            if (line.Trim() == "") continue;
            // A failing command prints its error and skips the status line. InnerException unwraps
            // the exception that reflection wraps around a method called through send.
            try { Do(line); Console.WriteLine(Status()); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
    }

    /// <summary>Clears the engine and loads scene 0 (Title) or 1 (Arena).</summary>
    public static void Begin(int scene = 0) => Engine.Start(scene);

    /// <summary>Runs one typed command.</summary>
    public static void Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", w.Skip(1));
        switch (w[0])
        {
            case "wait":
                // Runs the given number of frames, one by default, and stops early on quit. Like
                // hold and show, it returns before the frame at the end of Do.
                for (int n = w.Length > 1 ? int.Parse(w[1]) : 1; n > 0 && !Engine.quit; n--) Engine.Frame();
                return;
            case "press": Input.Press(rest); break;
            // The last word is the value and the words between form the name, so "hold Mouse X
            // 0.5" holds axis "Mouse X" at 0.5. The value stays until it is held again.
            case "hold": Input.Hold(string.Join(" ", w[1..^1]), float.Parse(w[^1], CultureInfo.InvariantCulture)); return;
            case "mouse": Input.Click(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); break;
            case "click": Input.PointerClick(Find(w[1])); break;
            case "send": Send(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
            case "show": Console.WriteLine(Show(Find(w[1]))); return;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
        // Press, mouse and click only queue input for the next frame, while send calls scripts at
        // once. Each is followed by one frame so that the status shows its effect.
        Engine.Frame();
    }

    static GameObject Find(string name) => Engine.Find(name) ?? throw new ArgumentException("no object named " + name);

    /// <summary>What a UI button or slider does: calls that public method of the object's scripts.</summary>
    static void Send(GameObject target, string method, string arg)
    {
        // Every MonoBehaviour on the object that has a public instance method of that name is
        // called. Each parameter gets the same argument text, converted to its type.
        var calls = target.GetComponents<MonoBehaviour>().Select(c => (c, m: c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance)))
            .Where(x => x.m != null).ToList();
        if (calls.Count == 0) throw new ArgumentException(target.name + " has no method " + method);
        foreach (var (c, m) in calls)
            m.Invoke(c, m.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }

    static string Show(GameObject go)
    {
        string text = $"{go.name} position={go.transform.position} active={go.activeSelf}";
        if (go.GetComponent<Light>() is Light light) text += $" light={light.intensity:F2} {light.color}";
        if (go.GetComponent<Renderer>() is Renderer r) text += $" material={r.material.color} emission={r.material.GetColor("_EmissionColor")}";
        return text;
    }

    static string Status()
    {
        // Each part shows "-" when its object is missing. FindObjectOfType only searches active
        // objects and enabled behaviours, and the implicit bool on player and enemy treats
        // destroyed ones as missing.
        var player = Object.FindObjectOfType<PlayerScript>();
        var enemy = Object.FindObjectOfType<EnemyScript>();
        var mixer = Object.FindObjectOfType<SetAudioLevels>()?.mainMixer;
        string Label(string name) => Engine.Find(name)?.GetComponent<Text>()?.text ?? "-";
        string Volume(string name) => mixer != null && mixer.GetFloat(name, out float v) ? v.ToString("0.##") : "-";
        return $"{Engine.sceneName} t={Time.time:F2} player={(player ? player.transform.position.ToString() : "-")} " +
            $"left={Label("LeftText")} right={Label("RightText")} health={Engine.Find("HealthBar")?.GetComponent<Slider>()?.value.ToString("0.##") ?? "-"} " +
            $"playerDead={(player ? player.IsDead.ToString() : "-")} enemyDead={(enemy ? enemy.isDead.ToString() : "-")} " +
            $"bullets={Engine.All<BulletScript>().Count()} camera={Object.FindObjectOfType<CameraSwitch>()?.text.text ?? "-"} " +
            $"musicVol={Volume("musicVol")} sfxVol={Volume("sfxVol")}";
    }
}
