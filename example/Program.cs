// The engine's part as a program: registers the scenes, opens the title scene and reads typed commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene(0);
        Console.WriteLine("Title scene loaded. " + Commands.Help);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Commands.Run(line);
            if (output.Length > 0) { Console.WriteLine(output.TrimEnd()); }
        }
        if (Engine.QuitRequested) { Console.WriteLine("Application.Quit: the game has ended."); }
    }
}
