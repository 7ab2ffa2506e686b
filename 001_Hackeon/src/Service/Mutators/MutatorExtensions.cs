/*
 * Runs each mutator on one shared object in sequence order, so later ones see earlier changes.
 */
using System.Collections.Generic;

namespace Hackeon.Service.Mutators
{
    public static class MutatorExtensions
    {
        public static void Apply<T>(this IEnumerable<IMutator<T>> me, T mutable)
        {
            foreach (var m in me)
                m.Mutate(mutable);
        }
    }
}
