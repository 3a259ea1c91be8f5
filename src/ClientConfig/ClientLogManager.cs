/*
 * WriteError and WriteInfo both pass through Write, which prefixes a local timestamp in a fixed
 * invariant format and the level, then appends the entry in the folder given by
 * XmlAppConfig.MainExePath.
 */
using System;
using System.Globalization;
using System.IO;

namespace pos.ClientConfig
{
    /// <summary>
    /// 日志: appends errors and notes to pos.ClientLog.txt in the application's directory.
    /// </summary>
    public class ClientLogManager
    {
        private const string FileName = "pos.ClientLog.txt";
        private static readonly object _lock = new object();

        public static void WriteError(Exception ex)
        {
            Write("ERROR", ex.ToString());
        }

        public static void WriteInfo(string message)
        {
            Write("INFO", message);
        }

        private static void Write(string level, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + level + " " + text + Environment.NewLine;
            // The lock stops threads of this process from appending at once; an exception's text
            // may span several lines.
            lock (_lock)
                File.AppendAllText(Path.Combine(XmlAppConfig.MainExePath, FileName), line);
        }
    }
}
