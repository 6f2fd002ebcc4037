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

    public static void Start(string prefs = "helpShowed=1")
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, prefs.Replace(' ', '\n'));
        output = new StringWriter();
        Console.SetOut(output);
        Host.Start(path);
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
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
    public static Vector3 Position(string name) => Find(name).transform.position;
}
