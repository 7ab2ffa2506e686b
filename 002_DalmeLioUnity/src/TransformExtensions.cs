/*
 * Transform helpers that clear a transform's children, either by destroying them or by recycling
 * them into the object pool. A coroutine eases a transform toward another transform's position and
 * rotation.
 */
using System;
using System.Collections;
using DalmeLio.Unity.UnityPatterns;
using UnityEngine;

namespace DalmeLio.Unity
{
	public static class TransformExtensions
	{
		public static void DestroyAllChildren(this Transform me)
		{
			if (me == null)
				throw new ArgumentNullException();

			// Destroy is deferred to the end of the frame, so the children stay until then.
			for (int i = me.childCount - 1; i >= 0; i--)
			{
				var child = me.GetChild(i);
				child.DestroyGameObject();
			}
		}
		
		public static void RecycleAllChildren(this Transform me)
		{
			if (me == null)
				throw new ArgumentNullException();

			for (int i = 0; i < me.childCount; i++)
			{
				var child = me.GetChild(i);
				child.Recycle<Transform>();
			}
		}
		
		public static IEnumerator MoveAndRotateTo(
			this Transform me, Transform target, float duration, Easer ease)
		{
			var time = 0f;
			var startPos = me.position;
			var startRot = me.rotation;

			// When duration is zero or negative, the loop is skipped and the transform snaps
			// straight to the target.
			while (time < duration)
			{
				// MoveTowards clamps time at duration, so the value passed to ease stays within 0
				// to 1.
				time = Mathf.MoveTowards(time, duration, Time.deltaTime);
				
				// The target's current pose is read every frame, so a moving target is followed.
				me.position = Vector3.Lerp(
					startPos, target.position, ease(time / duration));
				me.rotation = Quaternion.Lerp(
					startRot, target.rotation, ease(time / duration));

				// Yielding null resumes the coroutine on the next frame.
				yield return null;
			}

			// The final snap guarantees the exact target pose even if ease(1) is not 1.
			me.position = target.position;
			me.rotation = target.rotation;
		}
	}
}
