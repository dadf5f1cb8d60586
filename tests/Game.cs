using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the program does (GameStart, then the console host) on a fresh save, and reads its output.
/// </summary>
public static class Game
{
    public static readonly StringWriter output = new StringWriter();

    /// <summary>Starts the scene on an empty save folder, with a seeded Random.</summary>
    public static void Start(string scene, int seed = 1)
    {
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", Directory.CreateTempSubdirectory("program-test").FullName);
        EngineLoop.Reset();
        GameEvents.UnregisterAllEvents();
        BraneNor.CrossPromo.CrossPromoManager.showRateLeft = 0;
        AndroidJavaObject.startedActivities.Clear();
        UnityEngine.Random.InitState(seed);
        output.GetStringBuilder().Clear();
        Console.SetOut(output);
        GameStart.Register();
        ConsoleHost.Run(scene, new StringReader(""), output);
    }

    /// <summary>Loads a scene on the same save, as a scene change in the game does.</summary>
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Frame(1f / 60f);
    }

    /// <summary>Types the commands into the console host; returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands) ConsoleHost.Execute(command);
        return output.ToString().Substring(from);
    }

    public static GameObject Named(string name) => GameObject.Find(name);

    public static T Find<T>() => UnityEngine.Object.FindObjectOfType<T>();

    public static StickmanPlayer Player => GameControllerBase.instance.stickmanPlayer;
}
