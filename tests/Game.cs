using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host on a fresh prefs file and types commands into it, as a player would.
/// </summary>
static class Game
{
    static StringWriter output;

    /// <summary>
    /// prefs: "key=value" pairs, space-separated. The tutorial is marked seen unless prefs say otherwise.
    /// </summary>
    public static void Start(string prefs = "helpShowed=1")
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, prefs.Replace(' ', '\n'));
        output = new StringWriter();
        Console.SetOut(output);
        Host.Start(path);
    }

    /// <summary>
    /// Starts the host again on the same prefs file.
    /// </summary>
    public static void Restart() => Host.Start(PlayerPrefs.path);

    public static void OpenSelection(string prefs = "helpShowed=1")
    {
        Start(prefs);
        Run("call Menu StartGame", "wait 1.5");
    }

    /// <summary>
    /// Plays that level from the menu, 5 s in: the goods are loaded and the train released.
    /// </summary>
    public static void Play(int level = 0, string prefs = "helpShowed=1 levelsCompleted=2")
    {
        OpenSelection(prefs);
        Run("call LevelSelectionHandler SelectLevel " + level, "call UpgradeHandler PlayGame", "wait 5");
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Run(command);
        }
    }

    public static string Log => output.ToString();
    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Get<T>(string name) => Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static bool Interactable(string name) => Get<Button>(name).interactable;
    public static Vector3 Position(string name) => Find(name).transform.position;
    public static int Count<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Length;
}
