using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example the way a user does, in a fresh run: the game's static state as at a new
/// start, a copy of src/Resources as the data path and an empty save folder.
/// </summary>
public static class TestGame
{
    public static string DataPath { get; private set; }
    public static string SavePath { get; private set; }

    public static void Start(bool editor = false, string picture = null, string save = null)
    {
        ResetStatics();
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        DataPath = Path.Combine(root, "Assets");
        SavePath = save ?? Path.Combine(root, "save");
        CopyTree(Path.Combine(RepoRoot(), "src", "Resources"), Path.Combine(DataPath, "Resources"));
        Program.Start(editor, DataPath, SavePath, picture);
    }

    // Runs the example's commands, one a line; returns what the console printed meanwhile.
    public static string Do(params string[] commands)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands) Program.Command(command);
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    public static string Screen()
    {
        return Program.Show();
    }

    public static string RepoRoot()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
        return dir.FullName;
    }

    static void CopyTree(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    // A new process starts with the game's statics fresh; the tests share one process, so the
    // values the statics first had are kept and put back.
    static System.Collections.Generic.List<System.Tuple<FieldInfo, object>> initialStatics;

    static void ResetStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = typeof(SaveGame).Assembly.GetTypes()
                .Where(type => !type.IsGenericTypeDefinition)
                .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => System.Tuple.Create(f, f.GetValue(null))).ToList();
        }
        foreach (System.Tuple<FieldInfo, object> entry in initialStatics) entry.Item1.SetValue(null, entry.Item2);
    }
}
