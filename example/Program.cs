/*
 * Main reads --editor, --picture and --data and hands them to Start. It then feeds each non-empty,
 * trimmed input line to Command until "quit", the end of input or Host.QuitRequested, and saves
 * PlayerPrefs on the way out. Start has to run before any command: it calls Host.Reset and
 * Host.Configure, sets the gallery's picture path, registers scene builders 0 and 1 and runs one
 * frame of scene 0. Commands find live objects through FindObjectsOfType and GameObject.Find, and
 * most call Host.Frame afterwards so the effect is processed. Show reports what a player would
 * see, using Shown to leave out hidden elements.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine host's part. It builds the two scenes in code, starts scene 0 and
/// reads commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        bool editor = args.Contains("--editor");
        string picture = Option(args, "--picture");
        // Without --data, saved data goes to a game-example folder under the user's local
        // application data.
        string data = Option(args, "--data") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-example");
        Start(editor, FindAssets(), data, picture);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            if (line.Trim().Length > 0) Command(line.Trim());
        }
        PlayerPrefs.Save();
        return 0;
    }

    public static void Start(bool editor, string dataPath, string persistentDataPath, string picture = null)
    {
        Host.Reset();
        Host.Configure(editor, dataPath, persistentDataPath);
        com.example.accessgallery.MainActivity.PicturePath = picture;
        Host.RegisterScene(0, "_main", MenuScene.Build);
        Host.RegisterScene(1, "_game", GameScene.Build);
        Host.Start(0);
        Host.Frame();
    }

    static string Option(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // A flag given as the last argument has no value and gives null, so "--data" alone falls
        // back to the default folder.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }

    // src/ plays the engine's Assets folder.
    static string FindAssets()
    {
        // Walks up from the executable's folder, then from the current directory, and stops at the
        // first ancestor that holds src/Resources.
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources"))) return Path.Combine(dir.FullName, "src");
            }
        }
        return Directory.GetCurrentDirectory();
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest is everything after the command word, trimmed, so names with spaces survive; Main
        // never passes an empty line, which would fail at words[0].
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "click":
                // The frame still runs when no matching button is found.
                Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == rest && b.enabled && b.interactable && Shown(b.transform));
                if (button == null) Console.WriteLine("no button " + rest + " to click");
                else button.onClick.Invoke();
                Host.Frame();
                break;
            case "key":
                Host.PressKey(Enum.Parse<KeyCode>(rest));
                Host.Frame();
                break;
            case "touch":
                // Invariant culture makes "12.5" parse the same under every locale; the touch is
                // always reported as Moved.
                Host.Touch(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)), TouchPhase.Moved);
                Host.Frame();
                break;
            case "wait":
                Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "call":
                // The last word is the method and everything before it is the object name, e.g.
                // "call Game Manager Restart" calls Restart on "Game Manager".
                Call(rest.Substring(0, rest.LastIndexOf(' ')), words[words.Length - 1]);
                Host.Frame();
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    // What an editor inspector button does: a public method without arguments on a component.
    static void Call(string objectName, string method)
    {
        GameObject go = GameObject.Find(objectName);
        MethodInfo info = null;
        // The lambda assigns info for every component it tests, and FirstOrDefault stops at the
        // first match, so afterwards info holds that component's method.
        Component target = go == null ? null : go.GetComponents<Component>().FirstOrDefault(c => (info = c.GetType().GetMethod(method, Type.EmptyTypes)) != null);
        if (target == null) Console.WriteLine("no " + objectName + " with a method " + method);
        else info.Invoke(target, null);
    }

    // Not under a Canvas that is off.
    static bool Shown(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return true;
    }

    public static string Show()
    {
        System.Text.StringBuilder screen = new System.Text.StringBuilder();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.enabled && text.color.a > 0f && text.text.Length > 0 && Shown(text.transform))
                screen.AppendLine("[text] " + text.name + ": " + text.text.Replace("\n", "\\n"));
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            // An image with no sprite and a full fill is a plain panel and is skipped; a partial
            // fill prints with two decimals, e.g. 0.5 as "fill 0.50".
            if (!image.enabled || image.color.a <= 0f || !Shown(image.transform) || (image.sprite == null && image.fillAmount >= 1f)) continue;
            screen.AppendLine("[image] " + image.name + ": " + (image.sprite == null ? "-" : image.sprite.name) + (image.fillAmount < 1f ? " fill " + image.fillAmount.ToString("0.00") : ""));
        }
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (!button.interactable && Shown(button.transform)) screen.AppendLine("[locked] " + button.name);
        }
        GameObject player = GameObject.Find("Player");
        if (player != null) screen.AppendLine("[player] " + player.transform.position);
        return screen.ToString();
    }
}
