// The host's input: stands in for the touch screen and the display, one command a line.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Commands
{
    /// <summary>Runs frames until no tween plays (at most ten seconds).</summary>
    public static void Settle()
    {
        StandIn.Frame();
        StandIn.RunUntil(() => !UITweener.anyPlaying, 10f);
    }

    /// <summary>Runs frames until the UI shows its first screen.</summary>
    public static void StartUp()
    {
        StandIn.RunUntil(() => UIController.Instance != null && UIController.Instance.StateMachine.currentState != null, 10f);
        Settle();
    }

    static GameObject Find(string path)
    {
        var go = GameObject.Find(path);
        if (go == null)
        {
            throw new ArgumentException("no active object at " + path);
        }
        return go;
    }

    /// <summary>The current screen and the text of every active label.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        var state = UIController.Instance != null ? UIController.Instance.StateMachine.currentState : null;
        text.AppendLine("screen: " + (state != null ? state.name : Application.loadedLevelName));
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (label.enabled && !string.IsNullOrEmpty(label.text))
            {
                text.AppendLine("  " + PathOf(label.transform) + ": " + label.text);
            }
        }
        return text.ToString();
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    public static void Click(string path)
    {
        UICamera.Notify(Find(path), "OnClick", null);
        Settle();
    }

    public static void Type(string path, string text)
    {
        Find(path).GetComponent<UIInput>().value = text;
        Settle();
    }

    public static void Drag(string path, float dx, float dy)
    {
        UICamera.Notify(Find(path), "OnDrag", new Vector2(dx, dy));
        Settle();
    }

    public static void Wait(float seconds)
    {
        StandIn.Run(seconds);
    }

    /// <summary>Stands in for the missing weapon code: a hit on the target.</summary>
    public static void Shoot(string path, float damage, bool head)
    {
        Find(path).GetComponent<IBase>().PlayerCauseDamage(damage, head);
        Settle();
    }

    /// <summary>Runs one command line; false after quit.</summary>
    public static bool Execute(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "screen": Console.Write(Screen()); break;
            case "click": Click(words[1]); break;
            case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
            case "drag": Drag(words[1], number(2), number(3)); break;
            case "wait": Wait(number(1)); break;
            case "shoot": Shoot(words[1], number(2), words.Length > 3 && words[3] == "head"); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }
}
