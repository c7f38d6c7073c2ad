/*
 * GameObject helpers for the cross promotion: SafeAddComponent reuses a T already on the object
 * and adds one only when there is none.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	public static class CrossUtils
	{
		public static void SetParent(Transform child, Transform parent)
		{
			child.parent = parent;
		}

		public static T SafeAddComponent<T>(GameObject go) where T : Component
		{
			var component = go.GetComponent<T>();
			if (component == null)
			{
				component = go.AddComponent<T>();
			}
			return component;
		}
	}
}
