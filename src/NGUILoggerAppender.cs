/*
 * Writes each log entry to NGUI's on-screen debug log, formatted as LogEntry.ToString.
 */
using commons.logging;

public class NGUILoggerAppender : Appender {

    public void Append(LogEntry entry) {
        NGUIDebug.Log(entry.ToString());
    }
}
