// The Player host: does what Unity does at start. It builds the main scene (or, with the argument
// "samples", the iTween samples' scene), runs frames at 60 a second and feeds the player's input from
// commands typed one a line on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Every frame advances by this fixed step of one sixtieth of a second.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        var host = new Host();
        if (args.Contains("samples")) Scene.BuildSamples(); else Scene.BuildMain();
        host.Frames(1);
        string line;
        // Reading stops at the end of standard input or when Run returns null for quit; an empty
        // result prints nothing.
        while ((line = Console.ReadLine()) != null)
        {
            var output = host.Run(line);
            if (output == null) break;
            if (output.Length > 0) Console.WriteLine(output);
        }
    }

    public void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(FrameTime); }
    /// <summary>
    /// Seconds are rounded to whole frames: 0.5 gives 30 frames, 0.01 gives 0.6 and so 1 frame, and
    /// 0.005 gives 0.3 and so none.
    /// </summary>
    public void Wait(float seconds) => Frames((int)Math.Round(seconds / FrameTime));

    /// <summary>
    /// GameObject.Find is tried first, then a name match over Engine.AllObjects; a name found by
    /// neither throws an ArgumentException, which Run reports as a bad command.
    /// </summary>
    static GameObject Find(string name) =>
        GameObject.Find(name) ?? Engine.AllObjects.FirstOrDefault(g => g.name == name)
        ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// Parsing order decides the type: 3 becomes an int, 3.5 a float and true a bool; other text is
    /// taken as an object's name and, failing that, stays a string.
    /// </summary>
    static object Arg(string text)
    {
        if (text == null) return null;
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) return f;
        if (bool.TryParse(text, out var b)) return b;
        return (object)GameObject.Find(text) ?? text;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>A UI event: on a script (or a public static method of its type) when OBJECT names a script type, else
    /// SendMessage on that object.</summary>
    static void Click(string target, string method, object arg)
    {
        // The script type is looked up by simple name among the Component types of the assembly
        // holding Controller; with no such type or no live instance, the call falls back to
        // SendMessage on the object of that name.
        var type = typeof(Controller).Assembly.GetTypes().FirstOrDefault(t => t.Name == target && typeof(Component).IsAssignableFrom(t));
        var script = type != null ? UnityEngine.Object.FindObjectOfType(type) : null;
        if (script == null) { Find(target).SendMessage(method, arg); return; }
        // Instance methods of any access are tried first, then public static ones; Invoke ignores
        // script for a static method.
        var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?? type.GetMethod(method, BindingFlags.Static | BindingFlags.Public)
            ?? throw new ArgumentException("no method " + method + " on " + target);
        var ps = m.GetParameters();
        // Only the first parameter takes the argument, converted with Convert.ChangeType, and a
        // GameObject goes in as its name unless the parameter wants a GameObject; every other
        // parameter gets its default or null, so an argument 2 for a float parameter arrives as
        // 2f.
        var args = ps.Select((q, i) => i == 0 && arg != null ? Convert.ChangeType(arg is GameObject g && q.ParameterType != typeof(GameObject) ? g.name : arg, q.ParameterType)
                                                : q.HasDefaultValue ? q.DefaultValue : null).ToArray();
        m.Invoke(script, args);
    }

    /// <summary>Carries out one command; null to quit, else what it shows.</summary>
    public string Run(string line)
    {
        // Words are split on spaces with empties dropped, so extra spaces are harmless; an empty
        // line or one starting with # returns nothing.
        var p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0 || p[0].StartsWith("#")) return "";
        try
        {
            switch (p[0])
            {
                case "quit": return null;
                case "wait": Wait(F(p[1])); return "";
                case "click":
                    // Every word after the method is joined back with single spaces, so an object
                    // name with a space, such as Scroll View, survives as one argument.
                    Click(p[1], p[2], Arg(p.Length > 3 ? string.Join(" ", p.Skip(3)) : null));
                    Frames(1);
                    return "";
                case "press": case "drag": case "release":
                    Input.mousePosition = new Vector3(F(p[1]), F(p[2]), 0);
                    // drag moves the pointer only; press holds Mouse0 down and release lets it go.
                    if (p[0] != "drag") Input.SetKey(KeyCode.Mouse0, p[0] == "press");
                    Frames(1);
                    return "";
                case "toggle":
                    var toggle = Find(p[1]).GetComponent<Toggle>() ?? throw new ArgumentException("no Toggle on " + p[1]);
                    toggle.isOn = !toggle.isOn;
                    Frames(1);
                    return "";
                case "key":
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), p[1], true);
                    Input.SetKey(key, true); Frames(1);
                    Input.SetKey(key, false); Frames(1);
                    return "";
                case "hit": Engine.Contact(Find(p[1]), Find(p[2])); Frames(1); return "";
                case "move":
                    var t = Find(p[1]).transform;
                    t.position = new Vector3(F(p[2]), F(p[3]), t.position.z);
                    if (p.Length > 4) t.eulerAngles = new Vector3(0, 0, F(p[4]));
                    Frames(1);
                    return "";
                // net and ad change state without running a frame; ad's ShowResult name is parsed
                // ignoring case.
                case "net": Engine.Online = p[1] == "on"; return "";
                case "ad":
                    UnityEngine.Advertisements.Advertisement.NextResult =
                        (UnityEngine.Advertisements.ShowResult)Enum.Parse(typeof(UnityEngine.Advertisements.ShowResult), p[1], true);
                    return "";
                case "gui": GUILayout.Click(string.Join(" ", p.Skip(1))); Frames(1); return "";
                // With a name, only that object's subtree is listed; without one, every root
                // object is.
                case "show": return Show(p.Length > 1 ? Find(string.Join(" ", p.Skip(1))) : null);
                default: return "unknown command: " + p[0];
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
        {
            // Only these exceptions become a bad-command reply, for example too few words or an
            // unknown key name; any other leaves Run and Main.
            return "bad command: " + line + " (" + e.Message + ")";
        }
    }

    public static string Show(GameObject top)
    {
        var sb = new StringBuilder();
        void Walk(Transform t, int depth)
        {
            var g = t.gameObject;
            // Each line is indented two spaces per level and gives name, activity, position and z
            // angle, then whatever Text, Image, CanvasGroup, Toggle or Rigidbody2D the object
            // carries.
            sb.Append(new string(' ', depth * 2)).Append(g.name).Append(g.activeSelf ? "" : " (inactive)")
              .Append(" at ").Append(t.position).Append(" angle ").Append(t.eulerAngles.z.ToString("F0", CultureInfo.InvariantCulture));
            var text = g.GetComponent<Text>(); if (text) sb.Append(" text \"").Append(text.text).Append('"');
            var image = g.GetComponent<Image>();
            if (image) sb.Append(" image ").Append(image.sprite ? image.sprite.name : "-").Append(" fill ").Append(image.fillAmount.ToString("F2", CultureInfo.InvariantCulture))
                         .Append(image.enabled ? "" : " (off)");
            var group = g.GetComponent<CanvasGroup>(); if (group) sb.Append(" alpha ").Append(group.alpha.ToString("F2", CultureInfo.InvariantCulture));
            var toggle = g.GetComponent<Toggle>(); if (toggle) sb.Append(" toggle ").Append(toggle.isOn ? "on" : "off");
            var body = g.GetComponent<Rigidbody2D>(); if (body) sb.Append(" velocity ").Append(body.velocity);
            sb.AppendLine();
            foreach (Transform c in t) Walk(c, depth + 1);
        }
        if (top != null) Walk(top.transform, 0);
        else foreach (var g in Engine.AllObjects.Where(o => o.transform.parent == null)) Walk(g.transform, 0);
        if (GUILayout.Drawn.Count > 0) sb.AppendLine("GUI: " + string.Join(", ", GUILayout.Drawn));
        // TrimEnd drops the final newline, so an empty listing returns an empty string and Main
        // prints nothing.
        return sb.ToString().TrimEnd();
    }
}
