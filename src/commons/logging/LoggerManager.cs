/*
 * Caches one logger per type. All loggers share one appender list and a start time set when this
 * class is initialised, so an appender added later still reaches loggers created earlier.
 */
using System;
using System.Collections.Generic;

namespace commons.logging
{
	public static class LoggerManager
	{
		private static DateTime s_startTime = DateTime.Now;

		private static Dictionary<Type, Logger> s_loggers = new Dictionary<Type, Logger>();

		private static List<Appender> s_appenders = new List<Appender>();

		public static Logger GetLogger(Type type)
		{
			if (!s_loggers.ContainsKey(type))
			{
				s_loggers.Add(type, new DefaultLogger(type, s_appenders, s_startTime));
			}
			return s_loggers[type];
		}

		public static void AddAppender(Appender appender)
		{
			s_appenders.Add(appender);
		}
	}
}
