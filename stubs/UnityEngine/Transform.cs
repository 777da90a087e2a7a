// Stand-in for Unity's Transform: a position and rotation held local to the parent and read in the world
// through the parents. The scale is kept, not applied.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent { get => _parent; set => SetParent(value); }

		/// <summary>
		/// This stub keeps the local position and rotation, so the world pose moves with the new
		/// parent, unlike Unity, which keeps the world pose by default.
		/// </summary>
		public void SetParent(Transform parent)
		{
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
		}

		public Vector3 position
		{
			get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
			set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
		}

		public Quaternion rotation
		{
			get => _parent is null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 TransformPoint(float x, float y, float z) => position + rotation * new Vector3(x, y, z);
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
	}
}
