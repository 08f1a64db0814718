namespace Cylara.Utilities
{
    internal static class Global
    {
        /// <summary>The log folder's last segment and the prefix of the log files.</summary>
        internal static string DebugFile = "ScriptManager";

        /// <summary>Joined between ApplicationData and DebugFile with no separators added.</summary>
        internal static string LogFolderName = @"\Cylara\";
    }
}
