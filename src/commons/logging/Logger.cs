/*
 * Logging calls at four levels, each with an optional exception whose details go into the entry.
 */
using System;

namespace commons.logging
{
	public interface Logger
	{
		void Debug(string text);
		void Debug(string text, Exception e);

		void Info(string text);
		void Info(string text, Exception e);

		void Warn(string text);
		void Warn(string text, Exception e);

		void Error(string text);
		void Error(string text, Exception e);
	}
}
