/*
 * Throws InvalidOperationException when a marked field is null on the object; it assigns nothing.
 */
using System;
using System.Reflection;

namespace DalmeLio.Unity.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredAttribute : BootstrapAttribute
    {
        public override void Execute(object obj, MemberInfo memberInfo)
        {
            var fieldInfo = (FieldInfo)memberInfo;

            // Value-type fields box to a non-null object, so they always pass.
            if (fieldInfo.GetValue(obj) == null) throw new InvalidOperationException(string.Format("Object {0} is missing value for {1}.", obj, memberInfo.Name));    
        }
    }
}
