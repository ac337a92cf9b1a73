// The start: does the host's part. It switches the stand-in phone on, launches the game's launcher
// activity and reads device commands from stdin, one a line (see README.md).
// Usage: start [DATA_FOLDER]   (default: device-data/ in the working folder)
using System;
using Android.Host;
using com.prilador.zentunnellite.Activities;

internal static class Program
{
    private static void Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : "device-data";
        Device.Start(typeof(SplashActivity).Assembly, dataFolder, Console.Out);
        Device.Run(Console.In);
    }
}
