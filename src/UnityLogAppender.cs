/*
 * Writes each log entry to Unity's log at the entry's level, formatted as LogEntry.ToString.
 */
using commons.logging;
using UnityEngine;

public class UnityLogAppender : Appender {

    public void Append(LogEntry entry) {
        switch (entry.logLevel) {
            case LogLevel.WARN:
                Debug.LogWarning(entry.ToString());
                break;
            case LogLevel.ERROR:
                Debug.LogError(entry.ToString());
                break;
            default:
                Debug.Log(entry.ToString());
                break;
        }
    }
}
