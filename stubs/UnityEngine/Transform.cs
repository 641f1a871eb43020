// Stand-in for the Unity engine: the transform hierarchy (scale is kept but not applied).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] Transform parentT;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}

		/// <summary>
		/// Only the form that keeps the world pose exists here; Unity also offers SetParent(parent,
		/// worldPositionStays) to keep the local values instead.
		/// </summary>
		public void SetParent(Transform p)
		{
			var pos = position;
			var rot = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			position = pos;
			rotation = rot;
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
			set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Vector3 worldPosition)
		{
			if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}

	public class RectTransform : Transform { }
}
