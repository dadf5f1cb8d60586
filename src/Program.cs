using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameStart.Register();
        ConsoleHost.Run("MainMenu", Console.In, Console.Out);
    }
}
