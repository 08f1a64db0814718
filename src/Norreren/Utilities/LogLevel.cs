/*
 * Has the same members as Norreren.Utilities.CTM.LogLevel but is a distinct type, so the two are
 * not interchangeable without a cast.
 */
namespace Norreren.Utilities
{
    public enum LogLevel
    {
        INFO,
        WARNING,
        ERROR,
        FATAL
    }
}
