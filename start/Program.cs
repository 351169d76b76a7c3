// The start: plays the engine's part and no more. It builds the title scene's objects in code (there are no scene
// files, see TitleScene.cs) and runs the player loop. Each line on standard input presses a key by its KeyCode name
// for one frame (e.g. "Return"); "hold W" keeps a key down until "release W"; "wait N" runs N frames first. It ends at
// the end of the input, when the game quits, or after the frame count given as the first argument, and prints what a
// screen would show then.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int maxFrames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        bool interactive = !Console.IsInputRedirected;
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null)
            {
                lines.Add(l);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        TitleScene.Register();
        SceneManager.LoadScene(0);
        int frame = 0;
        while (frame < maxFrames && !Engine.QuitRequested)
        {
            if (interactive ? lines.TryTake(out var line) : lines.TryTake(out line, Timeout.Infinite))
            {
                line = line.Trim();
                if (line.StartsWith("wait ") && int.TryParse(line.Substring(5), out var n))
                    for (int i = 0; i < n && frame < maxFrames; i++, frame++) Engine.Step();
                else if (Enum.TryParse<KeyCode>(line, true, out var key)) Engine.PressKey(key);
                else if (line.StartsWith("hold ") && Enum.TryParse<KeyCode>(line.Substring(5), true, out var held))
                {
                    Engine.HoldKey(held, true);
                }
                else if (line.StartsWith("release ") && Enum.TryParse<KeyCode>(line.Substring(8), true, out var released))
                {
                    Engine.HoldKey(released, false);
                }
                else if (line.Length > 0) Console.WriteLine($"unknown key: {line}");
            }
            else if (lines.IsCompleted) break;
            Engine.Step();
            frame++;
            if (interactive) Thread.Sleep(TimeSpan.FromSeconds(Engine.FrameTime));
        }
        Console.WriteLine($"ran {frame} frames; scene: {SceneManager.GetActiveScene().name}");
        Console.WriteLine(Screen());
        return 0;
    }

    // What a screen would show: the player (where, its health, its state), the open windows, the selected button or
    // option, and whether the game is paused.
    static string Screen()
    {
        Player player = Player.instance;
        string shown = "no player";
        if (player != null)
        {
            Vector3 p = player.transform.position;
            string state = player.pState + (player.onGround ? ", on the ground" : ", in the air");
            if (player.blocking)
            {
                state += ", blocking";
            }
            if (player.isNoClipMode)
            {
                state += ", no-clip";
            }
            shown = $"player at ({p.x:0.0}, {p.y:0.0}, {p.z:0.0}), health {player.health}/{player.maxHp}, {state}";
        }
        var windows = new List<string>();
        foreach (MenuWindow window in UnityEngine.Object.FindObjectsOfType<MenuWindow>())
        {
            if (window.windowActive && window.gameObject.activeInHierarchy)
            {
                windows.Add(window.name);
            }
        }
        string selected = "";
        GameObject current = UnityEngine.EventSystems.EventSystem.current != null ? UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject : null;
        if (current != null)
        {
            var slider = current.GetComponent<UnityEngine.UI.Slider>();
            selected = slider != null ? $"; selected: {current.name} {slider.value:0.00}" : $"; selected: {current.name}";
        }
        bool paused = GameManager.instance != null && GameManager.instance.IsPaused();
        return $"{shown}; windows: {(windows.Count > 0 ? string.Join(", ", windows) : "none")}{selected}; {(paused ? "paused" : "running")}";
    }
}
