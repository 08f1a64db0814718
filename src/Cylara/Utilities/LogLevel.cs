/*
 * Declares four log severities whose values rise in declared order, from INFO as 0 to CRITICAL as
 * 3.
 */
namespace Cylara.Utilities
{
    public enum LogLevel
    {
        INFO,
        WARNING,
        ERROR,
        CRITICAL
    }
}
