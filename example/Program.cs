using System;
using UnityEngine;

// Starts the game: the scene, its first frame, then one command a line from standard input.
public static class Program
{
    public static void Main()
    {
        GameScene.Load();
        EngineHost.Frame();
        Host.Run(Console.In, Console.IsInputRedirected);
        EngineHost.EndScene();
    }
}
