using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then reads one command a line from the file named as the one
/// argument, or from standard input, and prints the screen at the end.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length == 1 ? new StreamReader(args[0]) : Console.In;
        Scene.Start();
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null) {
            try {
                if (!Commands.Execute(line)) {
                    Console.WriteLine("unknown command: " + line);
                }
            } catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
                Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
        }
        Console.Write(Commands.Screen());
        return 0;
    }
}
