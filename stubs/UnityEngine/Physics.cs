// Stand-in for the Unity engine: Camera (screen to world), Ray, RaycastHit, Collider, BoxCollider and Physics raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 origin { get; }
		public Vector3 direction { get; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	public class Collider : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField]
		Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// The ray's entry into the box (centred on the transform, oriented, scaled and placed by it), or
		// false when it misses or starts inside.
		internal bool Hit(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			// Both points go through the full inverse transform (scale included), so a ray parameter
			// in local space is the same world distance along the normalized world ray.
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float[] lo = { o.x, o.y, o.z }, ld = { d.x, d.y, d.z };
			float[] max = { m_Size.x / 2f, m_Size.y / 2f, m_Size.z / 2f };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-12f)
				{
					if (lo[i] < -max[i] || lo[i] > max[i])
						return false;
					continue;
				}
				float t1 = (-max[i] - lo[i]) / ld[i], t2 = (max[i] - lo[i]) / ld[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || near < 0f)
				return false;
			hit.point = ray.GetPoint(near);
			hit.distance = near;
			hit.collider = this;
			return true;
		}
	}

	public static class Physics
	{
		// The nearest hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in Cast(ray))
			{
				if (!found || h.distance < hitInfo.distance)
					hitInfo = h;
				found = true;
			}
			return found;
		}

		// Every hit, in no particular order.
		public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray).ToArray(); }

		// Against every enabled BoxCollider on an active GameObject.
		static List<RaycastHit> Cast(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				BoxCollider box = (BoxCollider)o;
				RaycastHit hit;
				if (box.enabled && box.gameObject.activeInHierarchy && box.Hit(ray, out hit))
					hits.Add(hit);
			}
			return hits;
		}
	}

	// Looks along its transform's forward (z) axis; the screen is Screen.width x Screen.height pixels
	// with (0,0) at the bottom left. Position and rotation of the transform count, its scale does not.
	public sealed class Camera : Behaviour
	{
		[SerializeField]
		bool m_Orthographic;
		[SerializeField]
		float m_OrthographicSize = 5f;
		[SerializeField]
		float m_FieldOfView = 60f;
		[SerializeField]
		float m_NearClipPlane = 0.3f;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		// Half the view's height in world units.
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		// The vertical view angle in degrees.
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		// The screen's.
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// The first enabled camera on an active GameObject tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		// Camera-local x and y of a screen point at distance 1 (perspective) or at any distance (orthographic).
		Vector2 ViewOffset(Vector3 screen)
		{
			float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
			float half = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector2(nx * half * aspect, ny * half);
		}

		Vector3 Local(Vector2 offset, float z)
		{
			return m_Orthographic ? new Vector3(offset.x, offset.y, z) : new Vector3(offset.x * z, offset.y * z, z);
		}

		// A ray from the near clip plane through the screen point.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector2 v = ViewOffset(pos);
			Quaternion rot = transform.rotation;
			Vector3 origin = transform.position + rot * Local(v, m_NearClipPlane);
			Vector3 dir = m_Orthographic ? rot * Vector3.forward : rot * new Vector3(v.x, v.y, 1f);
			return new Ray(origin, dir);
		}
	}
}
