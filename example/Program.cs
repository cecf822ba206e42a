// The start: builds the showcase scene, switches it on and plays the engine's part, running frames of 1/30 s
// and handing the scripts the typed input, one command a line, until the input ends or the program quits.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1 / 30f;

    public static void Main()
    {
        ShowcaseScene.Build().SetActive(true);
        EngineLoop.RunFrame(FrameTime);
        string line;
        while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
        }
        if (Application.isQuitRequested)
        {
            Console.WriteLine("quit");
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Runs one command; each runs at least one frame.
    /// </summary>
    static void Run(string[] words)
    {
        string rest = string.Join(" ", words, 1, words.Length - 1);
        GameObject named;
        ShowcaseScene.Objects.TryGetValue(rest, out named);
        try
        {
            switch (words[0])
            {
                case "click":
                case "hover":
                case "leave":
                    if (named == null)
                    {
                        Console.WriteLine("no object named " + rest);
                        return;
                    }
                    bool reached = words[0] == "click" ? UICamera.Click(named) : UICamera.Hover(named, words[0] == "hover");
                    if (!reached)
                    {
                        Console.WriteLine(rest + " is inactive or takes no input");
                    }
                    break;
                case "drag":
                    // Both numbers are read first, so a line that cannot be read changes nothing.
                    float x = Number(words[1]);
                    float y = Number(words[2]);
                    Input.SetMouseButton(0, true);
                    Input.SetAxis("Mouse X", x);
                    Input.SetAxis("Mouse Y", y);
                    EngineLoop.RunFrame(FrameTime);
                    Input.SetMouseButton(0, false);
                    break;
                case "scroll":
                    Input.SetAxis("Mouse ScrollWheel", Number(words[1]));
                    break;
                case "doubleclick":
                    EngineLoop.QueueEvent(new Event { type = EventType.MouseDown, clickCount = 2 });
                    EngineLoop.RunFrame(FrameTime);
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "resize":
                    Screen.SetResolution((int)Number(words[1]), (int)Number(words[2]), Screen.fullScreen);
                    break;
                case "wait":
                    for (int i = 1; i < Math.Ceiling(Number(words[1]) / FrameTime); i++)
                    {
                        EngineLoop.RunFrame(FrameTime);
                    }
                    break;
                case "show":
                    if (named == null)
                    {
                        Console.WriteLine("no object named " + rest);
                        return;
                    }
                    Show(named);
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("cannot read: " + string.Join(" ", words));
            return;
        }
        EngineLoop.RunFrame(FrameTime);
    }

    static void Show(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine(go.name + ": " + (go.activeInHierarchy ? "active" : "inactive") + ", position " + t.position + ", rotation " + t.eulerAngles + ", scale " + t.localScale);
        if (go.GetComponent<UIToggle>() != null)
        {
            Console.WriteLine("  toggle " + go.GetComponent<UIToggle>().value);
        }
        if (go.GetComponent<Renderer>() != null)
        {
            foreach (Material material in go.GetComponent<Renderer>().materials)
            {
                Console.WriteLine("  material " + material.name + " " + material.color);
            }
        }
        if (go.GetComponent<Camera>() != null)
        {
            Console.WriteLine("  background " + go.GetComponent<Camera>().backgroundColor);
        }
    }
}
