/*
 * Helpers over the level's list of running programs. Start adds a program and then calls its
 * Begin. UpdateAll advances every program, then retires each one reporting IsComplete by calling
 * Completed and then End. CancelForNode calls only End, skipping Completed. IsNodeAvailable and
 * ForNode look programs up by the node they run on.
 */
using DalmeLio.Unity;
using System.Collections.Generic;
using System.Linq;

namespace Hackeon.Models
{
    public static class IProgramExtensions
    {
        public static bool IsNodeAvailable(this IEnumerable<IProgram> me, Node node)
        {
            return me.All(p => p.Node != node);
        }

        public static void Start(this IList<IProgram> me, IProgram program)
        {
            me.Add(program);

            me.D("Starting new program of type {0}.", program.GetType().Name);
            program.Begin();
        }

        public static void UpdateAll(this IList<IProgram> me)
        {
            foreach (var p in me)
                p.Update();

            // Enumerable.Reverse buffers the list first, so removing finished programs inside this
            // loop does not disturb the iteration.
            foreach (var p in me.Reverse())
            {
                if (p.IsComplete)
                {
                    me.D("Ending program of type {0}.", p.GetType().Name);
                    p.Completed();
                    p.End();
                    me.Remove(p);
                }
            }
        }

        public static void CancelForNode(this IList<IProgram> me, Node node)
        {
            var cancelled = me.Where(p => ReferenceEquals(p.Node, node)).ToArray();

            foreach (var p in cancelled)
            {
                me.D("Cancelling program of type {0}.", p.GetType().Name);
                p.End();
                me.Remove(p);
            }
        }

        public static IEnumerable<IProgram> ForNode(this IList<IProgram> me, Node node)
        {
            return me.Where(p => ReferenceEquals(p.Node, node));
        }
    }
}
