// Test helper: boots the host as the player starts it and plays typed commands through it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// One command runner and the game state it drives are shared by every test. This is why
    /// parallel runs are turned off for the assembly.
    /// </summary>
    static readonly Commands commands = new Commands();

    /// <summary>Starts the game at scene 0; it goes on to the main menu.</summary>
    public static void Boot() { commands.Boot(); }

    /// <summary>Boots, turns the hints on in the settings as a new player would, and plays a challenge: the map is loaded.</summary>
    public static void Challenge(string name = "BP")
    {
        Boot();
        // Hints are switched on first, so the challenge map starts as a new player would see it.
        Do("button Settings", "toggle Show Hints on", "button Close");
        Do("button Single Player", "button " + name, "button Play", "frames 3");
    }

    public static List<string> Do(params string[] lines)
    {
        List<string> output = new List<string>();
        foreach (string line in lines) output.AddRange(commands.Run(line));
        // Any output line starting with "?" fails the calling test.
        Assert.DoesNotContain(output, o => o.StartsWith("?"));
        return output;
    }

    /// <summary>After Boot: Anna's Battle Map game is open; the player goes online, picks the map, finds her game
    /// and plays the start. Returns Anna.</summary>
    public static PhotonPlayer JoinAnnasGame()
    {
        Do("room Anna 5 sql", "button Multiplayer", "frames 2", "button Battle Map", "button Find Game", "frames 3", "wait 1");
        // The room was opened by Anna, so the first player in it is taken to be her.
        return PhotonServer.PlayersIn(PhotonNetwork.room)[0];
    }

    /// <summary>Places an asset from the build menu at a ground point of the map.</summary>
    public static void Place(string asset, float x, float z) { Do("button " + asset, "clickat " + x + " " + z, "wait 0.3"); }

    /// <summary>The placed assets of that name (their RegisterBuild objects).</summary>
    public static GameObject[] Built(string name) { return Object.FindObjectsOfType<RegisterBuild>().Select(r => r.gameObject).Where(g => g.name == name).ToArray(); }

    public static GameObject Obj(string path) { return Commands.Find(path, true); }
    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden parent counts as not shown.
    /// </summary>
    public static bool Shown(string path) { return Obj(path).activeInHierarchy; }
    public static bool Logged(string text) { return Debug.lines.Any(l => l.Contains(text)); }
    public static void NoExceptions() { Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Exception")); }
}
