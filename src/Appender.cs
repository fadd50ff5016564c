/*
 * Receives each log entry from loggers created by LoggerManager once it has been added there.
 */
using commons.logging;

public interface Appender
{
	void Append(LogEntry entry);
}
