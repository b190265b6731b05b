// The start: Unity's part, played by a console. It builds the scenes in code (Scenes.cs), loads Menu,
// turns typed commands into touches and frames, and prints the screen after each command.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main(string[] args)
    {
        Screen.SetResolution(1280, 720, false);
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
        Console.WriteLine(Screenshot());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(Command(line));
            Console.WriteLine(Screenshot());
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; what went wrong with it is returned, else an empty string.</summary>
    public static string Command(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "wait" && words.Length == 2)
        {
            Engine.Run(Number(words[1]));
            return "";
        }
        if (words.Length < 2) return "Commands: wait SECONDS | click NAME [N] | hold NAME SECONDS [X Y] | type NAME TEXT";
        var rest = words.Length > 2 ? words[2].Split(' ') : new string[0];
        var target = Find(words[1], words[0] == "click" && rest.Length > 0 ? int.Parse(rest[0]) : 1);
        if (target == null) return "Nothing active is named " + words[1];
        var pointer = new PointerEventData {position = target.transform.position, pressEventCamera = Camera.main};
        switch (words[0])
        {
            case "click":
                var button = target.GetComponent<Button>();
                if (button != null) button.onClick.Invoke();
                else Press(target, pointer, 0);
                break;
            case "hold" when rest.Length > 0:
                if (rest.Length > 2) pointer.position = new Vector2(Number(rest[1]), Number(rest[2]));
                Press(target, pointer, Number(rest[0]));
                break;
            case "type" when target.GetComponent<InputField>() != null:
                var field = target.GetComponent<InputField>();
                field.text = words[2];
                field.onEndEdit.Invoke(words[2]);
                break;
            default:
                return "Not understood: " + line;
        }
        // A scene loaded by the command starts on the next frame.
        Engine.Frame();
        Engine.Frame();
        return "";
    }

    /// <summary>The n-th active object of that name, clones included.</summary>
    static GameObject Find(string name, int n) =>
        Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(o => o.name == name || o.name == name + "(Clone)").Skip(n - 1).FirstOrDefault();

    /// <summary>Pointer down, frames while held, then up and click, as the event system sends them.</summary>
    static void Press(GameObject target, PointerEventData pointer, float seconds)
    {
        foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(pointer);
        if (seconds > 0) Engine.Run(seconds);
        foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(pointer);
        foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(pointer);
    }

    /// <summary>Every visible Text, the characters and loot boxes in view, and what the stand-ins showed.</summary>
    public static string Screenshot()
    {
        var lines = Object.FindObjectsOfType<Text>().Where(t => t.color.a > 0 && !string.IsNullOrEmpty(t.text))
            .Select(t => $"{t.name}: {t.text}").ToList();
        var camera = Camera.main;
        if (camera != null)
        {
            foreach (var c in Object.FindObjectsOfType<View.Character>())
            {
                var x = camera.WorldToScreenPoint(c.transform.position).x;
                if (x >= 0 && x <= Screen.width)
                    lines.Add($"[{(c.character.isPlayer ? "player" : "character")} {c.character.name} hp {c.character.hp} {c.character.WeaponType(false)} x {x:F0}]");
            }
            foreach (var l in Object.FindObjectsOfType<View.Lootbox>())
            {
                var x = camera.WorldToScreenPoint(l.transform.position).x;
                if (x >= 0 && x <= Screen.width)
                    lines.Add($"[{l.lootbox.type} {string.Join(", ", l.lootbox.inventory.items.Select(i => i.type + (i.type == Model.InventoryItem.Type.Medkit ? "" : " " + i.weaponType) + " " + i.value))} x {x:F0}]");
            }
        }
        lines.AddRange(Engine.Shown.Select(s => "* " + s));
        Engine.Shown.Clear();
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }
}
