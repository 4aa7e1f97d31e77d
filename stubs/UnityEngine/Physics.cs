// Stand-in for the Unity engine: cameras, pointer picking and the rigid body of the die.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
		public Vector3 point;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public class PhysicMaterial
	{
		public float bounciness;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public PhysicMaterial material = new PhysicMaterial();
		internal override void OnCopied() { material = new PhysicMaterial { bounciness = material.bounciness }; }
	}

	public class CapsuleCollider : Collider { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.GetComponent<Camera>() is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 screenPoint) => new Ray(transform.position, transform.rotation * Vector3.forward);
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>Hits the object under the pointer when it is active and its collider is enabled.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			GameObject go = Host.pointer;
			if (go == null || !go.activeInHierarchy) return false;
			Collider c = go.GetComponent<Collider>();
			if (c == null || !c.enabled) return false;
			hitInfo = new RaycastHit { transform = go.transform, collider = c, point = go.transform.position };
			return true;
		}
	}

	/// <summary>
	/// Falls under gravity to the height it was built at and bounces there with its collider's
	/// bounciness; each hit sends OnCollisionEnter and picks up a random spin. A slow hit puts it to rest.
	/// </summary>
	public class Rigidbody : Component
	{
		const float FixedStep = 0.02f, RestSpeed = 0.5f;
		public float mass = 1f;
		public float maxAngularVelocity = 7f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		bool m_sleeping = true, m_hasFloor;
		float m_floor;

		internal override void OnAdded() { Host.s_bodies.Add(this); }

		public Vector3 position { get => transform.position; set => transform.position = value; }

		public void WakeUp() { m_sleeping = false; }
		public void MovePosition(Vector3 target) { WakeUp(); position = target; }

		/// <summary>A force over one fixed step changes the velocity at once.</summary>
		public void AddForce(Vector3 force) { WakeUp(); velocity += force * (FixedStep / mass); }

		public void AddRelativeTorque(Vector3 torque)
		{
			WakeUp();
			angularVelocity += transform.rotation * torque * (FixedStep / mass);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}

		internal void Step(float dt)
		{
			if (!m_hasFloor) { m_hasFloor = true; m_floor = position.y; }
			if (m_sleeping || dt <= 0) return;
			velocity += Physics.gravity * dt;
			position += velocity * dt;
			float spin = angularVelocity.magnitude;
			if (spin > 0) transform.rotation = Quaternion.AngleAxis(spin * dt * 180f / (float)Math.PI, angularVelocity) * transform.rotation;
			if (position.y > m_floor || velocity.y >= 0) return;

			Vector3 p = position;
			position = new Vector3(p.x, m_floor, p.z);
			float impact = -velocity.y;
			if (impact < RestSpeed)
			{
				velocity = angularVelocity = Vector3.zero;
				m_sleeping = true;
			}
			else
			{
				Collider c = GetComponent<Collider>();
				velocity = new Vector3(velocity.x, impact * (c != null ? c.material.bounciness : 0f), velocity.z);
				angularVelocity = Random.onUnitSphere * Math.Min(impact * Random.Range(0.5f, 1.5f), maxAngularVelocity);
			}
			var hit = new Collision
			{
				relativeVelocity = new Vector3(0, impact, 0),
				contacts = new[] { new ContactPoint { point = position, normal = Vector3.up } }
			};
			gameObject.SendMessage("OnCollisionEnter", hit);
		}
	}
}
