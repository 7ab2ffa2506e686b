/*
 * Static logging front end that formats messages and hands them to one swappable Log
 * implementation, which starts as a do-nothing NullLog until SetImplementation replaces it.
 */
using System;
using System.Diagnostics;
using DalmeLio.Unity.LogImpl;
using Debug = UnityEngine.Debug;

namespace DalmeLio.Unity
{
	public abstract class Log
	{
		public enum Level
		{
			Normal,
			Warning,
			Critical
		}

		protected abstract void OnWrite(object context, Level level, string text);

		static Log _instance = new NullLog ();
		/// <summary>
		/// Set by any Write, so SetImplementation can warn that earlier entries went to the
		/// previous implementation.
		/// </summary>
		static bool _hasWritten = false;
		
		static bool _isDebug = true;
		public static bool IsDebug {
			get {
				return _isDebug;
			}
			set {
				_isDebug = value;
			}
		}

		public static void SetImplementation(Log log)
		{
			if(log == null) throw new ArgumentNullException();

			_instance = log;

			if(_hasWritten)
				Write(log, Level.Warning, "Log has been written to before implmentation was set - entries may have been missed.  You should set the log implementation earlier, if possible.");
			else if(IsDebug)
				Write(log, Level.Normal, "Log set to type {0}.", log.GetType().Name);
		}

		public static void Write(object context, Level level, string format, params object[] args)
		{
			_hasWritten = true;
			try
			{
				var text = string.Format(format, args);
				// A format error, such as a placeholder with no matching argument, is caught and
				// logged instead as a Warning that carries the raw format string.
				_instance.OnWrite(context, level, text);
			}
			catch(Exception e)
			{
				var text = string.Format("An exception occured while logging the following format string:\n{0}\nException details:{1}.", format, e.ToString());
				_instance.OnWrite(context, Level.Warning, text);
			}
		}
	}
}
