// Starts the server stand-in: Server PORT [--encrypted] [--returning]
using System;
using System.Linq;
using System.Threading;

public static class ServerProgram
{
    public static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        using var server = new GameServer(port, args.Contains("--encrypted"), args.Contains("--returning"));
        server.Start();
        Console.WriteLine("[server] listening on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }
}
