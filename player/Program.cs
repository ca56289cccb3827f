// The Unity player's part: starts the game and reads one command a line from standard input until quit or
// the end of input. The argument names the folder for saved data (PlayerPrefs).
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "SaveData");
        var game = GameHost.Start(dataFolder);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = game.Run(line);
            Console.Write(output.Length == 0 || output.EndsWith("\n") ? output : output + "\n");
            if (line.Trim() == "quit") return;
        }
        game.Run("quit");
    }
}
