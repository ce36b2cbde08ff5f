// STAND-IN: the Language Monitor as a program: LanguageMonitor "<RFID>,Printer=...,HexData=..."
// sends that line to a running hub, prints its reply and ends the session with LM_ClosePipe.
using System;

namespace StandIns
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: LanguageMonitor \"<message line>\" [pipe name]");
                return 2;
            }
            Console.WriteLine(LanguageMonitorClient.SendLine(args[0], args.Length > 1 ? args[1] : LanguageMonitorClient.PipeName));
            return 0;
        }
    }
}
