using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ElviVel.Tests
{
    public class LoggerTests
    {
        static LoggerTests()
        {
            // Host points ApplicationData at a folder of this test run before any logger is built.
            GC.KeepAlive(Host.AppData);
        }

        private static string Day(string format) => string.Format(format, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year);

        private static string NorrerenFolder => Path.Combine(Host.AppData, "ElviVel", "Act4.verbose");

        private static string CylaraFolder => Path.Combine(Host.AppData, "Cylara", "ScriptManager");

        private static string Console(Action action)
        {
            TextWriter before = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetOut(output);
            try { action(); }
            finally { System.Console.SetOut(before); }
            return output.ToString();
        }

        /// <summary>On Mono a file's creation time is the oldest of its times, so an old write time ages it.</summary>
        private static string FileAged(string folder, string name, int days)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "");
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-days));
            File.SetLastAccessTime(path, DateTime.Now.AddDays(-days));
            return path;
        }

        [Fact]
        public void NorrerenLoggerWritesTheDayFileWithHeaderSessionMarkAndLevels()
        {
            var logger = Norreren.Utilities.Logger.GetInstance;
            string printed = Console(() =>
            {
                logger.Log("plain");
                logger.Log("careful", Norreren.Utilities.LogLevel.WARNING);
                logger.LogAndPrompt("broken", Norreren.Utilities.LogLevel.FATAL);
                logger.PrintLine("printed");
                logger.WriteHeading("heading");
            });

            string text = File.ReadAllText(Path.Combine(NorrerenFolder, Day("Act4.verbose_log_{0}_{1}_{2}.log")));
            Assert.StartsWith("Log file: Act4.verbose\r\n~", text);
            Assert.Contains("----INFO Logging started.", text);
            Assert.Contains("----INFO plain", text);
            Assert.Contains("----WARNING careful", text);
            Assert.Contains("----FATAL broken", text);
            Assert.Contains("----INFO printed", text);
            Assert.Contains("----INFO heading", text);
            Assert.Equal(new[] { "broken", "printed", "heading", "" }, printed.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void CylaraLoggerWritesTheDayFileWithHeaderSessionMarkAndLevels()
        {
            var logger = Cylara.Utilities.Logger.GetInstance;
            string printed = Console(() =>
            {
                logger.Log("a & b");
                logger.LogAndPrompt("careful", Cylara.Utilities.LogLevel.WARNING);
                logger.LogAndPrompt("broken", Cylara.Utilities.LogLevel.CRITICAL);
            });

            string text = File.ReadAllText(Path.Combine(CylaraFolder, Day("ScriptManager_{0}-{1}-{2}-log.txt")));
            Assert.StartsWith("Regenerated log: ScriptManager\n\n*****", text);
            Assert.Contains("&amp;<", text);
            Assert.Contains("<INFO> Log file regenerated", text);
            Assert.Contains("<INFO> a &amp; b", text);
            Assert.Contains("<WARNING> careful", text);
            Assert.Contains("<CRITICAL> broken", text);
            Assert.Contains("careful" + Environment.NewLine + "broken", printed);
        }

        [Fact]
        public void CtmLoggerWritesItsFileFromTheHiddenFragments()
        {
            var logger = Norreren.Utilities.CTM.Logger.GetInstance;

            logger.Log("one#232two", Norreren.Utilities.CTM.LogLevel.ERROR);

            string text = Mortgages.CtmLog();
            Assert.StartsWith("#6#280#42#100", text);
            Assert.Contains("#238INFO#246#108", text);
            Assert.Contains("#270#238ERROR#246one#100two", text);
        }

        [Fact]
        public void OldFilesWithTheLoggersPrefixArePruned()
        {
            Directory.CreateDirectory(NorrerenFolder);
            var norreren = new List<string>
            {
                FileAged(NorrerenFolder, "Act4.verbose_log_1_1_2020.log", 20),
                FileAged(NorrerenFolder, "notes.txt", 20),
                FileAged(NorrerenFolder, "ACT4.VERBOSE_LOG_recent.log", 2)
            };
            var norrerenLogger = Norreren.Utilities.Logger.GetInstance;
            Private.Call(norrerenLogger, "RemoveOldLog");

            var cylaraLogger = Cylara.Utilities.Logger.GetInstance;
            File.Delete(Path.Combine(CylaraFolder, Day("ScriptManager_{0}-{1}-{2}-log.txt")));
            string oldCylara = FileAged(CylaraFolder, "ScriptManager_1-1-2020-log.txt", 15);
            string otherCylara = FileAged(CylaraFolder, "other_1-1-2020-log.txt", 15);
            cylaraLogger.RegenLogFile();

            Assert.False(File.Exists(norreren[0]));
            Assert.True(File.Exists(norreren[1]));
            Assert.True(File.Exists(norreren[2]));
            Assert.False(File.Exists(oldCylara));
            Assert.True(File.Exists(otherCylara));
            Assert.StartsWith("Regenerated log", File.ReadAllText(Path.Combine(CylaraFolder, Day("ScriptManager_{0}-{1}-{2}-log.txt"))));
        }
    }
}
