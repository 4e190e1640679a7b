// Stand-in for the EventLogger library: appends dated lines to Log.txt beside the program.
using System;
using System.IO;

namespace EventLogger
{
    public static class Logger
    {
        static readonly object sync = new object();

        public static void WriteLine(string msg)
        {
            lock (sync)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {msg}{Environment.NewLine}");
            }
        }

        public static void WriteCallerLine(string msg, string caller)
        {
            WriteLine(caller + ": " + msg);
        }
    }
}
