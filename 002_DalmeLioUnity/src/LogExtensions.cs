/*
 * Extension shorthands that let any object log with itself as context: D for debug output gated by
 * Log.IsDebug, and L, W and C for the Normal, Warning and Critical levels, plus exception and
 * null-argument helpers. All of them go through Log.Write.
 */
using System;
using System.Linq;

namespace DalmeLio.Unity
{
	public static class LogExtensions
	{
		public static void D(this object me, string format, params object[] args)
		{
			if (DalmeLio.Unity.Log.IsDebug)
				DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Normal, format, args);
		}
		
		public static void L(this object me, string format, params object[] args)
		{
			DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Normal, format, args);
		}

		public static void W(this object me, string format, params object[] args)
		{
			DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Warning, format, args);
		}


		public static void C(this object me, string format, params object[] args)
		{
			DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Critical, format, args);
		}

		public static void Log(this Exception me)
		{
			DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Critical, me.ToString());
		}

		/// <summary>
		/// Writes two Critical entries: the caller's message first, then the exception text.
		/// </summary>
		public static void Log(this Exception me, string format, params object[] args)
		{
			DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Critical, format, args);
			DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Critical, me.ToString());
		}

		public static void WarnNulls(this object me, params object[] objects)
		{
			// Compares as object, so only true null references are counted.
			var nullCount = objects.Count(o => o == null);
			if(nullCount > 0)
			{
				DalmeLio.Unity.Log.Write(me, DalmeLio.Unity.Log.Level.Warning, "{0} null arguments passed to method.", nullCount);
			}
		}
	}
}
