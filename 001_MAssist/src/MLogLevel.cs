/*
 * Severity of a log entry: information, warning or error.
 */
namespace MAssist
{
    public enum MLogLevel { INFO, WARNING, ERROR }
}
