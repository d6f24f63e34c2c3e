// Stand-in for the Unity engine (UnityEngine.dll): plain physics on axis-aligned bounds, as far as the game's
// scripts call it. Raycasts, a character controller with ground, triggers and hits; no rigid body solver.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Every collider is treated as the axis-aligned box that encloses its rotated and scaled local
	/// bounds, and raycasts and character moves test those boxes against the enabled colliders of
	/// active objects, which Physics.Colliders gathers anew on each call.
	/// </summary>
	internal struct Bounds {
		internal Vector3 min, max;

		internal bool Contains(Vector3 p) {
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}
		internal bool OverlapsXZ(Bounds b) { return min.x < b.max.x && b.min.x < max.x && min.z < b.max.z && b.min.z < max.z; }
		internal bool Overlaps(Bounds b) { return OverlapsXZ(b) && min.y < b.max.y && b.min.y < max.y; }

		// distance along a normalized ray to the box, by slabs
		internal bool IntersectRay(Vector3 origin, Vector3 direction, out float distance) {
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			float near = 0, far = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-7f) {
					if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		internal abstract Bounds LocalBounds { get; }

		internal Bounds bounds {
			get {
				Bounds local = LocalBounds, world = new Bounds { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
					Vector3 p = transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, corner);
					world.min = Vector3.Min(world.min, p);
					world.max = Vector3.Max(world.max, p);
				}
				return world;
			}
		}
	}

	public class BoxCollider : Collider {
		internal override Bounds LocalBounds { get { return new Bounds { min = Vector3.one * -0.5f, max = Vector3.one * 0.5f }; } }
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		/// <summary>
		/// Uses only the mesh's bounding box, so rays and moves meet that box rather than the
		/// mesh's triangles as in Unity.
		/// </summary>
		internal override Bounds LocalBounds { get { return sharedMesh.bounds; } }
	}

	public class CharacterController : Collider {
		public Vector3 center;
		public float height = 2, radius = 0.5f, stepOffset = 0.3f;
		[NonSerialized] bool grounded;
		[NonSerialized] List<Collider> triggersInside = new List<Collider>();
		public bool isGrounded { get { return grounded; } }

		/// <summary>
		/// The capsule is a box of radius by height here, so its corners collide where Unity's
		/// rounded capsule would pass.
		/// </summary>
		internal override Bounds LocalBounds {
			get { Vector3 half = new Vector3(radius, height / 2, radius); return new Bounds { min = center - half, max = center + half }; }
		}

		// moves across, stopped by solid colliders; then down or up onto the highest top under it; then triggers
		public void Move(Vector3 motion) {
			List<Collider> others = Physics.Colliders().FindAll(c => c != this);
			Vector3 start = transform.position;
			transform.position = start + new Vector3(motion.x, 0, motion.z);
			Bounds me = bounds;
			Collider wall = others.Find(c => !c.isTrigger && me.Overlaps(c.bounds) && c.bounds.max.y > me.min.y + stepOffset);
			// Any wall cancels the whole sideways motion, whereas Unity slides the controller
			// along the wall.
			if (wall != null) {
				transform.position = start;
				Hit(wall);
				me = bounds;
			}
			Collider ground = null;
			float top = 0, bottom = me.min.y;
			if (motion.y <= 0) {
				foreach (Collider c in others) {
					Bounds b = c.bounds;
					if (!c.isTrigger && b.OverlapsXZ(me) && b.max.y <= bottom + stepOffset && b.max.y >= bottom + motion.y && (ground == null || b.max.y > top)) {
						ground = c;
						top = b.max.y;
					}
				}
			}
			transform.position += Vector3.up * (ground != null ? top - bottom : motion.y);
			grounded = ground != null;
			if (grounded) Hit(ground);
			me = bounds;
			foreach (Collider c in others.FindAll(c => c.isTrigger)) {
				if (!me.Overlaps(c.bounds)) {
					// Leaving a trigger sends no OnTriggerExit here, which Unity would send.
					triggersInside.Remove(c);
				} else if (!triggersInside.Contains(c)) {
					triggersInside.Add(c);
					Engine.SendAll(c.gameObject, "OnTriggerEnter", this);
					Engine.SendAll(gameObject, "OnTriggerEnter", c);
				}
			}
		}

		void Hit(Collider other) {
			Engine.SendAll(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = other });
		}
	}

	public class ControllerColliderHit {
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public enum ForceMode { Impulse, VelocityChange }

	public class Rigidbody : Component {
		internal Vector3 velocity;
		// a mass of 1: an impulse and a change of velocity add the same
		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics {
		internal static List<Collider> Colliders() {
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.active) continue;
				foreach (Component c in go.components) {
					Collider collider = c as Collider;
					if (collider != null && collider.enabled) found.Add(collider);
				}
			}
			return found;
		}

		// the nearest enabled collider in the mask, leaving out those that hold the ray's start
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit { distance = distance };
			foreach (Collider c in Colliders()) {
				Bounds b = c.bounds;
				float d;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && !b.Contains(origin) && b.IntersectRay(origin, direction.normalized, out d) && d <= hitInfo.distance) {
					hitInfo.collider = c;
					hitInfo.distance = d;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
