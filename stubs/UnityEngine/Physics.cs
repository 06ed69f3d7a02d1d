// Stand-ins for the engine's physics: Collider, BoxCollider, CapsuleCollider, CharacterController,
// ControllerColliderHit, Rigidbody, Physics, RaycastHit, Ray, Plane and LayerMask. No physics is
// simulated: colliders keep their shape values, a line is tested against their bounds, and
// CharacterController.Move moves its transform by the motion without meeting anything. Ray and
// Plane are plain geometry and compute for real.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public Collider()
		{
			enabled = true;
		}

		public bool enabled { get; set; }
		public bool isTrigger { get; set; }

		/// <summary>World-space box around the collider (rotation is not taken into account).</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				scale = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
				return new Bounds(transform.TransformPoint(LocalCenter()), Vector3.Scale(LocalSize(), scale));
			}
		}

		internal virtual Vector3 LocalCenter() { return Vector3.zero; }
		internal virtual Vector3 LocalSize() { return Vector3.zero; }
	}

	public class BoxCollider : Collider
	{
		public BoxCollider()
		{
			size = Vector3.one;
		}

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }

		internal override Vector3 LocalCenter() { return center; }
		internal override Vector3 LocalSize() { return size; }
	}

	public class CapsuleCollider : Collider
	{
		public CapsuleCollider()
		{
			radius = 0.5f;
			height = 2f;
			direction = 1;
		}

		public Vector3 center { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		/// <summary>The axis of the capsule: 0 x, 1 y, 2 z.</summary>
		public int direction { get; set; }

		internal override Vector3 LocalCenter() { return center; }
		internal override Vector3 LocalSize() { return CapsuleSize(radius, height, direction); }

		internal static Vector3 CapsuleSize(float radius, float height, int direction)
		{
			float across = 2f * radius;
			float along = Mathf.Max(height, across);
			return new Vector3(direction == 0 ? along : across, direction == 1 ? along : across, direction == 2 ? along : across);
		}
	}

	public enum CollisionFlags { None = 0 }

	public class CharacterController : Collider
	{
		public CharacterController()
		{
			radius = 0.5f;
			height = 2f;
		}

		public float radius { get; set; }
		public float height { get; set; }

		/// <summary>Nothing to collide with: the transform moves by the whole motion. A disabled
		/// controller does not move, as in the engine.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (enabled)
				transform.position = transform.position + motion;
			return CollisionFlags.None;
		}

		internal override Vector3 LocalSize() { return CapsuleCollider.CapsuleSize(radius, height, 1); }
	}

	/// <summary>Handed to OnControllerColliderHit; Move never collides here, so none is made.</summary>
	public class ControllerColliderHit
	{
		private Collider hitCollider;

		internal ControllerColliderHit(Collider collider)
		{
			hitCollider = collider;
		}

		public GameObject gameObject { get { return hitCollider != null ? hitCollider.gameObject : null; } }
	}

	public class Rigidbody : Component
	{
		/// <summary>No simulation: there is nothing to wake.</summary>
		public void WakeUp() { }
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Collider collider { get { return hitCollider; } }
	}

	public static class Physics
	{
		/// <summary>Nothing collides here, so there is nothing to ignore.</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }

		/// <summary>The nearest active, enabled collider under the mask whose bounds the segment
		/// from start to end enters; as in the engine, one whose bounds hold the start (the segment
		/// enters it at 0) is not hit.</summary>
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = new RaycastHit();
			float nearest = float.PositiveInfinity;
			Vector3 along = end - start;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				float enter = 0f, leave = 1f;
				if (Slab(start.x, along.x, lo.x, hi.x, ref enter, ref leave) && Slab(start.y, along.y, lo.y, hi.y, ref enter, ref leave)
					&& Slab(start.z, along.z, lo.z, hi.z, ref enter, ref leave) && enter > 0f && enter < nearest)
				{
					nearest = enter;
					hitInfo.hitCollider = c;
				}
			}
			return (object)hitInfo.hitCollider != null;
		}

		/// <summary>Narrows [enter, leave], the part of the segment between lo and hi on one axis;
		/// false when nothing is left.</summary>
		private static bool Slab(float from, float along, float lo, float hi, ref float enter, ref float leave)
		{
			if (along == 0f)
				return from >= lo && from <= hi;
			float t0 = (lo - from) / along, t1 = (hi - from) / along;
			enter = Mathf.Max(enter, Mathf.Min(t0, t1));
			leave = Mathf.Min(leave, Mathf.Max(t0, t1));
			return enter <= leave;
		}
	}

	public struct Ray
	{
		private Vector3 rayOrigin;
		private Vector3 rayDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			rayOrigin = origin;
			rayDirection = direction.normalized;
		}

		public Vector3 origin { get { return rayOrigin; } }
		public Vector3 direction { get { return rayDirection; } }

		public Vector3 GetPoint(float distance) { return rayOrigin + rayDirection * distance; }
	}

	public struct Plane
	{
		private Vector3 planeNormal;
		private float planeDistance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			planeNormal = inNormal.normalized;
			planeDistance = -Vector3.Dot(planeNormal, inPoint);
		}

		/// <summary>True when the ray meets the plane in front of its origin; enter is the distance
		/// along the ray (0 when parallel, negative when the plane is behind).</summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, planeNormal);
			float ndot = -Vector3.Dot(ray.origin, planeNormal) - planeDistance;
			if (Mathf.Abs(vdot) < 1E-06f)
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}

	public struct LayerMask
	{
		// The engine's built-in layers and the game's own layers that src names.
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "Enemys", 8 },
			{ "MainMenuCharacter", 9 },
		};

		private int mask;

		public int value { get { return mask; } set { mask = value; } }

		/// <summary>The layer's index, or -1 for a name that is not a layer, as in the engine.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (layerName != null && layers.TryGetValue(layerName, out layer))
				return layer;
			return -1;
		}
	}
}
