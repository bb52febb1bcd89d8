/*
 * Static helpers that write trace messages through System.Diagnostics.Trace, each prefixed with
 * the calling type and method. The static constructor runs once before first use. It reads the
 * CeeTSwitch trace switch and, unless that is Off, appends to a log file under the configured root
 * with auto-flush on. Each write method then emits only if the switch level admits its severity.
 */
using System;
using System.Diagnostics;
using System.IO;

using com.hp.btb.cee.configurator;

namespace com.hp.btb.cee.util
{
	public class LoggingUtil
	{
		private const string SWITCH_NAME = "CeeTSwitch";
		private const string FILE_NAME = "ceement.log";
		/// <summary>
		/// Field initializers run before the static constructor body, so this is set when the
		/// constructor uses it.
		/// </summary>
		private static string LOG_ROOT = Environment.ExpandEnvironmentVariables(CeeConfig.Default.LogRoot);
		private static TraceSwitch tSwitch;

		static LoggingUtil()
		{
			tSwitch = null;
			try
			{
				tSwitch = new TraceSwitch(SWITCH_NAME, SWITCH_NAME);

				if (!tSwitch.Level.Equals(TraceLevel.Off))
				{
				    Directory.CreateDirectory( LOG_ROOT  );

					// Root and file name are joined without a separator, so LogRoot must end with
					// one: C:\logs\ gives C:\logs\ceement.log.
					FileStream fstream = new FileStream(LOG_ROOT + FILE_NAME, FileMode.Append);
					TextWriterTraceListener logListener = new TextWriterTraceListener(fstream);
					Trace.Listeners.Add(logListener);
					Trace.AutoFlush = true;
					Trace.WriteLine("");
					Trace.WriteLine("********** " + DateTime.Now + " **********");
				}
			}
			catch (Exception)
			{
				Trace.WriteLineIf(tSwitch.TraceError, "Unable to write messages to a file. DefaultTraceListener will be used");
			}
		}

		public static void writeError(string message)
		{
			// Checking Off first skips getCaller's stack walk when logging is disabled.
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteIf(tSwitch.TraceError, getCaller() + ": " + message);
		}

		public static void writeInfo(string message)
		{
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteIf(tSwitch.TraceInfo, getCaller() + ": " + message);
		}
		public static void writeVerbose(string message)
		{
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteIf(tSwitch.TraceVerbose, getCaller() + ": " + message);
		}
		public static void writeWarning(string message)
		{
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteIf(tSwitch.TraceWarning, getCaller() + ": " + message);
		}
		public static void writeLineError(string message)
		{
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteLineIf(tSwitch.TraceError, getCaller() + ": " + message);
		}
		public static void writeLineInfo(string message)
		{
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteLineIf(tSwitch.TraceInfo, getCaller() + ": " + message);
		}
		public static void writeLineVerbose(string message)
		{
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteLineIf(tSwitch.TraceVerbose, getCaller() + ": " + message);
		}
		public static void writeLineWarning(string message)
		{
			if (!tSwitch.Level.Equals(TraceLevel.Off))
				Trace.WriteLineIf(tSwitch.TraceWarning, getCaller() + ": " + message);
		}
		private static string getCaller()
		{
			// Frame 2 skips getCaller and the write method, reaching the code that called the
			// logger, e.g. Repository.cleanup.
			StackFrame sf = new StackFrame(2);
			return sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name;
		}
	}
}
