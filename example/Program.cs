/*
 * Searches upward from the working directory for the folder holding Assets, builds and runs the
 * game there, then prints whether it started within 20 seconds and how many foods sit under fruit;
 * the exit code is 0 only when it started.
 */
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main()
    {
        string root = Directory.GetCurrentDirectory();
        while (!Directory.Exists(Path.Combine(root, "Assets")))
            root = Path.GetDirectoryName(root) ?? throw new DirectoryNotFoundException("Assets/");
        GameHost.Build(root, Path.Combine(Path.GetTempPath(), "game-save"), 8089);
        bool started = GameHost.RunUntil(GameHost.Started);
        Console.WriteLine(started ? "game started" : "game did not start");
        Console.WriteLine("foods spawned: " + FightManager.Instance.handleObj.Find("fruit").childCount);
        Engine.Quit();
        GameHost.Server.Stop();
        return started ? 0 : 1;
    }
}
