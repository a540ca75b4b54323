/*
 * Stand-in for the engine's 2D physics, kept plain: each fixed step moves the non-kinematic bodies
 * by their velocity and gravity; a falling body stops on top of a solid (non-trigger) collider
 * under it; and OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D go to both objects while two
 * enabled colliders on active objects overlap, one of them a trigger and one with a body. Boxes
 * come from center and size, scaled, without rotation. Colliders on layers set to ignore each other
 * (the project's layer collision matrix, IgnoreLayerCollision) neither meet nor hold each other up.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1;
		public bool isKinematic { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null) {
						return body;
					}
				}
				return null;
			}
		}

		internal virtual Rect Box { get { Vector3 p = transform.position; return new Rect(p.x, p.y, 0, 0); } }

		/// <summary>A disabled collider, or one on an inactive object, is not in the physics world and overlaps nothing.</summary>
		public bool OverlapPoint(Vector2 point)
		{
			if (!Live) {
				return false;
			}
			Rect b = Box;
			return point.x >= b.x && point.x <= b.xMax && point.y >= b.y && point.y <= b.yMax;
		}

		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public Vector2 size { get; set; } = new Vector2(1, 1);

		internal override Rect Box {
			get {
				Vector3 s = transform.lossyScale;
				float sx = Math.Abs(s.x), sy = Math.Abs(s.y);
				Vector3 c = transform.TransformPoint(center);
				// The box ignores the transform's rotation and stays axis-aligned, unlike Unity,
				// where a BoxCollider2D turns with its object.
				return new Rect(c.x - size.x * sx / 2, c.y - size.y * sy / 2, size.x * sx, size.y * sy);
			}
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

		private static HashSet<KeyValuePair<Collider2D, Collider2D>> contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		private static readonly bool[,] ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
		}

		private static bool Overlap(Rect a, Rect b)
		{
			return a.x < b.xMax && b.x < a.xMax && a.y < b.yMax && b.y < a.yMax;
		}

		internal static void Step(float dt)
		{
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) {
				if (c.Live) {
					colliders.Add(c);
				}
			}
			List<Rigidbody2D> owners = colliders.ConvertAll(c => c.attachedRigidbody);
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) {
				if (!body.isKinematic) {
					Move(body, colliders, owners, dt);
				}
			}
			List<Rect> boxes = colliders.ConvertAll(c => c.Box);
			List<int> layers = colliders.ConvertAll(c => c.gameObject.layer);
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++) {
				Collider2D a = colliders[i];
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D b = colliders[j];
					// Only trigger pairs are tracked here; two solid colliders that touch get no
					// OnCollisionEnter2D, OnCollisionStay2D or OnCollisionExit2D, unlike Unity.
					if ((a.isTrigger || b.isTrigger) && ((object)owners[i] != null || (object)owners[j] != null) && (object)owners[i] != owners[j] && !ignored[layers[i], layers[j]] && Overlap(boxes[i], boxes[j])) {
						now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
					}
				}
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in now) {
				Notify(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in contacts) {
				if (!now.Contains(pair)) {
					Notify(pair, "OnTriggerExit2D");
				}
			}
			contacts = now;
		}

		private static void Move(Rigidbody2D body, List<Collider2D> colliders, List<Rigidbody2D> owners, float dt)
		{
			if (!body.gameObject.activeInHierarchy) {
				return;
			}
			Vector2 v = body.velocity + gravity * body.gravityScale * dt;
			Vector3 pos = body.transform.position;
			Vector3 next = pos + (Vector3)(v * dt);
			// Only a falling body is stopped, and only by the top edge of a solid collider below
			// it; sideways and upward moves pass through everything, unlike Unity, which resolves
			// contacts in every direction.
			if (v.y < 0) {
				float lift = float.NegativeInfinity;
				for (int i = 0; i < colliders.Count; i++) {
					if (colliders[i].isTrigger || (object)owners[i] != body) {
						continue;
					}
					Rect box = colliders[i].Box;
					float fall = next.y - pos.y;
					for (int j = 0; j < colliders.Count; j++) {
						if (colliders[j].isTrigger || (object)owners[j] == body || ignored[colliders[i].gameObject.layer, colliders[j].gameObject.layer]) {
							continue;
						}
						Rect o = colliders[j].Box;
						bool across = box.x + (next.x - pos.x) < o.xMax && o.x < box.xMax + (next.x - pos.x);
						if (across && box.y >= o.yMax - 0.001f && box.y + fall < o.yMax) {
							lift = Math.Max(lift, o.yMax - (box.y + fall));
						}
					}
				}
				if (lift > float.NegativeInfinity) {
					next.y += lift;
					v.y = 0;
				}
			}
			body.velocity = v;
			body.transform.position = next;
		}

		private static void Notify(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			Send(pair.Key, pair.Value, message);
			Send(pair.Value, pair.Key, message);
		}

		private static void Send(Collider2D self, Collider2D other, string message)
		{
			if (self.destroyed || !self.gameObject.activeInHierarchy) {
				return;
			}
			Deliver(self.gameObject, other, message);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) {
				Deliver(body.gameObject, other, message);
			}
		}

		private static void Deliver(GameObject go, Collider2D other, string message)
		{
			foreach (Component c in go.components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b != null && b.awoken && !b.destroyed && !(b is Collider2D)) {
					Engine.Send(b, message, other);
				}
			}
		}
	}
}
