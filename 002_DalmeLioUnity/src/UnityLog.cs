/*
 * Sends log output to the Unity console. Each message gets a network-role prefix, and the level
 * picks an error, normal or warning call, with the Unity object as context.
 */
using System;
using Object = UnityEngine.Object;

namespace DalmeLio.Unity
{
	public class UnityLog : Log
	{
		protected override void OnWrite(object context, Level level, string text)
		{
			var flags = BuildFlagsString(context as UnityEngine.Component);

			if (flags != null)
				text = string.Format("[{0}] {1}", flags, text);

			// A level other than these three writes nothing.
			switch (level)
			{
				case Level.Critical:
					UnityEngine.Debug.LogError(text, context as Object);
					break;
				case Level.Normal:
					UnityEngine.Debug.Log(text, context as Object);
					break;
				case Level.Warning:
					UnityEngine.Debug.LogWarning(text, context as Object);
					break;
			}
		}

		/// <summary>
		/// Adds "C" for client, "S" for server and "M" for an owned networkView; a server with its
		/// own view gives "[SM] text".
		/// </summary>
		public static string BuildFlagsString(UnityEngine.Component component)
		{
			var result = "";

			if (UnityEngine.Network.isClient)
				result += "C";
			if (UnityEngine.Network.isServer)
				result += "S";

			// Unity's bool conversion treats both null and destroyed components as false.
			if (component && component.networkView && component.networkView.isMine)
				result += "M";

			// Null means the message is written without a prefix.
			if (result.Length == 0)
				return null;

			return result;
		}
	}
}
