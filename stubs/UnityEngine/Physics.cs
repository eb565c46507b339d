// Stand-in for the Unity engine: 2D colliders and raycasts against box colliders.
using System.Linq;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		public override Bounds bounds {
			get { return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(transform.localScale.x), size.y * Mathf.Abs(transform.localScale.y))); }
		}
	}

	public class EdgeCollider2D : Collider2D { }

	public struct RaycastHit2D {
		public Collider2D collider;
		public float distance;
		public Transform transform { get { return collider ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
	}

	public static class Physics2D {
		/// <summary>The nearest enabled box on an active object of a layer in layerMask; a ray that starts inside a box hits it at 0.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			Vector2 dir = ((Vector3)direction).normalized;
			var hit = new RaycastHit2D();
			// Only box colliders are tested here; Unity's Raycast also hits edge and other 2D
			// colliders.
			foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled && (layerMask & 1 << b.gameObject.layer) != 0)) {
				Bounds b = box.bounds;
				float near = 0, far = distance;
				bool missed = false;
				for (int axis = 0; axis < 2; axis++) {
					float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
					float low = axis == 0 ? b.min.x : b.min.y, high = axis == 0 ? b.max.x : b.max.y;
					if (d == 0) {
						missed |= o < low || o > high;
						continue;
					}
					near = Mathf.Max(near, Mathf.Min((low - o) / d, (high - o) / d));
					far = Mathf.Min(far, Mathf.Max((low - o) / d, (high - o) / d));
				}
				if (!missed && near <= far && (!hit || near < hit.distance)) {
					hit = new RaycastHit2D { collider = box, distance = near };
				}
			}
			return hit;
		}
	}
}
