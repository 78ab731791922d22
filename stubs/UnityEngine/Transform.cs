// Stand-in for Unity's Transform: an object's place in the tree and its position, rotation and
// scale. Local values are kept; world values compose through the parents, so a child follows its
// parent. Setting parent keeps the world position, rotation and scale, as Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 ownPosition = Vector3.zero;
		Quaternion ownRotation = Quaternion.identity;
		Vector3 ownScale = Vector3.one;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return ownPosition; }
			set { ownPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return ownRotation; }
			set { ownRotation = value; }
		}

		public Vector3 localScale
		{
			get { return ownScale; }
			set { ownScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return ownRotation.eulerAngles; }
		}

		public Vector3 position
		{
			get { return ReferenceEquals(parentTransform, null) ? ownPosition : parentTransform.transformPoint(ownPosition); }
			set { ownPosition = ReferenceEquals(parentTransform, null) ? value : parentTransform.inverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(parentTransform, null) ? ownRotation : parentTransform.rotation * ownRotation; }
			set { ownRotation = ReferenceEquals(parentTransform, null) ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>The world scale: the local scales multiplied up the tree.</summary>
		public Vector3 lossyScale
		{
			get { return ReferenceEquals(parentTransform, null) ? ownScale : times(parentTransform.lossyScale, ownScale); }
		}

		// ---- the tree ----

		/// <summary>Setting it keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set { setParent(value, true); }
		}

		/// <summary>As setting parent: the world position, rotation and scale stay.</summary>
		public void SetParent(Transform parent)
		{
			setParent(parent, true);
		}

		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>The first direct child of that name, or null.</summary>
		public Transform Find(string name)
		{
			foreach (Transform child in children) {
				if (child.gameObject.name == name) return child;
			}
			return null;
		}

		/// <summary>The children, as they are when the loop starts.</summary>
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		/// <summary>Turns the object by the Euler angles (degrees) about its own axes.</summary>
		public void Rotate(Vector3 eulers)
		{
			ownRotation = ownRotation * Quaternion.Euler(eulers);
		}

		internal void setParent(Transform newParent, bool keepWorld)
		{
			if (ReferenceEquals(newParent, parentTransform)) return;
			for (Transform t = newParent; !ReferenceEquals(t, null); t = t.parentTransform) {
				if (ReferenceEquals(t, this)) return;   // under itself: refused
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			detach();
			parentTransform = newParent;
			if (ReferenceEquals(newParent, null)) EngineHost.addRoot(gameObject);
			else newParent.children.Add(this);
			if (keepWorld) {
				position = worldPosition;
				rotation = worldRotation;
				ownScale = ReferenceEquals(newParent, null) ? worldScale : divide(worldScale, newParent.lossyScale);
			}
			GameObject.wake(gameObject);
		}

		/// <summary>Out of its parent's children (or the scene's roots); it then has no parent.</summary>
		internal void detach()
		{
			if (ReferenceEquals(parentTransform, null)) {
				EngineHost.removeRoot(gameObject);
			} else {
				parentTransform.children.RemoveAll(x => ReferenceEquals(x, this));
				parentTransform = null;
			}
		}

		// ---- local to world ----

		/// <summary>A point given in this object's space, in world space.</summary>
		internal Vector3 transformPoint(Vector3 p)
		{
			Vector3 v = ownPosition + ownRotation * times(ownScale, p);
			return ReferenceEquals(parentTransform, null) ? v : parentTransform.transformPoint(v);
		}

		/// <summary>A direction given in this object's space (scale and rotation, no move), in world space.</summary>
		internal Vector3 transformVector(Vector3 d)
		{
			Vector3 v = ownRotation * times(ownScale, d);
			return ReferenceEquals(parentTransform, null) ? v : parentTransform.transformVector(v);
		}

		/// <summary>A world point, in this object's space; along an axis scaled to 0 it is 0.</summary>
		internal Vector3 inverseTransformPoint(Vector3 p)
		{
			Vector3 q = ReferenceEquals(parentTransform, null) ? p : parentTransform.inverseTransformPoint(p);
			return divide(Quaternion.Inverse(ownRotation) * (q - ownPosition), ownScale);
		}

		static Vector3 times(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}
