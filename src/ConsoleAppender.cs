/*
 * Writes each log entry's text as one line to standard output.
 */
using System;
using commons.logging;

public class ConsoleAppender : Appender {
	
    public ConsoleAppender() {
    }
    
    public void Append(LogEntry entry) {
        Console.Out.WriteLine(entry.ToString());
    }
}
