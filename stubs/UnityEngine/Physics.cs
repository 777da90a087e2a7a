// Stand-in for Unity's camera geometry and physics: a pinhole camera, its frustum planes, and rays against
// colliders that are all spheres.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public float aspect => (float)Screen.width / Screen.height;
		internal float TanHalfHeight => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		// The first enabled camera on an active GameObject tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (var camera in FindObjectsOfType<Camera>())
					if (camera.enabled && camera.tag == "MainCamera")
						return camera;
				return null;
			}
		}

		// From the near plane through a point on the screen, in pixels from the bottom left.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = TanHalfHeight;
			var local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
			var direction = transform.rotation * local;
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		public bool GetSide(Vector3 point) => Vector3.Dot(normal, point) + distance > 0;
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far, as in Unity; each normal faces into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			var t = camera.transform;
			Vector3 p = t.position, f = t.forward, r = t.rotation * new Vector3(1, 0, 0), u = t.rotation * Vector3.up;
			float tanV = camera.TanHalfHeight, tanH = tanV * camera.aspect;
			return new[]
			{
				new Plane(r + f * tanH, p), new Plane(f * tanH - r, p), new Plane(u + f * tanV, p), new Plane(f * tanV - u, p),
				new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane)
			};
		}
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public class Collider : Behaviour
	{
		public float radius = 0.5f;
	}

	public sealed class SphereCollider : Collider
	{
	}

	public sealed class CharacterController : Collider
	{
		// Moves by speed for this frame on the flat level.
		public bool SimpleMove(Vector3 speed)
		{
			transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			return true;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) =>
			Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

		// The nearest enabled collider of an active GameObject in the mask; a ray that starts inside a collider passes it.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -5)
		{
			hit = default;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				var toCenter = c.transform.position - ray.origin;
				float along = Vector3.Dot(toCenter, ray.direction), r2 = c.radius * c.radius, off = toCenter.sqrMagnitude - along * along;
				if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0 || toCenter.sqrMagnitude < r2 || off > r2)
					continue;
				float d = along - Mathf.Sqrt(r2 - off);
				if (d >= 0 && d <= maxDistance && (hit.collider is null || d < hit.distance))
					hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * d, distance = d };
			}
			return !(hit.collider is null);
		}
	}
}
