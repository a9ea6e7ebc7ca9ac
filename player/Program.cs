using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the game in the Unity stand-in: starts the splash scene, then reads one command a line
/// from standard input. It ends on Application.Quit or at the end of the input.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        EngineHost.Start(0);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// frames N | click X Y | key NAME | hold NAME N | type TEXT | screen | objects. Input commands
    /// take effect in the frame they run: click, key and type one frame, hold N frames.
    /// </summary>
    public static void Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "frames": EngineHost.Frames(int.Parse(words[1])); break;
            case "click":
                EngineHost.Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                EngineHost.Frame();
                break;
            case "key": EngineHost.Hold(EngineHost.ParseKey(words[1]), 1); EngineHost.Frame(); break;
            case "hold":
                EngineHost.Hold(EngineHost.ParseKey(words[1]), int.Parse(words[2]));
                EngineHost.Frames(int.Parse(words[2]));
                break;
            case "type": EngineHost.Type(command.Substring(command.IndexOf(' ') + 1)); EngineHost.Frame(); break;
            case "screen": Console.Write(Screen()); break;
            case "objects": Console.Write(Objects()); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static string Number(float value) { return value.ToString("0.##", CultureInfo.InvariantCulture); }

    private static string Area(Rect r) { return Number(r.x) + "," + Number(r.y) + " " + Number(r.width) + "x" + Number(r.height); }

    /// <summary>
    /// The scene's name, whether the cursor is hidden, every control the last frame drew, and the
    /// objects in the main camera's view.
    /// </summary>
    public static string Screen()
    {
        StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        if (!UnityEngine.Screen.showCursor) text.Append("  cursor hidden\n");
        foreach (DrawnControl c in EngineHost.Drawn)
        {
            text.Append("  " + c.Kind + " " + Area(c.Rect));
            if (!string.IsNullOrEmpty(c.Text)) text.Append(" \"" + c.Text.Replace("\n", "\\n") + "\"");
            if (c.Image != null) text.Append(" image=" + c.Image);
            if (!string.IsNullOrEmpty(c.Tooltip)) text.Append(" tip=\"" + c.Tooltip + "\"");
            if (!string.IsNullOrEmpty(c.Style)) text.Append(" style=" + c.Style);
            if (c.Value != null) text.Append(" value=" + c.Value);
            if (!c.Enabled) text.Append(" disabled");
            if (c.Alpha < 1f) text.Append(" alpha=" + Number(c.Alpha));
            if (c.Tint.r < 1f || c.Tint.g < 1f || c.Tint.b < 1f) text.Append(" tint=" + Number(c.Tint.r) + "," + Number(c.Tint.g) + "," + Number(c.Tint.b));
            text.Append("\n");
        }
        Camera camera = Camera.main;
        if (camera == null) return text.ToString();
        foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(Renderer)))
        {
            Renderer r = (Renderer)found;
            Rect rect;
            if (r.enabled && EngineHost.ScreenRect(camera, r.bounds, out rect))
            {
                text.Append("  object " + r.gameObject.name + " " + Area(rect) + "\n");
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// Every object of the scene with its world position, children indented under their parent.
    /// </summary>
    public static string Objects()
    {
        StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            GameObject go = (GameObject)found;
            if (go.transform.parent == null) Append(text, go.transform, 1);
        }
        return text.ToString();
    }

    private static void Append(StringBuilder text, Transform t, int depth)
    {
        Vector3 p = t.position;
        text.Append(new string(' ', depth * 2) + t.gameObject.name + " (" + Number(p.x) + ", " + Number(p.y) + ", " + Number(p.z) + ")\n");
        foreach (Transform child in t) Append(text, child, depth + 1);
    }
}
