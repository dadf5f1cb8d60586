using System;
using UnityEngine;

public static class Program
{
    // An optional argument names the first scene, e.g. UIPositioningTest; the game starts in MainMenu.
    public static void Main(string[] args)
    {
        GameStart.Register();
        ConsoleHost.Run(args.Length > 0 ? args[0] : "MainMenu", Console.In, Console.Out);
    }
}
