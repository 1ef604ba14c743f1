using System;
using System.IO;
using System.Configuration;

namespace IXROTIX.CommonComponent
{
    /// <summary>
    /// Log Utility - appends log entries to the file named by the LogFile setting.
    /// </summary>
    public class LogUtility
    {
        /// <summary>
        /// Log Level
        /// </summary>
        public enum LogLevel
        {
            HIGH,
            MEDIUM
        }

        /// <summary>
        /// Function to log a message
        /// </summary>
        public static void LogMessage(string source, string message, LogLevel level)
        {
            //Append one entry to the Log file
            File.AppendAllText(ConfigurationSettings.AppSettings.Get("LogFile"), DateTime.Now + " [" + level + "] " + source + " : " + message + Environment.NewLine);
        }

        /// <summary>
        /// Function to log an exception
        /// </summary>
        public static void LogException(string source, string message, LogLevel level, Exception exception, object data)
        {
            LogMessage(source, message + Environment.NewLine + exception, level);
        }
    }
}
