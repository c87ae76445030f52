// The start: starts the server stand-in (unless GAME_SERVER_URL is set), loads scene 0 and runs frames,
// with the taps typed on standard input between frames. Usage: host [frames to run at the end, default 300] | host serve [port]
// (GAME_SERVER_SEED=<file>: the server starts from that seed)
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "serve")
        {
            // the server stand-in alone (until stopped), for hosts started with GAME_SERVER_URL set to it: one account across starts
            var alone = new GameServer.GameServer(Seed(), args.Length > 1 ? int.Parse(args[1]) : 0);
            alone.Start();
            Console.WriteLine("[host] server " + alone.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
        int endFrames = args.Length > 0 ? int.Parse(args[0]) : 300;
        GameServer.GameServer server = null;
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(url))
        {
            GameHost.Server = server = new GameServer.GameServer(Seed());
            server.Start();
            url = server.Url;
            // a fresh server knows no saved account: start with a fresh data folder too
            Application.SetDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N")));
        }
        Console.WriteLine("[host] server " + url);
        GameHost.Setup(url);
        SceneManager.LoadScene(0);
        GameHost.RunFrames(1);

        string line;
        while (!Application.IsQuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("[host] > " + line);
            try { GameHost.Execute(line); }
            catch (Exception e) { Console.WriteLine("[host] " + (Environment.GetEnvironmentVariable("HOST_TRACE") != null ? (e.InnerException ?? e).ToString() : (e.InnerException ?? e).Message)); }
        }
        GameHost.RunFrames(endFrames);
        Console.WriteLine("[host] stopped in " + SceneManager.GetActiveScene().name);
        if (server != null) server.Stop();
        return 0;
    }

    /// <summary>GAME_SERVER_SEED: the seed file the host's server starts from, in place of stubs/GameServer/seed.json (J1: a new version).</summary>
    static string Seed()
    {
        string seed = Environment.GetEnvironmentVariable("GAME_SERVER_SEED");
        return string.IsNullOrEmpty(seed) ? null : seed;
    }
}
