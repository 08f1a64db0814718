/*
 * Writes timestamped, level-tagged lines to a daily log file under the user's application-data
 * folder and can echo them to the console in color. A single instance is built by the static
 * constructor, whose constructor calls RegenLogFile; that sets the shared logFilePath which every
 * later SendMessage appends to. Creating a new day's file also deletes this logger's files older
 * than the purge window. Every I/O failure is swallowed, so logging never throws to callers.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Cylara.Utilities
{
    public sealed class Logger
    {
        // Internal variables
        private static string debugFile;
        /// <summary>
        /// Age limit in days for PurgeLogFile, compared against each file's creation time.
        /// </summary>
        private static int logPurgeDays;
        /// <summary>
        /// Built by plain concatenation, so any path separators must already be inside
        /// Global.LogFolderName and Global.DebugFile.
        /// </summary>
        private static string logFolder;
        /// <summary>
        /// Null until RegenLogFile succeeds; until then SendMessage's writer fails and the catch
        /// drops the message.
        /// </summary>
        private static string logFilePath;


        // Internal logger instance
        private static readonly Logger instance;
        public static Logger GetInstance { [MethodImpl(MethodImplOptions.NoInlining)] get { return instance; } }

        // Static constructor
        [MethodImpl(MethodImplOptions.NoInlining)] static Logger()
        {
            // Set variables for logger
            debugFile = Global.DebugFile;
            logPurgeDays = 14;
            logFolder = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Global.LogFolderName, debugFile);
            // Created last because the constructor's RegenLogFile reads debugFile and logFolder,
            // which must already be set.
            instance = new Logger();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private Logger()
        {
            RegenLogFile();
        }

        /// <summary>
        /// The path is recomputed from the current date on each call, so calling this again after
        /// the date changes switches writes to a new file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void RegenLogFile()
        {
            string msg = null;
            try
            {
                if (!Directory.Exists(logFolder))
                {
                    Directory.CreateDirectory(logFolder);
                }

                logFilePath = logFolder + @"\" + GetLogFileName();

                // The header and the purge happen only when today's file is new; reruns on the
                // same day just append.
                if (!File.Exists(logFilePath))
                {
                    File.Create(logFilePath).Close();

                    msg = "Regenerated log: " + debugFile + "\n\n" +
                          "**************************************************\n";
                    File.WriteAllText(logFilePath, msg);

                    // Purge old files
                    PurgeLogFile();
                }
                File.AppendAllText(logFilePath, "&amp;");
                SendMessage("Log file regenerated", LogLevel.INFO);
            }
            catch { /* ignore log errors */ }
        }
        // Build the name of today's log file
        [MethodImpl(MethodImplOptions.NoInlining)] private string GetLogFileName()
        {
            string fileName = "";
            try
            {
                DateTime currentDate = DateTime.Now;
                // Month and day are not zero-padded, so month 3 day 5 gives "3-5-" between the
                // debugFile prefix and the year.
                fileName = string.Concat(new string[] { debugFile, "_", currentDate.Date.Month.ToString(), "-",
                                                        currentDate.Date.Day.ToString(), "-",
                                                        currentDate.Date.Year.ToString(), "-log.txt" });
            }
            catch { /* ignore name errors */ }
            return fileName;
        }
        // Purge log files
        [MethodImpl(MethodImplOptions.NoInlining)] private void PurgeLogFile()
        {
            // Get files
            string[] logFiles = Directory.GetFiles(logFolder);

            // Iterate through files and delete ones older than [offset] days
            for (int i = 0; i < logFiles.Length; i++)
            {
                // Variable that holds the current file
                string file = logFiles[i];
                // Age is judged by creation time, not by the date in the name.
                DateTime fileDate = File.GetCreationTime(file);

                // Get file name only
                string fileName = Path.GetFileName(file);

                // Each file has its own try, so one locked or undeletable file does not stop the
                // rest.
                try
                {
                    // If the file was created more than [offset] days ago, delete.
                    if (fileDate < DateTime.Now - TimeSpan.FromDays(logPurgeDays))
                    {
                        // Build prefix of this logger's files
                        string logPrefix = debugFile + "_";

                        // Only delete files written by this logger
                        if (fileName.StartsWith(logPrefix, true, new System.Globalization.CultureInfo("en-US")))
                        {
                            File.Delete(file);
                        }
                    }
                }
                catch { /* ignore purge errors */ }
            }
        }
        // Log messages to log file (Default)
        [MethodImpl(MethodImplOptions.NoInlining)] private void SendMessage(string message, LogLevel logLevel)
        {
            try
            {
                // XML Encode string
                message = message.Replace(@"&", "&amp;");

                // Date and time text follow the current culture's short-date and long-time
                // formats.
                DateTime logDate = DateTime.Now;

                // Message level prefix
                string logLevelString = "<" + logLevel.ToString() + "> ";

                // Date prefix
                string logDateString = @"<" + logDate.ToShortDateString() + " " + logDate.ToLongTimeString() + @"> ";

                // Log message
                using (StreamWriter writer = new StreamWriter(logFilePath, true))
                {
                    // A line reads like "<date time> <ERROR> message", and the writer is opened in
                    // append mode.
                    writer.WriteLine(string.Concat(logDateString, logLevelString, message));
                    writer.Close();
                }
            }
            catch { /* ignore write errors */ }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void Log(string message)
        {
            SendMessage(message, LogLevel.INFO);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void Log(string message, LogLevel logLevel)
        {
            SendMessage(message, logLevel);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void LogAndPrompt(string message, LogLevel logLevel)
        {
            SendMessage(message, logLevel);
            // The message is logged before any console output; WARNING prints yellow, ERROR and
            // CRITICAL red, other levels in the default color.
            switch (logLevel)
            {
                case LogLevel.WARNING:
                    SetWarningColor();
                    Console.WriteLine(message);
                    Console.ResetColor();
                    break;
                case LogLevel.ERROR:
                case LogLevel.CRITICAL:
                    SetErrorColor();
                    Console.WriteLine(message);
                    Console.ResetColor();
                    break;
                default:
                    Console.WriteLine(message);
                    break;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void PrintLine(string message)
        {
            Console.WriteLine(message);
            // Unlike LogAndPrompt, the console write comes before the file write.
            SendMessage(message, LogLevel.INFO);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void WriteHeading(string message)
        {
            // Color is reset only after logging, so a heading stays yellow even if the file write
            // fails.
            SetWarningColor();
            Console.WriteLine(message);

            // Log line
            SendMessage(message, LogLevel.INFO);
            Console.ResetColor();
        }
        [MethodImpl(MethodImplOptions.NoInlining)] private void SetWarningColor()
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] private void SetErrorColor()
        {
            Console.ForegroundColor = ConsoleColor.Red;
        }
    }
}
