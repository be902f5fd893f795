using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The player's scenes against a server stand-in on a free port, stepped in game time.</summary>
public sealed class Session : IDisposable
{
    public readonly GameServer Server;
    private readonly List<string> lines = new List<string>();

    public Session(string scene = "1", bool encrypted = false, bool returningUser = false, Action<GameServer> setup = null)
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        Server = new GameServer(port, encrypted, returningUser) { Output = Add };
        setup?.Invoke(Server);
        Server.Start();
        Environment.SetEnvironmentVariable("UNITY_WEB_HOST", "127.0.0.1:" + port);
        EngineHost.Output = Add;
        // A new app start: nothing is in the ad cache.
        foreach (var slot in new[] { "reward_all", "reward_bubble", "reward_pinpin", "recover", "banner", "bigimage", "Interstitial" })
            foreach (var group in new[] { "", "A", "B" }) ZXADConfig.Instance.RemoveAdCache(slot, group);
        MainControl.isBannerOpen = MainControl.isBigImageOpen = MainControl.isInterstitialOpen = MainControl.isRewardVideoOpen = false;
        typeof(AdManager).GetField("IsInitAd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(AdManager.Instance, false);
        Host.Start(scene);
        Run(1);
    }

    private void Add(string line) { lock (lines) lines.Add(line); }

    public List<string> Lines { get { lock (lines) return lines.ToList(); } }

    public bool Printed(string text) { return Lines.Any(l => l.Contains(text)); }

    /// <summary>Steps the given game time; time stands still while a web request is on its way.</summary>
    public void Run(float seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        float start = Time.time;
        while (Time.time - start < seconds - 1e-4f && clock.Elapsed.TotalSeconds < 20) Frame();
        while (EngineHost.NetworkBusy && clock.Elapsed.TotalSeconds < 20) Frame();
        Frame();
    }

    /// <summary>Steps frames until the condition holds, for at most the given real time.</summary>
    public bool RunUntil(Func<bool> condition, float seconds = 10)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            if (condition()) return true;
            Frame();
        }
        return condition();
    }

    private static void Frame()
    {
        EngineHost.Step(EngineHost.NetworkBusy ? 0 : Host.FrameSeconds);
        Thread.Sleep(1);
    }

    /// <summary>Fills a slot's reward video cache, as the first play of a slot does when it finds none.</summary>
    public void LoadRewardAd(string slot = "reward_all")
    {
        AdManager.Instance.LoadCacheRewardVideoAd(slot);
        Run(0.5f);
    }

    /// <summary>Taps once the object is shown (close buttons appear late), then lets the game settle.</summary>
    public void Tap(string path, float settle = 1)
    {
        for (int i = 0; i < 30 && !Shown(path); i++) Run(0.1f);
        Host.Tap(path);
        Run(settle);
    }

    public static GameObject Find(string path) { return GameObject.Find(path); }
    public static bool Shown(string path) { return GameObject.Find(path) != null; }
    public static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    public void Dispose()
    {
        Server.Dispose();
        if (EngineHost.Errors.Count > 0) throw new Exception("script error: " + EngineHost.Errors[0]);
        EngineHost.Output = Console.WriteLine;
    }
}
