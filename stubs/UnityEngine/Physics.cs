// Stand-in for the game engine's physics, kept plain: spheres and axis-aligned boxes, gravity,
// spheres resting on a static box with friction, elastic sphere contacts with OnCollisionEnter,
// impulses, and ray and sphere casts. Angular motion is not simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Impulse
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		bool kinematic;

		/// <summary>A kinematic body is moved only by its transform; making it so stops its motion.</summary>
		public bool isKinematic {
			get { return kinematic; }
			set {
				kinematic = value;
				if (value) velocity = angularVelocity = Vector3.zero;
			}
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
	}

	public class Collider : Component
	{
		/// <summary>A body that physics moves: not kinematic and not static.</summary>
		internal bool moves { get { Rigidbody b = rigidbody; return b != null && !b.isKinematic; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float worldRadius { get { return radius * Math.Abs(transform.localScale.x); } }
	}

	public class BoxCollider : Collider
	{
		internal Vector3 min { get { return transform.position - transform.localScale * 0.5f; } }
		internal Vector3 max { get { return transform.position + transform.localScale * 0.5f; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float friction = 2f;
		const float restSpeed = 0.05f;
		static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

		internal static void Step(float dt)
		{
			var spheres = new List<SphereCollider>(Engine.FindAll<SphereCollider>());
			var boxes = new List<BoxCollider>();
			foreach (BoxCollider box in Engine.FindAll<BoxCollider>()) {
				if (box.rigidbody == null) boxes.Add(box);
			}

			foreach (SphereCollider s in spheres) {
				if (!s.moves) continue;
				Rigidbody body = s.rigidbody;
				if (body.useGravity) body.velocity += gravity * dt;
				s.transform.position += body.velocity * dt;
				foreach (BoxCollider box in boxes) Rest(s, body, box, dt);
			}

			var now = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < spheres.Count; i++) {
				for (int j = i + 1; j < spheres.Count; j++) {
					SphereCollider a = spheres[i], b = spheres[j];
					if ((!a.moves && !b.moves) || !Contact(a, b)) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) Enter(a, b);
				}
			}
			touching = now;
		}

		/// <summary>
		/// A sphere over the box's x/z extent and not below its top rests on it and slows by friction.
		/// </summary>
		static void Rest(SphereCollider s, Rigidbody body, BoxCollider box, float dt)
		{
			Vector3 p = s.transform.position, min = box.min, max = box.max;
			float r = s.worldRadius;
			if (p.x < min.x || p.x > max.x || p.z < min.z || p.z > max.z) return;
			if (p.y < max.y || p.y > max.y + r) return;
			p.y = max.y + r;
			s.transform.position = p;
			Vector3 v = body.velocity;
			if (v.y < 0) v.y = 0;
			float speed = v.magnitude;
			float slowed = speed - friction * dt;
			v = slowed < restSpeed ? Vector3.zero : v * (slowed / speed);
			body.velocity = v;
		}

		/// <summary>
		/// Overlapping spheres are pushed apart; closing in, they bounce elastically along the line
		/// between their centres. Kinematic and static spheres do not move.
		/// </summary>
		static bool Contact(SphereCollider a, SphereCollider b)
		{
			Vector3 d = b.transform.position - a.transform.position;
			float dist = d.magnitude, reach = a.worldRadius + b.worldRadius;
			if (dist >= reach || dist < 1e-6f) return false;
			Vector3 n = d / dist;
			float ia = a.moves ? 1f / a.rigidbody.mass : 0f;
			float ib = b.moves ? 1f / b.rigidbody.mass : 0f;
			Vector3 va = a.moves ? a.rigidbody.velocity : Vector3.zero;
			Vector3 vb = b.moves ? b.rigidbody.velocity : Vector3.zero;
			float closing = Vector3.Dot(vb - va, n);
			if (closing < 0) {
				float impulse = -2f * closing / (ia + ib);
				if (a.moves) a.rigidbody.velocity = va - n * (impulse * ia);
				if (b.moves) b.rigidbody.velocity = vb + n * (impulse * ib);
			}
			float push = (reach - dist) / (ia + ib);
			if (a.moves) a.transform.position -= n * (push * ia);
			if (b.moves) b.transform.position += n * (push * ib);
			return true;
		}

		static void Enter(SphereCollider a, SphereCollider b)
		{
			Vector3 d = (b.transform.position - a.transform.position).normalized;
			var contact = new ContactPoint { point = a.transform.position + d * a.worldRadius };
			Engine.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { contact } });
			Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { contact } });
		}

		/// <summary>The nearest sphere or box that the ray meets.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Engine.FindAll<Collider>()) {
				float t = Enter(ray, c, 0f, float.MaxValue);
				if (t >= 0 && t < hit.distance) hit = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
			}
			return hit.collider != null;
		}

		/// <summary>Every collider that a sphere of this radius touches when swept along the ray.</summary>
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Engine.FindAll<Collider>()) {
				float t = Enter(ray, c, radius, distance);
				if (t >= 0 && t <= distance) hits.Add(new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) });
			}
			return hits.ToArray();
		}

		/// <summary>How far along the ray a sphere of radius `grow` first touches the collider; -1 for never.</summary>
		static float Enter(Ray ray, Collider c, float grow, float limit)
		{
			var sphere = c as SphereCollider;
			if (sphere != null) {
				float r = sphere.worldRadius + grow;
				Vector3 to = sphere.transform.position - ray.origin;
				float along = Vector3.Dot(to, ray.direction);
				float across = to.sqrMagnitude - along * along;
				if (across > r * r) return -1;
				float t = along - (float)Math.Sqrt(r * r - across);
				if (t < 0) t = along + (float)Math.Sqrt(r * r - across) >= 0 ? 0 : -1;
				return t <= limit ? t : -1;
			}
			var box = c as BoxCollider;
			if (box == null) return -1;
			Vector3 min = box.min - Vector3.one * grow, max = box.max + Vector3.one * grow;
			float near = 0, far = limit;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return -1;
			}
			return near;
		}
	}
}
