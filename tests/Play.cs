/*
 * Base class that gives each test a freshly reset engine, its own temporary data folder and
 * captured console output. The constructor points PERSISTENT_DATA_PATH at that folder and
 * redirects Console before Restart, so the game starts against it and ad lines can be read back
 * through Output. The helpers find objects by name and read or write levels.json in the game's own
 * save format.
 */
using System;
using System.IO;
using System.Linq;
using MalbersAnimations.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scenes from a new engine and an empty data folder.
/// </summary>
public abstract class Play : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly string data = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Console.SetOut(output);
        // Clearing this keeps a no_ads purchase from one test out of the next.
        SIS.DBManager.purchased.Clear();
        Restart();
    }

    /// <summary>
    /// Removes the folder together with the levels.json the game wrote.
    /// </summary>
    public void Dispose() => Directory.Delete(data, true);

    /// <summary>
    /// The next start of the game, with the data the last one left.
    /// </summary>
    protected static void Restart()
    {
        Engine.Reset();
        Program.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    protected string Output => output.ToString();

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static string Text(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>
    /// The current material index of each list on the horse, in the order skin, saddle, mane,
    /// armour.
    /// </summary>
    protected static int[] Wears => Find("Horse").GetComponent<MaterialChanger>().materialList.Select(l => l.current).ToArray();

    protected string Saved => File.ReadAllText(Path.Combine(data, "levels.json"));

    /// <summary>
    /// The doubled braces become literal JSON braces, so
    /// Save("[true,false,false,false,false,false]") writes a file shaped like the game's own save,
    /// with no stars.
    /// </summary>
    protected void Save(string levels, string stars = "[0,0,0,0,0,0]") => File.WriteAllText(Path.Combine(data, "levels.json"),
        $"{{\"Stars\":{stars},\"highScore\":0,\"Levels\":{levels},\"IsGameStartedFirstTime\":false}}");
}
