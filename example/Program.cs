using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game's scripts: sets the platform and paths, builds the scenes and
/// runs the frames at a fixed step, taking commands from standard input, one a line:
/// click NAME [N], tap X Y, wait SECONDS, show, suspend, resume, call NAME METHOD [ARGS].
/// </summary>
public static class Program
{
    public const float step = 1f / 30f;

    public static void Main(string[] args)
    {
        RuntimePlatform platform = args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.Android;
        start(platform, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DinoHuntExample"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            command(line);
        }
    }

    public static void start(RuntimePlatform platform, string persistentDataPath)
    {
        Host.Reset();
        Application.platform = platform;
        Screen.width = 1280;
        Screen.height = 720;
        string folder = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(folder, "src", "StreamingAssets")))
        {
            folder = Path.GetDirectoryName(folder);
        }
        Application.dataPath = Path.Combine(folder, "src");
        Application.persistentDataPath = Directory.CreateDirectory(persistentDataPath).FullName;
        Scenes.register();
        SceneManager.LoadScene(0);
    }

    public static void command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                int n = words.Length > 2 ? int.Parse(words[2]) : 1;
                Button button = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == words[1]).ElementAtOrDefault(n - 1);
                if (button == null)
                {
                    Console.WriteLine("no active button " + words[1]);
                    break;
                }
                button.onClick.Invoke();
                break;
            case "tap":
                Host.Tap(new Vector3(float.Parse(words[1]), float.Parse(words[2])));
                Host.Frame(step);
                break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(words[1]) / step); i > 0; i--)
                {
                    Host.Frame(step);
                }
                break;
            case "show":
                show();
                break;
            case "suspend":
            case "resume":
                Host.Pause(words[0] == "suspend");
                break;
            case "call":
                call(words);
                break;
            default:
                Console.WriteLine("commands: click NAME [N], tap X Y, wait SECONDS, show, suspend, resume, call NAME METHOD [ARGS]");
                break;
        }
    }

    /// <summary>
    /// The screen's stand-in: each active object with its position, text, sprite and alpha.
    /// </summary>
    static void show()
    {
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            var text = transform.GetComponent<Text>();
            var image = transform.GetComponent<Image>();
            Console.WriteLine(transform.name + " " + transform.position
                + (text == null ? "" : " text=\"" + text.text + "\"")
                + (image == null ? "" : " sprite=" + (image.sprite?.name ?? "none") + " alpha=" + image.color.a));
        }
    }

    /// <summary>
    /// Calls a public method of a script on the active object NAME, as the game's other code would;
    /// each argument a number, true or false, a text, or fields as name=value&amp;name=value.
    /// </summary>
    static void call(string[] words)
    {
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.name == words[1]))
        {
            MethodInfo method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == words.Length - 3);
            if (method != null)
            {
                object[] args = method.GetParameters().Select((p, i) => argument(words[i + 3], p.ParameterType)).ToArray();
                object result = method.Invoke(script, args);
                if (method.ReturnType != typeof(void))
                {
                    Console.WriteLine(words[2] + ": " + result);
                }
                return;
            }
        }
        Console.WriteLine("no method " + words[2] + " on an active " + words[1]);
    }

    static object argument(string text, Type type)
    {
        if (type == typeof(Dictionary<string, string>))
        {
            return text.Split('&').Select(field => field.Split('=')).ToDictionary(field => field[0], field => field[1]);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
