using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// WindowManager keeps static tables, so every test shares one booted game and runs in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The one booted game of a test run, with its log.</summary>
public static class Game
{
    static readonly StringBuilder log = new StringBuilder();
    public static readonly string BootLog;
    public static readonly int BootFoods;
    /// <summary>The NotifyWindow that WindowManager preloaded during the boot.</summary>
    public static readonly WindowBase PreloadedNotify;
    public static readonly string Root;

    static Game()
    {
        Console.SetOut(new StringWriter(log));
        Root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(Root, "Assets"))) Root = Path.GetDirectoryName(Root);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GameHost.Build(Root, Temp("save"), port);
        if (!GameHost.RunUntil(GameHost.Started)) throw new Exception("the game did not start:\n" + log);
        BootLog = log.ToString();
        BootFoods = FightManager.Instance.handleObj.Find("fruit").childCount;
        PreloadedNotify = WindowManager.Instance.CommonPannel.Find("NotifyWindow(Clone)").GetComponent<WindowBase>();
    }

    public static string Log
    {
        get { return log.ToString(); }
    }

    public static string Temp(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    public static void Until(Func<bool> done)
    {
        Assert.True(GameHost.RunUntil(done, 10), "timed out");
    }

    /// <summary>What the game logged while the action ran.</summary>
    public static string Capture(Action action)
    {
        lock (log)
        {
            int start = log.Length;
            action();
            return log.ToString(start, log.Length - start);
        }
    }
}

/// <summary>Boots the shared game before the test runs.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Game.Frames(0);
    }
}
