/*
 * Fills a marked field of a Component with a component of the field's type on the child found by
 * Name, throwing when the owner is not a Component, the child is missing or the child lacks that
 * component.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace DalmeLio.Unity.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AutoFromNamedChildAttribute : BootstrapAttribute
    {
        /// <summary>
        /// Passed to Transform.Find, so it may be a slash-separated path below this transform, such
        /// as "Body/Head".
        /// </summary>
        public string Name;
        public bool ExcludeDisabled { get; set; }

        public override void Execute(object obj, MemberInfo memberInfo)
        {
            var component = obj as Component;

            if (component == null) throw new InvalidOperationException("Attribute [AutoFromNamedChildAttribute] can only be applied to members of type Component.");

            var fieldInfo = (FieldInfo)memberInfo;
            var type = fieldInfo.FieldType;

            var transform = component.transform.Find(Name);

            if (transform == null) throw new InvalidOperationException(string.Format("Unable to find child GameObject with name {0} for component {1}.", Name, obj));
            // An inactive child is skipped without error, leaving the field as it was.
            if (ExcludeDisabled)
                if (!transform.gameObject.activeInHierarchy)
                    return;

            var foundComponent = transform.GetComponent(type);

            if (foundComponent == null) throw new InvalidOperationException(string.Format("Child GameObject with name {0} does not have a component of type {1} for component {2}.", Name, type, obj));

            fieldInfo.SetValue(obj, foundComponent);
        }
    }
}
