// The Unity player's part: it starts the engine stand-in and reads commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.Reset();
        if (args.Length > 0) Application.persistentDataPath = System.IO.Path.GetFullPath(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") { }
        Engine.Quit();
    }
}
