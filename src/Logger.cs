/*
 * Appends one line per call to the log file from Settings, formatted as "yyyy-MM-dd HH:mm:ss
 * [Level] message" in local time. AppendAllText creates the file when it is missing; write errors
 * are not caught here and reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Rmcd
{
    public class Logger
    {
        private readonly Settings settings;
        private readonly string logFilePath;

        public Logger(Settings s)
        {
            this.settings = s;
            this.logFilePath = settings.LogFileFullPath;
        }

        public void WriteLine(LogLevel level, string value)
        {
            var sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                .Append(" [" + level.ToString() + "] ")
                .Append(value);
            string finalValue = sb.ToString() + Environment.NewLine;
            File.AppendAllText(logFilePath, finalValue);
        }
    }
}
