// The host: plays the Unity player for this game. Loads scene 0, then reads typed commands (see Commands).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Debug.echo = true;
        Commands commands = new Commands();
        commands.Boot();
        Console.WriteLine("Game started. Type 'help' for the commands.");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            foreach (string output in commands.Run(line))
                Console.WriteLine(output);
        }
        Console.WriteLine("Game ended.");
    }
}
