using System;
using System.Globalization;
using System.IO;

namespace Norreren.Utilities
{
    public sealed class Logger
    {
        private static string mVerboseFile;
        private static int logDaysBeforeRemoval;
        private static string folder;
        private static string file;
        private static readonly Logger instance;

        static Logger()
        {
            mVerboseFile = "Act4.verbose";
            logDaysBeforeRemoval = 14;
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Act4.verbose is a directory here, not a file; the daily logs go inside it.
            folder = appDataPath + @"\ElviVel\" + mVerboseFile;
            // Must stay last: the private constructor reads folder and mVerboseFile, which would
            // still be null if the instance were created earlier.
            instance = new Logger();
        }

        public static Logger GetInstance
        {
            get
            {
                return instance;
            }
        }

        private Logger()
        {
            string header = null;
            // Any failure here is swallowed; if file was never set, every later write also fails
            // silently.
            try
            {
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                // The name is fixed once per process, so a session running past midnight keeps
                // writing to the file of the day it started.
                file = folder + @"\" + GetLogFileName();
                if (!File.Exists(file))
                {
                    Stream s = File.Create(file);
                    s.Close();
                    header = "Log file: " + mVerboseFile + "\r\n";
                    File.WriteAllText(file, header);
                    // Old logs are pruned only when a day's file is first created, on the first
                    // start each day.
                    RemoveOldLog();
                }
                // The "~" has no line break, so it prefixes the first entry of each session and
                // shows where a run begins.
                File.AppendAllText(file, "~");
                WriteLog("Logging started.", LogLevel.INFO);
            }
            catch { }
        }

        private void RemoveOldLog()
        {
            String[] files = Directory.GetFiles(folder);

            for (int i = 0; i < files.Length; i++)
            {
                String path = files[i];
                DateTime created = File.GetCreationTime(path);
                String name = Path.GetFileName(path);

                try
                {
                    // Age comes from file creation time, not the date in the name; files created
                    // over 14 days ago qualify.
                    if (created < DateTime.Now - TimeSpan.FromDays(logDaysBeforeRemoval))
                    {
                        // The case-insensitive prefix check keeps unrelated files in the folder; a
                        // failed delete is swallowed and the loop goes on.
                        if (name.StartsWith(mVerboseFile + "_log_", true, new CultureInfo("en-GB")))
                            File.Delete(path);
                    }
                }
                catch { }
            }
        }

        private string GetLogFileName()
        {
            string name = "";
            try
            {
                DateTime now = DateTime.Now;
                // Unpadded and month first: month 7, day 4 gives ..._log_7_4_<year>.log, so names
                // don't sort by date.
                name = mVerboseFile + "_log_" + now.Date.Month.ToString() + "_" + now.Date.Day.ToString() + "_" + now.Date.Year.ToString() + ".log";
            }
            catch { }
            return name;
        }

        /// <summary>
        /// Write a message to the log file.
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        private void WriteLog(string message, LogLevel p_level)
        {
            DateTime now;
            string dateString;

            try
            {
                // Keeps each entry on one line. A null message throws here and is swallowed, so
                // nothing is written.
                message = message.Replace(Environment.NewLine, "~");
                // Create a dateString
                now = DateTime.Now;
                String level = p_level.ToString() + " ";
                dateString = now.ToShortDateString() + "  " + now.ToLongTimeString() + "----";

                // Open the file and write the message
                using (StreamWriter sw = new StreamWriter(file, true))
                {
                    sw.WriteLine(dateString + level + message);
                    sw.Close();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public void Log(string message)
        {
            WriteLog(message, LogLevel.INFO);
        }

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        public void Log(string message, LogLevel level)
        {
            WriteLog(message, level);
        }

        /// <summary>
        /// Log and print the message to the console
        /// </summary>
        /// <param name="message">The message to be logged.</param>
        /// <param name="level">The level of the message.</param>
        public void LogAndPrompt(string message, LogLevel level)
        {
            WriteLog(message, level);

            if (level == LogLevel.WARNING)
            {
                SetWarningColor();
                Console.WriteLine(message);
                Console.ResetColor();
            }
            else if (level == LogLevel.ERROR || level == LogLevel.FATAL)
            {
                SetErrorColor();
                Console.WriteLine(message);
                Console.ResetColor();
            }
            else
            {
                Console.WriteLine(message);
            }
        }



        /// <summary>
        /// Print line to console and to the log file.
        /// </summary>
        /// <param name="message">base message to be logged to console and file</param>
        public void PrintLine(string message)
        {
            Console.WriteLine(message);
            WriteLog(message, LogLevel.INFO);
        }

        /// <summary>
        /// Print heading to console and to the log file.
        /// </summary>
        /// <param name="message">base message to be logged to console and file</param>
        public void WriteHeading(string message)
        {
            SetWarningColor();
            Console.WriteLine(message);
            WriteLog(message, LogLevel.INFO);
            Console.ResetColor();
        }

        private void SetWarningColor()
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
        }
        private void SetErrorColor()
        {
            Console.ForegroundColor = ConsoleColor.Red;
        }
    }
}
