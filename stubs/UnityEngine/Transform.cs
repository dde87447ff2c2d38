// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation, scale) and RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPositionField;
		Quaternion localRotationField = Quaternion.identity;
		Vector3 localScaleField = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }

		public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }

		public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

		public Vector3 position
		{
			// Reading a destroyed object's position throws, as in Unity.
			get { if (destroyed) throw new UnityException("The Transform of " + name + " has been destroyed."); return parentTransform is null ? localPositionField : parentTransform.TransformPoint(localPositionField); }
			set { localPositionField = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRotationField : parentTransform.rotation * localRotationField; }
			set { localRotationField = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScaleField;
				for (Transform p = parentTransform; p is object; p = p.parentTransform)
					s = Scale(s, p.localScaleField);
				return s;
			}
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here, while Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		internal List<Transform> Siblings() { return parentTransform is null ? Host.roots : parentTransform.children; }

		public int GetSiblingIndex() { return Siblings().IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			List<Transform> siblings = Siblings();
			siblings.Remove(this);
			siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		/// <summary>
		/// Nothing here stops a transform from being made a child of itself or of one of its own
		/// descendants; Unity refuses such a parent.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position, scale = lossyScale;
			Quaternion worldRotation = rotation;
			bool wasActive = owner.activeInHierarchy;
			Siblings().Remove(this);
			parentTransform = parent;
			Siblings().Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScaleField = parent is null ? scale : Divide(scale, parent.lossyScale);
			}
			if (wasActive && !owner.activeInHierarchy)
				Host.Deactivated(owner);
			else if (!wasActive && owner.activeInHierarchy)
				Host.Activated(owner);
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRotationField * Scale(localScaleField, point) + localPositionField;
			return parentTransform is null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRotationField) * (p - localPositionField), localScaleField);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.magnitude > 0f)
				rotation = Quaternion.LookRotation(direction, worldUp);
		}

		// Hands place, values and children over to the RectTransform that replaces this one.
		internal void MoveTo(Transform replacement)
		{
			replacement.owner = owner;
			replacement.localPositionField = localPositionField;
			replacement.localRotationField = localRotationField;
			replacement.localScaleField = localScaleField;
			replacement.parentTransform = parentTransform;
			replacement.children = children;
			foreach (Transform child in children)
				child.parentTransform = replacement;
			List<Transform> siblings = Siblings();
			siblings[siblings.IndexOf(this)] = replacement;
			children = new List<Transform>();
			destroyed = true;
		}

		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}

	public sealed class RectTransform : Transform
	{
		internal RectTransform() { }

		public Vector2 sizeDelta { get; set; }
	}
}
