// The program's start: it builds the scene, then reads typed commands, one a line, and prints the
// screen after each, until input ends or the game quits. An optional number seeds the dice.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        Scene scene = Scene.Build();
        Console.WriteLine("commands: " + Scene.Commands);
        Console.WriteLine(scene.Screen());
        string strLine;
        while (!Engine.HasQuit && (strLine = Console.ReadLine()) != null)
            Console.WriteLine(scene.Run(strLine));
    }
}
