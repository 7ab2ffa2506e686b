/*
 * Fills a marked field of a Component with a component of the field's type from its own GameObject
 * or its children, throwing if the owner is not a Component or none is found.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace DalmeLio.Unity.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AutoFromChildrenAttribute : BootstrapAttribute
    {
        public override void Execute(object obj, MemberInfo memberInfo)
        {
            var component = obj as Component;

            if (component == null) throw new InvalidOperationException("Attribute [AutoFromChildren] can only be applied to members of type Component.");

            var fieldInfo = (FieldInfo)memberInfo;
            var type = fieldInfo.FieldType;

            // By default Unity skips inactive GameObjects in this search.
            var foundComponent = component.GetComponentInChildren(type);

            if (foundComponent == null) throw new InvalidOperationException(string.Format("Component {0} has no children components of type {1}.", obj, type.Name));

            fieldInfo.SetValue(obj, foundComponent);
        }
    }
}
