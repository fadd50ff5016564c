/*
 * Turns each level-specific call into a log entry and passes it to every appender in the shared
 * list, in list order. The entry's category is the simple type name, and its timestamp is the time
 * elapsed since the reference time.
 */
using System;
using System.Collections.Generic;

namespace commons.logging
{
	internal class DefaultLogger : Logger
	{
		private Type _type;

		private List<Appender> _appenders;

		private DateTime _referenceTime;

		public DefaultLogger(Type type, List<Appender> appenders, DateTime referenceTime)
		{
			_type = type;
			_appenders = appenders;
			_referenceTime = referenceTime;
		}

		public void Debug(string text)
		{
			Log(LogLevel.DEBUG, text, null);
		}

		public void Debug(string text, Exception e)
		{
			Log(LogLevel.DEBUG, text, e);
		}

		public void Info(string text)
		{
			Log(LogLevel.INFO, text, null);
		}

		public void Info(string text, Exception e)
		{
			Log(LogLevel.INFO, text, e);
		}

		public void Warn(string text)
		{
			Log(LogLevel.WARN, text, null);
		}

		public void Warn(string text, Exception e)
		{
			Log(LogLevel.WARN, text, e);
		}

		public void Error(string text)
		{
			Log(LogLevel.ERROR, text, null);
		}

		public void Error(string text, Exception e)
		{
			Log(LogLevel.ERROR, text, e);
		}

		private void Log(LogLevel level, string text, Exception e)
		{
			if (e != null)
			{
				// An exception adds its type name, message and stack trace on the following lines,
				// for example "load failed\nIOException : ..." followed by the trace.
				text = text + "\n" + e.GetType().Name + " : " + e.Message + "\n" + e.StackTrace;
			}
			// The elapsed time is cut to whole milliseconds, so 1.5 s after the reference time
			// gives a timestamp of 1500.
			TimeSpan elapsed = DateTime.Now.Subtract(_referenceTime);
			AppendEntry(new LogEntry(level, (long)elapsed.TotalMilliseconds, _type.Name, text));
		}

		private void AppendEntry(LogEntry entry)
		{
			for (int i = 0; i < _appenders.Count; i++)
			{
				_appenders[i].Append(entry);
			}
		}
	}
}
