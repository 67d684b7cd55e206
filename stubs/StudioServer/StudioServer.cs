/*
 * Stand-in for the studio's web server (game list, paid-app list, ad sequence, icons) and for the
 * sites that the connectivity check asks: serves the files of its www folder for GET and POST
 * alike and for any host name, so that it answers plain requests and those that come through it
 * as a proxy. "/" is index.html; where there is no file, 404. Run: StudioServer PORT
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

public static class StudioServer
{
    public static HttpListener Start(int port)
    {
        string root = Path.Combine(AppContext.BaseDirectory, "www");
        var listener = new HttpListener();
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                string path = context.Request.Url.AbsolutePath;
                string file = Path.Combine(root, path == "/" ? "index.html" : Uri.UnescapeDataString(path.TrimStart('/')));
                context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                context.Response.Close(File.Exists(file) ? File.ReadAllBytes(file) : new byte[0], false);
            }
        });
        return listener;
    }

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("studio server on port " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
