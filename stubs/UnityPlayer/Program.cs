// Stand-in for the Unity player: hands the scenes in build order to the engine, loads the first (or the one named
// as the argument), runs frames in step with real time and passes stdin commands to UnityEngine.Host between
// frames. `wait SECONDS` (reading pauses while frames go on), `quit` and end of input are handled here.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        Engine.ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
        Engine.SceneNames = new[] { "Loading", "Main", "StartDemo", "Test" };
        string scene = args.Length > 0 ? args[0] : Engine.SceneNames[0];
        if (!File.Exists(Path.Combine(Engine.ScenesFolder, scene + ".scene")))
        {
            Console.Error.WriteLine("No scene " + scene + "; scenes: " + string.Join(", ", Engine.SceneNames));
            return 2;
        }
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        Engine.LoadScene(scene);
        reader.Start();
        Stopwatch clock = Stopwatch.StartNew();
        double waitUntil = 0;
        while (!Engine.QuitRequested)
        {
            // A frame first, so that the scene's Start has run before the first command.
            Engine.Step();
            double ahead = Time.time - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            while (clock.Elapsed.TotalSeconds >= waitUntil && !Engine.QuitRequested && lines.TryTake(out string line))
                Run(line.Trim(), ref waitUntil, clock);
            if (lines.IsCompleted && clock.Elapsed.TotalSeconds >= waitUntil) Engine.Quit();
        }
        return 0;
    }

    static void Run(string line, ref double waitUntil, Stopwatch clock)
    {
        if (line.Length == 0 || line.StartsWith("#")) return;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "quit") Engine.Quit();
        else if (words[0] == "wait" && words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double s))
            waitUntil = clock.Elapsed.TotalSeconds + s;
        else
        {
            try { Host.Execute(line); }
            catch (Exception e) { Console.WriteLine("Error: " + line + ": " + e.Message); }
        }
    }
}
