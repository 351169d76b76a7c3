// The start: plays the engine's part and no more. It builds the title scene's objects in code (there are no scene
// files, see TitleScene.cs) and runs the player loop. Each line on standard input presses a key by its KeyCode name
// (e.g. "Return"); "wait N" runs N frames first. It ends at the end of the input, when the game quits, or after the
// frame count given as the first argument.
using System;
using System.Collections.Concurrent;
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
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();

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
                else if (line.Length > 0) Console.WriteLine($"unknown key: {line}");
            }
            else if (lines.IsCompleted) break;
            Engine.Step();
            frame++;
            if (interactive) Thread.Sleep(TimeSpan.FromSeconds(Engine.FrameTime));
        }
        Console.WriteLine($"ran {frame} frames; scene: {SceneManager.GetActiveScene().name}");
        return 0;
    }
}
