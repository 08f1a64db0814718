/*
 * Declares four log severities whose values rise in declared order, from INFO as 0 to FATAL as 3.
 */
namespace Norreren.Utilities.CTM
{
    public enum LogLevel
    {
        INFO,
        WARNING,
        ERROR,
        FATAL
    }
}
