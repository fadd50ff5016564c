/*
 * The level of a log entry, from the most detailed to the most severe.
 */
namespace commons.logging
{
	public enum LogLevel
	{
		DEBUG,
		INFO,
		WARN,
		ERROR,
	}
}
