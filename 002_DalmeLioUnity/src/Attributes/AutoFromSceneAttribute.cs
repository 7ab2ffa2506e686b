/*
 * Fills a marked field of a Component with the one component of the field's type in the loaded
 * scene, throwing when the owner is not a Component or the number of matches is not exactly one.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace DalmeLio.Unity.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AutoFromSceneAttribute : BootstrapAttribute
    {
        public bool ExcludeDisabled { get; set; }

        public override void Execute(object obj, MemberInfo memberInfo)
        {
            var component = obj as Component;

            if (component == null) throw new InvalidOperationException("Attribute [AutoFromScene] can only be applied to members of type Component.");

            var fieldInfo = (FieldInfo)memberInfo;
            var type = fieldInfo.FieldType;

            // The Cast assumes the field type derives from Component.
            var foundComponents = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>();

            if (this.ExcludeDisabled)
                foundComponents = foundComponents.Where(c => c.gameObject.activeInHierarchy);

            if (!foundComponents.Any()) throw new InvalidOperationException(string.Format("Unable to find component of type {0} in scene for component {1}.", type.Name, obj));
            // Two or more matches throw here, so Single only ever sees one.
            if (foundComponents.Count() > 1) throw new InvalidOperationException(string.Format("Found more than one component of type {0} in scene for component {1}.", type.Name, obj));

            var foundComponent = foundComponents.Single();

            fieldInfo.SetValue(obj, foundComponent);
        }
    }
}
