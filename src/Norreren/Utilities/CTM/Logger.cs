using System;
using System.Text;
using System.IO;

namespace Norreren.Utilities.CTM
{
    /// <summary>
    /// Outputs messages in a standardized format to all end results
    /// Supports output to file and console
    /// </summary>
    public sealed partial class Logger
    {
        // Logfile name prefix
        private static string sLogfilePrefix;
        // Number of days logs are kept
        private static int iDaysToKeep;
        // Log directory
        private static string sLogDirectory;
        // Current operating logfile
        private static string sCurrentLogFile;
        // Logger static instance
        private static readonly Logger instance;
        // Logger properties
        public static Logger GetInstance
        {
            get { return instance; }
        }
        // Logger private constructor
        private Logger()
        {
            // The loader and instance setup run before any file work, so the helpers called below
            // are ready when the directory and file are touched.
            RunMaintenance();
            InitializeInstance(this);
            // Every failure from here on is swallowed, so the logger is still created when the
            // folder or file cannot be written and later writes simply fail quietly.
            try
            {
                // Check log directory existence or create directory
                if (!DirectoryExists(sLogDirectory)) EnsureDirectory(sLogDirectory);

                // Logfile of the current day
                sCurrentLogFile = (string)JoinThree(sLogDirectory, GetText(0), BuildLogFileName());
                // Only a file that does not yet exist gets the header and triggers the clean-up,
                // so old logs are removed at most once per new daily file.
                if (!FileExists(sCurrentLogFile))
                {
                    // The stream from File.Create must be closed here, or WriteAllText below fails
                    // because the file is still held open.
                    CloseStream(CreateFile(sCurrentLogFile));
                    // The header is built around the prefix, so it holds the same prefix used for
                    // the file name and the clean-up match.
                    string header = (string)JoinThree(GetText(6), sLogfilePrefix, GetText(42));
                    WriteFile(sCurrentLogFile, header);
                    // New logfile, delete old logs
                    LogClean();
                }
                // Runs on every start, including when the day's file already exists, so each
                // session in that file is separated from the last.
                AppendFile(sCurrentLogFile, GetText(100));
                // The first entry of each session is logged at INFO level.
                WriteEntry((string)GetText(108), LogLevel.INFO);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Clean old logs saved
        /// </summary>
        private void LogClean()
        {
            // Lists every file in the log directory, not only this logger's files, so the name
            // check below is what keeps other files from being deleted.
            foreach (string logFile in (string[])GetFilePaths(sLogDirectory))
            {
                // Read outside the try, so an error here leaves the loop and skips every file that
                // is left.
                DateTime creationTime = GetCreationTime(logFile);
                string fileName = (string)GetFileName(logFile);
                // A failure on one file, such as a locked or already deleted file, is swallowed
                // and the loop moves on to the next.
                try
                {
                    // Files older than the number of days kept
                    if (IsBefore(creationTime, SubtractTime(GetNow(), DaysToTimeSpan(iDaysToKeep))))
                    {
                        // Check that files match the name pattern of the logger
                        if (StartsWithCulture(fileName, JoinTwo(sLogfilePrefix, GetText(178)), true, new System.Globalization.CultureInfo((string)GetText(200))))
                        {
                            // Delete them!
                            DeleteFile(logFile);
                        }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Builds the logfile name of the current day
        /// </summary>
        private string BuildLogFileName()
        {
            // Stays empty if building the name fails, and the caller then joins only the directory
            // and separator.
            string fileName = "";
            try
            {
                DateTime now = GetNow();
                // Month and day are not zero-padded, so names differ in length from day to day;
                // for example 3, 7 and 2024 appear as "3", "7" and "2024".
                fileName = (string)JoinAll(new string[]
                {
                    sLogfilePrefix,
                    (string)GetText(178),
                    now.Date.Month.ToString(),
                    (string)GetText(214),
                    now.Date.Day.ToString(),
                    (string)GetText(214),
                    now.Date.Year.ToString(),
                    (string)GetText(220)
                });
            }
            catch
            {
            }
            return fileName;
        }
        /// <summary>
        /// Writes a new log line into logfile
        /// </summary>
        /// <param name="message">To log message.</param>
        /// <param name="type">required Level Type.</param>
        private void WriteEntry(string message, LogLevel type)
        {
            // Every failure is swallowed, so a write that fails, such as on a locked file or a
            // null message, drops the entry without notice.
            try
            {
                // A null message throws here and falls into the catch, so nothing is written.
                message = (string)ReplaceText(message, GetText(232), GetText(100));
                DateTime now = GetNow();
                string level = (string)JoinThree(GetText(238), type.ToString(), GetText(246));
                // Date and time follow the current culture's short date and long time formats, so
                // the stamp layout changes with the machine's settings.
                string stamp = (string)JoinAll(new string[]
                {
                    (string)GetText(258),
                    now.ToShortDateString(),
                    (string)GetText(264),
                    now.ToLongTimeString(),
                    (string)GetText(270)
                });
                // The file is opened for appending and closed again on each entry, so no handle
                // stays open between entries.
                using (StreamWriter writer = new StreamWriter(sCurrentLogFile, true))
                {
                    WriteLineTo(writer, JoinThree(stamp, level, message));
                    CloseWriter(writer);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Inform log
        /// </summary>
        /// <param name="message">Inform a message using the INFO type.</param>
        public void Log(string message)
        {
            // Same as calling the two-argument overload with INFO.
            WriteEntry(message, LogLevel.INFO);
        }
        /// <summary>
        /// Inform log with type
        /// </summary>
        /// <param name="message">To log message.</param>
        /// <param name="type">Inform a message using the informed type.</param>
        public void Log(string message, LogLevel type)
        {
            WriteEntry(message, type);
        }
        /// <summary>
        ///  Logs the message and shows it on the console
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        public void LogAndPrompt(string message, LogLevel type)
        {
            // File informing
            WriteEntry(message, type);
            // The entry is written to the file before the console output for every level.
            switch (type)
            {
                // Yellow color for warning messages
                case LogLevel.WARNING:
                    // The colour is set before printing and reset afterwards, so only this message
                    // is shown in yellow.
                    Warn();
                    PrintToConsole(message);
                    ResetConsoleColor();
                    break;
                // Red color for error and fatal error
                case LogLevel.ERROR:
                // FATAL falls through to the ERROR case and is shown in red too.
                case LogLevel.FATAL:
                    Error();
                    PrintToConsole(message);
                    ResetConsoleColor();
                    break;
                // Any other level is printed in the console's current colour, and the colour is
                // left as it is.
                default:
                    // Console informing message
                    PrintToConsole(message);
                    break;
            }
        }
        /// <summary>
        /// Prints line message to screen
        /// </summary>
        /// <param name="message">Message to send screen</param>
        public void PrintLine(string message)
        {
            // Write message
            PrintToConsole(message);
            // Log message
            WriteEntry(message, LogLevel.INFO);
        }
        /// <summary>
        /// Logger Write Heading.
        /// </summary>
        /// <param name="message">Logger Heading message</param>
        public void WriteHeading(string message)
        {
            // Headings use the same yellow as warnings and are written to the file as INFO.
            Warn();
            // Console message
            PrintToConsole(message);
            // Log message
            WriteEntry(message, LogLevel.INFO);
            // Reset runs after the file write as well, so the console stays yellow while that
            // write is in progress.
            ResetConsoleColor();
        }
        /// <summary>
        /// Warn for yellow
        /// </summary>
        private void Warn()
        {
            // Make it yellow
            SetConsoleColor(ConsoleColor.Yellow);
        }
        /// <summary>
        /// Error for red
        /// </summary>
        private void Error()
        {
            // Make it red
            SetConsoleColor(ConsoleColor.Red);
        }
        /// <summary>
        /// Order matters: the prefix, days and directory must be set before the instance is
        /// created, since the constructor uses all three.
        /// </summary>
        static Logger()
        {
            InitializeHost();
            RunMaintenance();
            sLogfilePrefix = (string)GetText(280);
            // Age limit in days that LogClean applies to old log files.
            iDaysToKeep = 14;
            // The directory is joined by plain concatenation, so the separators must come from the
            // text resource; the prefix is used both as the folder name and as the file-name
            // prefix.
            sLogDirectory = (string)JoinThree(GetSpecialFolderPath(Environment.SpecialFolder.ApplicationData), GetText(298), sLogfilePrefix);
            // Created once in the type initializer, so the one instance is built in a thread-safe
            // way when the type is first used.
            instance = new Logger();
        }
        /// <summary>
        /// Prepares the loader
        /// </summary>
        internal static void RunMaintenance()
        {
            // Called from both the static and the instance constructor, so it can run more than
            // once.
            Bootstrap.Loader.Prepare();
        }
        /// <summary>
        /// Informs exist directory
        /// </summary>
        /// <param name="path">Directory to informs</param>
        internal static bool DirectoryExists(object path)
        {
            // Returns false on a null or invalid path instead of throwing.
            return Directory.Exists((string)path);
        }
        /// <summary>
        /// Creates new directory
        /// </summary>
        /// <param name="path">Directory to create</param>
        internal static object EnsureDirectory(object path)
        {
            // No error when the directory already exists, and any missing parent folders are
            // created too.
            return Directory.CreateDirectory((string)path);
        }
        /// <summary>
        /// Gets a string resource
        /// </summary>
        internal static object GetText(int index)
        {
            // Every text fragment used by the logger comes from this index lookup.
            return StringResources.GetString(index);
        }
        /// <summary>
        /// Concatenates the objects in a single string
        /// </summary>
        internal static object JoinThree(object first, object second, object third)
        {
            // A null part is treated as an empty string, so the result is never null.
            return string.Concat((string)first, (string)second, (string)third);
        }
        /// <summary>
        /// Informs if file exists or not
        /// </summary>
        /// <param name="path">File to inform</param>
        internal static bool FileExists(object path)
        {
            return File.Exists((string)path);
        }
        /// <summary>
        /// Creates a new file
        /// </summary>
        /// <param name="path">File to create</param>
        internal static object CreateFile(object path)
        {
            // The caller must close the returned stream.
            return File.Create((string)path);
        }
        /// <summary>
        /// Closes the file that was created
        /// </summary>
        /// <param name="stream">File to close</param>
        internal static void CloseStream(object stream)
        {
            ((Stream)stream).Close();
        }
        /// <summary>
        /// Writes the string in the informed file
        /// </summary>
        /// <param name="path">File to write</param>
        /// <param name="contents">String to write in file</param>
        internal static void WriteFile(object path, object contents)
        {
            // Overwrites the file, so it is used only on a freshly created one.
            File.WriteAllText((string)path, (string)contents);
        }
        /// <summary>
        /// Apeends the string informed in a file
        /// </summary>
        /// <param name="path">File where to write the string</param>
        /// <param name="contents">String to write in file</param>
        internal static void AppendFile(object path, object contents)
        {
            // Creates the file if it does not exist.
            File.AppendAllText((string)path, (string)contents);
        }
        /// <summary>
        /// Gets an array with all files name in the directory
        /// </summary>
        /// <param name="path">Directory to get all files name</param>
        internal static object GetFilePaths(object path)
        {
            // Returns full paths, top level only.
            return Directory.GetFiles((string)path);
        }
        /// <summary>
        /// Gets the creation time of the file
        /// </summary>
        /// <param name="path">Location of the file to informs the time</param>
        internal static DateTime GetCreationTime(object path)
        {
            // Local time, so the comparison in LogClean uses GetNow, which is local as well.
            return File.GetCreationTime((string)path);
        }
        /// <summary>
        /// Gets only the name of file
        /// </summary>
        /// <param name="path">Location of the file to informs their name</param>
        internal static object GetFileName(object path)
        {
            return Path.GetFileName((string)path);
        }
        /// <summary>
        /// Gets the current time
        /// </summary>
        internal static DateTime GetNow()
        {
            // Local time; the file name and the timestamps follow the machine's time zone.
            return DateTime.Now;
        }
        /// <summary>
        /// Informs a time in days value
        /// </summary>
        /// <param name="days">Time in days to transform</param>
        internal static TimeSpan DaysToTimeSpan(double days)
        {
            return TimeSpan.FromDays(days);
        }
        /// <summary>
        /// Subtracts the length of time represents by the second value to a date and time represented by the first of a new
        /// </summary>
        /// <param name="date">The date and time to be subtracted</param>
        /// <param name="interval">The time interval to be subtracted</param>
        internal static DateTime SubtractTime(DateTime date, TimeSpan interval)
        {
            // For example, 20th 12:00 minus 14 days gives 6th 12:00.
            return date - interval;
        }
        /// <summary>
        /// Informs if the first value is earlier than the second
        /// </summary>
        /// <param name="first">The value to compare</param>
        /// <param name="second">The value compared with</param>
        internal static bool IsBefore(DateTime first, DateTime second)
        {
            return first < second;
        }
        /// <summary>
        /// Concatenates the string inform
        /// </summary>
        /// <param name="first">The first string to be concatenated</param>
        /// <param name="second">The second string to be concatenated</param>
        internal static object JoinTwo(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }
        /// <summary>
        /// Informs if the string starts with the string informed in the second parameter of the method
        /// </summary>
        /// <param name="text">The string content of the method</param>
        /// <param name="prefix">The string with expected content</param>
        /// <param name="ignoreCase">Whether the case is ignored</param>
        /// <param name="culture">The type of CultureInfo that should be</param>
        internal static bool StartsWithCulture(object text, object prefix, bool ignoreCase, object culture)
        {
            // Throws when the text or the prefix is null.
            return ((string)text).StartsWith((string)prefix, ignoreCase, (System.Globalization.CultureInfo)culture);
        }
        /// <summary>
        /// Deletes the file informed
        /// </summary>
        /// <param name="path">Location of the file to delete</param>
        internal static void DeleteFile(object path)
        {
            // No error when the file is already gone.
            File.Delete((string)path);
        }
        /// <summary>
        /// Concatenates the strings of the array informed
        /// </summary>
        /// <param name="parts">Strings to concatenate</param>
        internal static object JoinAll(object parts)
        {
            // Null items in the array count as empty strings.
            return string.Concat((string[])parts);
        }
        /// <summary>
        /// Replaces all ocurrences of specific word by other
        /// </summary>
        /// <param name="text">String content to replace</param>
        /// <param name="oldValue">Word to remove</param>
        /// <param name="newValue">Word to include</param>
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            // Throws when the search text is null or empty.
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }
        /// <summary>
        /// Writes the string in Log file
        /// </summary>
        /// <param name="writer">Writer of the file</param>
        /// <param name="line">String to inform message on the log</param>
        internal static void WriteLineTo(object writer, object line)
        {
            ((TextWriter)writer).WriteLine((string)line);
        }
        /// <summary>
        /// Closes the log file
        /// </summary>
        /// <param name="writer">Writer of the log file to close</param>
        internal static void CloseWriter(object writer)
        {
            ((TextWriter)writer).Close();
        }
        /// <summary>
        /// Writes content in console
        /// </summary>
        /// <param name="text">String to write in console</param>
        internal static void PrintToConsole(object text)
        {
            // Writes nothing to the file.
            Console.WriteLine((string)text);
        }
        /// <summary>
        /// Set console color as normal
        /// </summary>
        internal static void ResetConsoleColor()
        {
            // Resets both the foreground and the background colour.
            Console.ResetColor();
        }
        /// <summary>
        /// Set the console color value
        /// </summary>
        /// <param name="color">Color to set in console</param>
        internal static void SetConsoleColor(ConsoleColor color)
        {
            // Only the foreground colour changes.
            Console.ForegroundColor = color;
        }

        /// <summary>
        /// Runs the startup initializer
        /// </summary>
        internal static void InitializeHost()
        {
            // Run from the static constructor before any field is set.
            StartupInitializer.Initialize();
        }
        /// <summary>
        /// Gets the path of the special folder
        /// </summary>
        /// <param name="folder">Special folder to get the path of</param>
        internal static object GetSpecialFolderPath(Environment.SpecialFolder folder)
        {
            // Returns an empty string when the folder cannot be found.
            return Environment.GetFolderPath(folder);
        }
    }
}
