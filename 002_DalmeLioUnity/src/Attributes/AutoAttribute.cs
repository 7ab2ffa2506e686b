/*
 * Fills a marked field of a Component with the component of the field's type found on the same
 * GameObject, throwing if the owner is not a Component or nothing matches.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace DalmeLio.Unity.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AutoAttribute : BootstrapAttribute
    {
        public override void Execute(object obj, MemberInfo memberInfo)
        {
            var component = obj as Component;

            if (component == null) throw new InvalidOperationException("Attribute [Auto] can only be applied to members of type Component.");

            var fieldInfo = (FieldInfo)memberInfo;
            var type = fieldInfo.FieldType;

            // GetComponent searches only this GameObject, not its parents or children.
            var foundComponent = component.GetComponent(type);

            if (foundComponent == null) throw new InvalidOperationException(string.Format("Component {0} is missing sibling component of type {1}.", obj, type.Name));

            fieldInfo.SetValue(obj, foundComponent);
        }
    }
}
