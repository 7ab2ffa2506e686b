/*
 * Log implementation that stamps entries with UTC time, level and the context's type name, writing
 * them through Trace to standard output.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

namespace DalmeLio.Unity.LogImpl
{
	public class TraceLog : Log
	{
		const string LOG_FORMAT = "[{0:yyyy/MM/dd HH:mm:ss} {1} {2}] {3}";

		public TraceLog()
		{
			var logListener = new TextWriterTraceListener(System.Console.Out);
			// The listener list is global, so each new instance adds another listener and
			// duplicates the output.
			Trace.Listeners.Add(logListener);
		}

		protected override void OnWrite (object context, Level level, string text)
		{
			var fullText = string.Format (LOG_FORMAT, DateTime.UtcNow, level, context.GetType().Name, text);
			Trace.WriteLine(fullText, Enum.GetName(typeof(Level), level));
		}
	}
}
