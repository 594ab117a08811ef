// Stand-in for the Unity player: the command language (also used by the tests) and the pointer events
// that Unity's EventSystem would send.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class PlayerCommands
{
    static GameObject hovered;

    /// <summary>Resets the engine and creates the launcher object, as Unity's first scene would.</summary>
    public static void Start(string dataPath, int seed)
    {
        hovered = null;
        Engine.Reset(dataPath, seed);
        new GameObject("GameLauncher").AddComponent<GameLauncher>();
        Engine.Step();
    }

    /// <summary>Runs one command; returns false when the program should end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "press":
                    Engine.Tap(Key(words[1]));
                    break;
                case "hold":
                    Engine.Hold(Key(words[1]), Number(words[2]));
                    break;
                case "click":
                    Click(Find(words[1], Index(words)));
                    break;
                case "hover":
                    Hover(Find(words[1], Index(words)));
                    break;
                case "slide":
                    Slider slider = Find(words[1], 1).GetComponentInChildren<Slider>();
                    float value = Number(words[2]);
                    Engine.PostEvent(() => slider.value = value);
                    Engine.Step();
                    break;
                case "screen":
                    output.Write(Screen());
                    break;
                case "world":
                    output.Write(World());
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
        {
            output.WriteLine("cannot do '" + line.Trim() + "': " + e.Message);
        }
        return !Engine.QuitRequested;
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static int Index(string[] words) => words.Length > 2 ? int.Parse(words[2]) : 1;

    static KeyCode Key(string text) => Enum.Parse<KeyCode>(text, true);

    static string Plain(string name) => name.Replace("(Clone)", "");

    /// <summary>The Nth (from 1) active object of that name.</summary>
    public static GameObject Find(string name, int n = 1)
    {
        GameObject found = Engine.ActiveObjects.Where(go => Plain(go.name) == name).Skip(n - 1).FirstOrDefault();
        return found ?? throw new ArgumentException("no active object named " + name + (n > 1 ? " #" + n : ""));
    }

    /// <summary>Sends a pointer click to the object, or to its nearest ancestor that handles clicks, then runs a frame.</summary>
    public static void Click(GameObject target)
    {
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            var handlers = t.GetComponents<IPointerClickHandler>();
            if (handlers.Length == 0) continue;
            Input.mousePosition = t.position;
            Engine.PostEvent(() =>
            {
                foreach (IPointerClickHandler handler in handlers) handler.OnPointerClick(new PointerEventData(EventSystem.current));
            });
            break;
        }
        Engine.Step();
    }

    /// <summary>Moves the pointer onto the object: Exit on the one hovered before, Enter on this one; then runs a frame.</summary>
    public static void Hover(GameObject target)
    {
        GameObject before = hovered;
        hovered = target;
        Input.mousePosition = target.transform.position;
        Engine.PostEvent(() =>
        {
            if (before && before != target)
            {
                foreach (IPointerExitHandler handler in before.GetComponents<IPointerExitHandler>()) handler.OnPointerExit(new PointerEventData(EventSystem.current));
            }
            foreach (IPointerEnterHandler handler in target.GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(new PointerEventData(EventSystem.current));
        });
        Engine.Step();
    }

    /// <summary>The path from the nearest panel (or from the root when there is none), without "(Clone)".</summary>
    static string PathOf(Transform t)
    {
        Transform top = t;
        while (top.parent != null && top.GetComponent<BasePanel>() == null) top = top.parent;
        string path = Plain(t.name);
        for (Transform p = t; p != top; p = p.parent) path = Plain(p.parent.name) + "/" + path;
        return path;
    }

    static string Clickable(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (t.GetComponents<IPointerClickHandler>().Length > 0) return "  [click " + Plain(t.name) + "]";
        }
        return "";
    }

    static string Alpha(Transform t)
    {
        float alpha = 1f;
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null) alpha *= group.alpha;
        }
        return alpha < 0.999f ? $"  (alpha {alpha:0.00})" : "";
    }

    /// <summary>Each active object that shows a text (with its path and text), fill bars and sliders; clickable ones are marked.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (GameObject go in Engine.ActiveObjects)
        {
            Transform t = go.transform;
            Text text = go.GetComponent<Text>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            string shown = text != null && text.enabled ? text.text : mesh != null ? mesh.text : null;
            if (!string.IsNullOrEmpty(shown)) sb.AppendLine($"{PathOf(t)}: {shown.Replace("\n", " / ")}{Clickable(t)}{Alpha(t)}");
            Image image = go.GetComponent<Image>();
            if (image != null && image.fillAmount < 0.999f) sb.AppendLine($"{PathOf(t)}: [fill {image.fillAmount:0.00}]{Alpha(t)}");
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) sb.AppendLine($"{PathOf(t)}: [slider {slider.value:0}]{Clickable(t)}");
        }
        return sb.ToString();
    }

    /// <summary>Each active body with a Rigidbody: name, position, scale (and, for a celestial body, its type and mass).</summary>
    public static string World()
    {
        var sb = new StringBuilder();
        CelestialController player = PlayerController.HasInstance ? PlayerController.Instance.celestial : null;
        foreach (GameObject go in Engine.ActiveObjects)
        {
            if (go.GetComponent<Rigidbody>() == null) continue;
            Vector3 p = go.transform.position;
            string line = $"{Plain(go.name)} pos=({p.x:0.0}, {p.y:0.0}) scale={go.transform.lossyScale.x:0.00}";
            CelestialEntity entity = go.GetComponent<CelestialEntity>();
            if (entity != null) line += $" {entity.celestialType} mass={entity.mass}" + (player != null && player.celestialEntity == entity ? " (player)" : "");
            sb.AppendLine(line);
        }
        return sb.ToString();
    }
}
