/*
 * Log implementation that discards every entry; it is the default before SetImplementation.
 */
namespace DalmeLio.Unity.LogImpl
{
	class NullLog : Log
	{
		protected override void OnWrite (object context, Level level, string text)
		{
			// whoosh
		}
	}
}
