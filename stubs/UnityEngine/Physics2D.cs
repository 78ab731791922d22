// Stand-in for Unity's 2D physics, as far as the game uses it: trigger colliders (circles and
// boxes) and Rigidbody2D as the body the colliders below it belong to. Once a frame every pair of
// active colliders, one of them a trigger, whose world shapes overlap is touching:
// OnTriggerStay2D(other) goes to the scripts on each collider's GameObject and, when the collider
// belongs to a Rigidbody2D on an ancestor, to that ancestor's scripts too. A pair that stops
// touching for any reason (apart, inactive, destroyed) gets OnTriggerExit2D once.
// Box against box is not checked: the game's only boxes are the sun's light, all on one body.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Component
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	/// <summary>A marker: the colliders on its object and below it move as one body.</summary>
	public class Rigidbody2D : Component
	{
	}

	/// <summary>
	/// The trigger pass EngineHost.step runs once a frame.
	/// </summary>
	internal static class Physics2D
	{
		/// <summary>A collider's shape in world space: a circle, or a rectangle with unit axes and half sizes.</summary>
		struct Shape
		{
			public Collider2D collider;
			public Rigidbody2D body;
			public bool circle;
			public Vector3 center;
			public float radius;
			public Vector3 axisX, axisY;
			public float halfX, halfY;
		}

		/// <summary>Two touching colliders and the bodies they belonged to then.</summary>
		struct Contact
		{
			public Shape a, b;
		}

		static List<Contact> touching = new List<Contact>();

		internal static void reset()
		{
			touching.Clear();
		}

		internal static void simulate()
		{
			var shapes = new List<Shape>();
			foreach (GameObject go in EngineHost.sceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.componentList()) {
					Collider2D collider = c as Collider2D;
					Shape s;
					if (collider != null && shapeOf(collider, out s)) shapes.Add(s);
				}
			}

			var now = new List<Contact>();
			var nowPairs = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < shapes.Count; i++) {
				for (int j = i + 1; j < shapes.Count; j++) {
					Shape a = shapes[i], b = shapes[j];
					if (!a.collider.isTrigger && !b.collider.isTrigger) continue;
					if (ReferenceEquals(a.collider.gameObject, b.collider.gameObject)) continue;
					if (!ReferenceEquals(a.body, null) && ReferenceEquals(a.body, b.body)) continue;
					if (!overlap(a, b)) continue;
					now.Add(new Contact { a = a, b = b });
					nowPairs.Add((a.collider, b.collider));
				}
			}

			List<Contact> before = touching;
			touching = now;
			// Exits first, so a collider that leaves one shape of a body while still in another ends touching it.
			foreach (Contact c in before) {
				if (!nowPairs.Contains((c.a.collider, c.b.collider)) && !nowPairs.Contains((c.b.collider, c.a.collider))) {
					send(c, "OnTriggerExit2D");
				}
			}
			foreach (Contact c in now) send(c, "OnTriggerStay2D");
		}

		static bool shapeOf(Collider2D collider, out Shape s)
		{
			Transform t = collider.transform;
			s = new Shape();
			s.collider = collider;
			s.body = bodyOf(collider);
			s.center = t.transformPoint(collider.offset);
			CircleCollider2D circle = collider as CircleCollider2D;
			if (circle != null) {
				Vector3 scale = t.lossyScale;
				s.circle = true;
				s.radius = circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
				return s.radius > 0f;
			}
			BoxCollider2D box = collider as BoxCollider2D;
			if (box == null) return false;
			Vector3 u = t.transformVector(new Vector3(box.size.x / 2f, 0f, 0f));
			Vector3 v = t.transformVector(new Vector3(0f, box.size.y / 2f, 0f));
			s.halfX = length(u);
			s.halfY = length(v);
			if (s.halfX <= 0f || s.halfY <= 0f) return false;   // scaled flat: nothing to touch
			s.axisX = u / s.halfX;
			s.axisY = v / s.halfY;
			return true;
		}

		/// <summary>The Rigidbody2D on the collider's object or, failing that, the nearest ancestor's.</summary>
		static Rigidbody2D bodyOf(Collider2D collider)
		{
			for (Transform t = collider.transform; !ReferenceEquals(t, null); t = t.parent) {
				Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
				if (!ReferenceEquals(body, null)) return body;
			}
			return null;
		}

		static bool overlap(Shape a, Shape b)
		{
			if (a.circle && b.circle) {
				float r = a.radius + b.radius;
				return squared(a.center - b.center) < r * r;
			}
			if (a.circle) return boxCircle(b, a);
			if (b.circle) return boxCircle(a, b);
			return false;
		}

		static bool boxCircle(Shape box, Shape circle)
		{
			Vector3 d = circle.center - box.center;
			float x = dot(d, box.axisX);
			float y = dot(d, box.axisY);
			float nearX = Math.Max(-box.halfX, Math.Min(box.halfX, x));
			float nearY = Math.Max(-box.halfY, Math.Min(box.halfY, y));
			float dx = x - nearX, dy = y - nearY;
			return dx * dx + dy * dy < circle.radius * circle.radius;
		}

		static float dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y;
		}

		static float squared(Vector3 v)
		{
			return v.x * v.x + v.y * v.y;
		}

		static float length(Vector3 v)
		{
			return (float)Math.Sqrt(squared(v));
		}

		static void send(Contact c, string message)
		{
			sendTo(c.a, c.b.collider, message);
			sendTo(c.b, c.a.collider, message);
		}

		/// <summary>The message to the scripts of the collider's object and of its body's object, if another.</summary>
		static void sendTo(Shape s, Collider2D other, string message)
		{
			var scripts = new List<MonoBehaviour>();
			addScripts(s.collider.gameObject, scripts);
			if (!ReferenceEquals(s.body, null) && !ReferenceEquals(s.body.gameObject, s.collider.gameObject)) {
				addScripts(s.body.gameObject, scripts);
			}
			foreach (MonoBehaviour script in scripts) {
				if (!script.destroyed) Messages.send(script, message, other);
			}
		}

		static void addScripts(GameObject go, List<MonoBehaviour> scripts)
		{
			if (go.destroyed) return;
			foreach (Component c in go.componentList()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script != null) scripts.Add(script);
			}
		}
	}
}
