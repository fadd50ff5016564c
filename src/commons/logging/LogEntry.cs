/*
 * Holds one log record: level, timestamp, category and text. ToString formats it as "timestamp
 * [level] category  text", with two spaces before the text.
 */
namespace commons.logging
{
	public struct LogEntry
	{
		public LogLevel logLevel;

		public long timestamp;

		public string category;

		public string text;

		public LogEntry(LogLevel logLevel, long timestamp, string category, string text)
		{
			this.logLevel = logLevel;
			this.timestamp = timestamp;
			this.category = category;
			this.text = text;
		}

		public override string ToString()
		{
			return string.Concat(timestamp, " [", logLevel, "] ", category, "  ", text);
		}
	}
}
