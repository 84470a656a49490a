/*
 * Relays log text to static event subscribers; without subscribers, the message is dropped.
 */
namespace SmartCardOps
{
    public static class LogEntries
    {
	public delegate void LogMessageEventHandler(string msg);
	public static event LogMessageEventHandler AddEntryToLog;
	
	public static void LogAppend(string msg)
	{
	    if (AddEntryToLog != null) { AddEntryToLog(msg); }
	}
    }
}
