/*
 * Runs each BootstrapAttribute found on an object's instance members, public or non-public, by
 * calling its Execute with the object and that member.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalmeLio.Unity.Attributes
{
    public static class Extensions
    {
        public static void ExecuteBootstrapAttributes(this object me)
        {
            // Private members declared in base classes are not returned here, so attributes on
            // them are not run.
            var members = from p in me.GetType().GetMembers(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                          select new { p, attributes = GetAttributes(p) }
                              into a
                          where a.attributes.Any()
                          select new { Property = a.p, Attributes = a.attributes };

            foreach (var member in members)
            {
                foreach (var attribute in member.Attributes)
                {
                    attribute.Execute(me, member.Property);
                }
            }
        }

        private static IEnumerable<BootstrapAttribute> GetAttributes(MemberInfo memberInfo)
        {
            // Passing false ignores attributes declared only on overridden base members.
            return memberInfo.GetCustomAttributes(typeof(BootstrapAttribute), false).Cast<BootstrapAttribute>();
        }
    }
}
