/*
 * Reads the --debug and --seed flags, boots through Host while printing the screen at three
 * points, then runs one standard-input line at a time. After each line it prints any problem, the
 * collected moments and the screen, stopping at end of input or when the game quits.
 */
using System;
using System.Linq;
using UnityEngine;

// The start: `dotnet run --project example [-- --debug] [-- --seed N]`, then one input a line
// (see Host.Execute); prints what the screen shows after each.
public static class Program
{
    public static void Main(string[] args)
    {
        Settings.debug = args.Contains("--debug");
        int seedIndex = Array.IndexOf(args, "--seed");
        // The seed is used only when a value follows --seed. int.Parse throws on a value that is
        // not a number.
        if (seedIndex >= 0 && seedIndex + 1 < args.Length) { UnityEngine.Random.InitState(int.Parse(args[seedIndex + 1])); }

        Host.Start();
        Console.Write(Host.Describe());
        Host.RunFrames(1);
        Console.Write(Host.Describe());
        Host.PlaySplash();
        Console.Write(Host.Describe());

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with '#' are skipped, so input files can carry notes.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) { continue; }
            Console.WriteLine("> " + line.Trim());
            string problem = Host.Execute(line);
            if (problem != null) { Console.WriteLine("? " + problem); }
            Host.Moments.ForEach(Console.Write);
            Host.Moments.Clear();
            if (!Engine.QuitRequested) { Console.Write(Host.Describe()); }
        }
        // At end of input without a quit, a "quit" is sent so the game's own quit handling runs.
        if (!Engine.QuitRequested)
        {
            Console.WriteLine("> (end of input: the window closes)");
            Host.Execute("quit");
            Console.Write(Host.Describe());
        }
        Console.WriteLine(Engine.QuitRequested ? "(the game quit)" : "(the run ends)");
    }
}
