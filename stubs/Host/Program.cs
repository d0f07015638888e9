// Part of the text host stand-in that does the Android head's part: the entry point. It starts
// the app with `--data <folder>` as the phone's storage, then reads commands from standard input
// (piped or typed) until end of input or `quit`.
using System;
using System.IO;

namespace StudyPlanner.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StudyPlanner");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                {
                    Console.Error.WriteLine($"usage: StudyPlanner.Host [--data <folder>]   (unknown argument \"{args[i]}\")");
                    return 2;
                }
            }
            var output = Console.Out;
            HostApp host;
            try
            {
                host = HostApp.Start(data, output);
            }
            catch (Exception e)
            {
                output.WriteLine("! the app did not start: " + e);
                return 1;
            }
            host.Run(Console.In);
            return 0;
        }
    }
}
