/*
 * Writes a message prefixed with the local date and time to trace listeners. Unless skipLogFile is
 * set, it also goes to Serilog at Information level.
 */
using System;
using Serilog;
using System.Diagnostics;

namespace MelveVia.ADSync.Util
{
	public static class WriteTimeToDebugConsole
	{
		public static void WriteTimeToConsole(string message, bool skipLogFile = false)
		{
			var logMessage = DateTime.Now.ToShortDateString() + "::" + DateTime.Now.ToString("g") + "   #> " + message;
			Trace.WriteLine(logMessage);
			if (!skipLogFile)
			{
				Log.Logger.Information("{LogMessage}", logMessage);
			}
		}
	}
}
