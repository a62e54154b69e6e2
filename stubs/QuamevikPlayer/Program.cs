// Starts the Quamevik player stand-in: dotnet run --project stubs/QuamevikPlayer -- PORT [RECORD_ID]
// serves on 127.0.0.1:PORT, playing RECORD_ID from the start, until it is stopped.
using System;
using System.Threading;

namespace QuamevikPlayer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9529;
            var server = new PlayerServer(port);
            if (args.Length > 1)
                server.Play(int.Parse(args[1]));
            Console.WriteLine("Quamevik player stand-in on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
