using System;
using System.Collections.Generic;
using System.IO;

namespace SafetyManagers
{
    /// <summary>
    /// <see cref="LogManager"/> class.
    /// The program's log: every entry is kept in memory; persistent entries also go to NorvaNo.log in the temp folder.
    /// </summary>
    public class LogManager
    {
        private static readonly LogManager instance = new LogManager();
        private readonly List<string> entries = new List<string>();
        private readonly string logFilePath = Path.Combine(Path.GetTempPath(), "NorvaNo.log");

        public static LogManager Instance
        {
            get { return instance; }
        }

        public void persistentAndVolatileLog(string text)
        {
            lock (entries)
            {
                File.AppendAllText(logFilePath, volatileEntry(text) + Environment.NewLine);
            }
        }

        public void volatileLog(string text)
        {
            lock (entries)
            {
                volatileEntry(text);
            }
        }

        private string volatileEntry(string text)
        {
            string entry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text;
            entries.Add(entry);
            return entry;
        }
    }
}
