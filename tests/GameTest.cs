using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scenes with the example's own builders and drives them with its commands. Online,
/// the proxy setting points at the studio server's replacement; offline, at a port nobody serves.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly int port = freePort();
    static readonly HttpListener server = StudioServer.Start(port);
    static readonly string offline = "http://127.0.0.1:" + freePort();
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;
    protected static readonly string url = "http://127.0.0.1:" + port + "/";

    protected void start(bool online = true, RuntimePlatform platform = RuntimePlatform.Android)
    {
        var proxy = new WebProxy(online ? url : offline);
        HttpClient.DefaultProxy = proxy;
        WebRequest.DefaultWebProxy = proxy;
        Scenes.server = url;
        Console.SetOut(output);
        Program.start(platform, data);
    }

    protected void play(bool online = true, RuntimePlatform platform = RuntimePlatform.Android)
    {
        start(online, platform);
        wait(0.5f);
        run("click btnPlay");
    }

    protected static void run(string command) => Program.command(command);

    protected static void wait(float seconds) => run("wait " + seconds);

    protected static GameObject find(string name) => GameObject.Find(name);

    protected static dino_cs player => GameObject.FindGameObjectWithTag("Player").GetComponent<dino_cs>();

    protected static dino_cs[] creatures(string tag) => GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<dino_cs>()).ToArray();

    /// <summary>
    /// Puts living creatures onto the player, where they die in the next frame; the game manager
    /// sees the kills in the frame after.
    /// </summary>
    protected static void kill(int count)
    {
        foreach (dino_cs prey in creatures("Dino1").Concat(creatures("Dino3")).Take(count))
        {
            prey.transform.position = player.transform.position;
        }
        wait(2 * Program.step);
    }

    protected static void place(dino_cs creature, float x, float z)
    {
        creature.transform.position = player.transform.position + new Vector3(x, 0f, z);
    }

    protected bool printed(string line) => output.ToString().Split('\n').Any(l => l.TrimEnd() == line);

    public void Dispose() => Console.SetOut(console);

    static int freePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int free = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return free;
    }
}
