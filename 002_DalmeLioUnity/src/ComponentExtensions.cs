/*
 * Fluent and checked helpers for Components: each method first throws AssertNotNullException when
 * its receiver is null, then looks up, clones, destroys or sets up the component and its
 * GameObject. The Position, Rotation, Parent and Name setters return the same component so calls
 * chain, e.g. prefab.Instantiate().Position(p).Parent(t).
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using DalmeLio.Unity.UnityPatterns;
using UnityEngine;

namespace DalmeLio.Unity
{
    public static class ComponentExtensions
    {
        public static T GetComponentOrThrow<T>(this Component me) where T : Component
        {
            me.AssertNotNull();

            var component = me.GetComponent<T>();

            if (component == null) throw new InvalidOperationException(string.Format("Component {0} is missing required component {1}.", me, typeof(T).Name));

            return component;
        }

        public static T GetComponentInParentsOrThrow<T>(this Component me) where T : Component
        {
            me.AssertNotNull();

            // Checks this GameObject first, then recurses on the parent Transform, which is itself
            // a Component, up to the root.
            var component = me.GetComponent<T>();

            // Unity's bool conversion treats a destroyed component as missing.
            if (component) return component;

            if (me.transform.parent == null) throw new InvalidOperationException(string.Format("Component of type {0} not found in parents.", typeof(T).Name));

            return me.transform.parent.GetComponentInParentsOrThrow<T>();
        }

        public static void EnsurePropertyValue<T>(this Component me, Expression<Func<T>> property)
        {
            me.AssertNotNull();
            property.AssertNotNull();

            // A body that is not a member access, such as () => 5, fails this cast with
            // InvalidCastException; a field access gives a null PropertyInfo and the exception
            // below.
            var memberInfoProperty = ((MemberExpression)property.Body).Member as PropertyInfo;

            if (memberInfoProperty == null)
            {
                throw new ArgumentException("The lambda expression 'property' should point to a valid Property");
            }
        }

        public static T Instantiate<T>(this T me) where T : Component
        {
            me.AssertNotNull();

            // Clones the component's whole GameObject and returns the matching component on the
            // copy.
            return UnityEngine.Object.Instantiate(me) as T;
        }

        /// <summary>
        /// With no network connections the copy is made locally, at the position and rotation.
        /// </summary>
        public static T InstantiateNetworkOrLocal<T>(this T me, Vector3 position, Quaternion rotation) where T : Component
        {
            me.AssertNotNull();

            // The networked copy is used only while connections exist, in network group 0.
            if (Network.connections.Length > 0)
                return Network.Instantiate(me, position, rotation, 0) as T;

            return UnityEngine.Object.Instantiate(me, position, rotation) as T;
        }

        public static void DestroyGameObject(this Component me)
        {
            me.AssertNotNull();
            // Unity destroys the GameObject after the current update loop, not at once.
            UnityEngine.Object.Destroy(me.gameObject);
        }

        public static void DestroyAllChildGameObjects(this Component me)
        {
            me.AssertNotNull();
            me.transform.DestroyAllChildren();
        }

        public static void RecycleAllChildGameObjects(this Component me)
        {
            me.AssertNotNull();
            me.transform.RecycleAllChildren();
        }

        public static void RecycleAll<T>(this IEnumerable<T> me) where T : Component
        {
            me.AssertNotNull();

            foreach (var t in me)
            {
                t.Recycle();
            }
        }

        public static T Position<T>(this T me, Vector3 position) where T : Component
        {
            me.AssertNotNull();
            me.transform.position = position;
            return me;
        }

        public static T Rotation<T>(this T me, Quaternion rotation) where T : Component
        {
            me.AssertNotNull();
            me.transform.rotation = rotation;
            return me;
        }

        public static T Parent<T>(this T me, Transform parent) where T : Component
        {
            me.AssertNotNull();
            // Unity keeps the world pose when the parent changes; a null parent detaches.
            me.transform.parent = parent;
            return me;
        }

        public static T Parent<T>(this T me, Component parent) where T : Component
        {
            me.AssertNotNull();
            // Unlike the Transform overload, this one rejects null, so it cannot detach.
            parent.AssertNotNull();
            me.transform.parent = parent.transform;
            return me;
        }

        public static T Name<T>(this T me, string name) where T : Component
        {
            me.AssertNotNull();
            me.name = name;
            return me;
        }
    }
}
