/*
 * Finds the concrete types in an assembly that are assignable to T and carry this attribute on the
 * type itself, not inherited, and creates one instance of each through its public parameterless
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalmeLio.Unity.AssemblyScanner
{
    public class ScannableAtttribute : Attribute
    {
        /// <summary>
        /// Scans the assembly passed in. The query is lazy, so each enumeration creates new
        /// instances.
        /// </summary>
        public static IEnumerable<T> InstantiateAllOfType<T>(Assembly assembly)
        {
            var filterType = typeof(T);

            var types = from t in assembly.GetTypes()
                        where filterType.IsAssignableFrom(t) && !t.IsAbstract &&
                        t.GetCustomAttributes(typeof(ScannableAtttribute), false).Any()
                        select t;

            // This enumerates the type query once; enumerating the returned sequence runs the
            // query again.
            assembly.D("Found filters: {0}.", string.Join(", ", (from t in types select t.Name).ToArray()));

            // A marked type with no public parameterless constructor gets a null ctor, so
            // enumeration fails on it.
            var instantiated = from t in (from t in types select new { type = t, ctor = t.GetConstructor(Type.EmptyTypes) })
                               select (T)t.ctor.Invoke(null);

            return instantiated;

        }
    }
}
