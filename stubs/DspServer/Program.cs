/*
 * Stand-in for the signal-processor driver host that 013_DspControl talks to over Thrift (a DSP
 * device server that can't be had here). Runs the stand-in on 127.0.0.1:
 *   mono DspServer.exe [port]        (default 9090, the client's default port)
 * and stops when standard input ends or a line is entered.
 */
using System;

namespace DspServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9090;
            using (var server = new DriverServer(new DriverService(), port))
            {
                server.Start();
                Console.WriteLine("Stand-in DSP driver listening on 127.0.0.1:" + server.Port);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
