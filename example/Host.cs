using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the Unity player does: registers the layers and scenes, loads "Menu", and turns typed commands
/// into button presses, time passing and input.
/// </summary>
public static class Host
{
    // A held on-screen button is a held touch, which Unity reports as mouse button 0.
    static readonly Dictionary<string, string> pressAndRelease = new Dictionary<string, string>
    {
        { "Accelerate", "AccRelease" }, { "BrakePressed", "BrakeRelease" }, { "LeftLeanPress", "LeftLeanRelease" }, { "RightLeanPress", "RightLeanRelease" },
    };
    static readonly HashSet<string> held = new HashSet<string>();

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "playerprefs.txt");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Start(string prefsPath)
    {
        Engine.layers[0] = "Default";
        Engine.layers[8] = "Player";
        Engine.layers[9] = "OpponentPath";
        Engine.layers[10] = "Ground";
        Engine.layers[12] = "Pickups";
        Engine.layers[14] = "Cargo";
        Engine.scenes["Menu"] = Scenes.Menu;
        Engine.scenes["All Levels"] = Scenes.AllLevels;
        PlayerPrefs.path = prefsPath;
        held.Clear();
        Input.mouseButtons[0] = false;
        Input.axes.Clear();
        Engine.Load("Menu");
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "load":
                Engine.Load(rest);
                break;
            case "call":
                Call(words[1], words[2], words.Skip(3).ToArray());
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "key":
                Input.nextKeys.Add(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "axis":
                Input.axes[words[1]] = Number(words[2]);
                break;
            case "move":
                GameObject moved = GameObject.Find(string.Join(" ", words.Skip(3)));
                if (moved == null)
                {
                    Console.WriteLine("No active object " + string.Join(" ", words.Skip(3)));
                    return;
                }
                moved.transform.position = new Vector3(Number(words[1]), Number(words[2]), moved.transform.position.z);
                break;
            case "show":
                IEnumerable<Transform> roots = rest == "" ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null) : new[] { GameObject.Find(rest)?.transform };
                foreach (Transform root in roots)
                {
                    Show(root, 0);
                }
                break;
            default:
                Console.WriteLine("Unknown command " + words[0]);
                break;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Calls a public method on the first active component of that type, as a UI button would.
    /// </summary>
    static void Call(string typeName, string method, string[] args)
    {
        Component target = UnityEngine.Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
        if (target == null)
        {
            Console.WriteLine("No active " + typeName);
            return;
        }
        if (pressAndRelease.ContainsKey(method))
        {
            held.Add(method);
        }
        held.RemoveWhere(press => pressAndRelease[press] == method);
        Input.mouseButtons[0] = held.Count > 0;
        try
        {
            FieldInfo field = method.StartsWith("set_") ? target.GetType().GetField(method.Substring(4)) : null;
            if (field != null)
            {
                field.SetValue(field.IsStatic ? null : target, Convert(args[0], field.FieldType));
                return;
            }
            MethodInfo info = target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length);
            info.Invoke(info.IsStatic ? null : target, info.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
        }
        catch (InvalidOperationException)
        {
            Console.WriteLine("No method " + typeName + "." + method + " taking " + args.Length + " arguments");
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine("Exception: " + e.InnerException);
        }
    }

    static object Convert(string text, Type type) =>
        type.IsEnum ? Enum.Parse(type, text, true) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

    static void Show(Transform t, int depth)
    {
        if (t == null)
        {
            return;
        }
        string line = new string(' ', depth * 2) + t.name + " " + t.position + (t.localScale == Vector3.one ? "" : " scale=" + t.localScale);
        foreach (Component c in t.GetComponents<Component>())
        {
            switch (c)
            {
                case Text text: line += " text=\"" + text.text + "\""; break;
                case Image image: line += " fill=" + image.fillAmount.ToString("0.00") + " alpha=" + image.color.a.ToString("0.00"); break;
                case Slider slider: line += " value=" + slider.value.ToString("0.00"); break;
                case Button button: line += " interactable=" + button.interactable; break;
                case Canvas canvas: line += " enabled=" + canvas.enabled; break;
                case ParticleSystem particles: line += " playing=" + particles.isPlaying + " rate=" + particles.emissionRate.ToString("0.0"); break;
                case AudioSource audio: line += " " + audio.clip?.name + " playing=" + audio.isPlaying + " pitch=" + audio.pitch.ToString("0.00"); break;
            }
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Show(t.GetChild(i), depth + 1);
            }
        }
    }
}
