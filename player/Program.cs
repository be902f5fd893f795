// The player: starts the first scene (argument: 0, 1 or Entry; default 0), runs the frame loop in
// real time and carries out the commands typed on standard input; the end of input quits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class PlayerProgram
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var typed = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Add(line);
            typed.Add("quit");
        }) { IsBackground = true }.Start();

        Host.Start(args.Length > 0 ? args[0] : "0");
        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.Step((float)(now - last));
            last = now;
            if (now >= waitUntil && typed.TryTake(out string command))
            {
                if (!Host.Command(command, seconds => waitUntil = clock.Elapsed.TotalSeconds + seconds)) break;
            }
            Thread.Sleep((int)(Host.FrameSeconds * 1000));
        }
    }
}
