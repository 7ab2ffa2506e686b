using System;
using System.Reflection;

namespace DalmeLio.Unity.Attributes
{
    /// <summary>
    /// Base for attributes whose Execute acts on a marked member of the object passed in.
    /// </summary>
    public abstract class BootstrapAttribute : Attribute
    {
        public abstract void Execute(object obj, MemberInfo memberInfo);
    }
}
