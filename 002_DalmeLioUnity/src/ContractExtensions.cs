/*
 * Throws AssertNotNullException<T> when the value is null; non-nullable value types never throw.
 */
using System;

namespace DalmeLio.Unity
{
    public static class ContractExtensions
    {
        public static void AssertNotNull<T>(this T me)
        {
            if (me == null) throw new AssertNotNullException<T>();
        }

        public class AssertNotNullException<T> : Exception
        {
        }
    }
}
