// The log page stand-in as a program: LogPage PORT [FILE] (default FILE: log-page.txt). It runs
// until it is stopped (Ctrl+C).
using System;
using System.Threading;

namespace LogPage
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string file = args.Length > 1 ? args[1] : "log-page.txt";
            using (var server = new LogPageServer(int.Parse(args[0]), file, Console.Out))
            {
                Console.WriteLine("log page: http://127.0.0.1:" + server.Port + LogPageServer.PagePath + ", entries in " + file);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
