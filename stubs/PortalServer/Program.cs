// The stand-in for the portal server the framework talks to: the console entry point.
// Usage: PortalServer [port]   (default 5080); runs until Ctrl+C or it is killed (not on stdin, so it can run in the background).
using System;
using System.Threading;

internal static class Program
{
    private static int Main(string[] args)
    {
        int port = 5080;
        if (args.Length > 0 && !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: PortalServer [port]");
            return 2;
        }

        var server = new PortalServer(port);
        try
        {
            server.Start();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("Portal server could not listen on " + server.BaseURL + ": " + ex.Message);
            return 1;
        }
        Console.WriteLine("Portal server on " + server.BaseURL);

        var done = new ManualResetEventSlim(false);
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };

        done.Wait();
        server.Stop();
        Console.WriteLine("Portal server stopped");
        return 0;
    }
}
