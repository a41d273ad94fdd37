// Stand-in for the Unity engine: vectors, quaternions, Mathf, Rect, Keyframe and AnimationCurve, Random.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public Vector2 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		// As Unity: == is approximate, Equals is exact (so dictionary keys work).
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object other) { return other is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public void Normalize() { this = normalized; }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		// The unsigned angle in degrees, 0 when either vector is (almost) zero.
		public static float Angle(Vector3 from, Vector3 to)
		{
			double d = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
			if (d < 1e-15)
				return 0f;
			double c = Math.Clamp(Dot(from, to) / d, -1.0, 1.0);
			return (float)(Math.Acos(c) * (180.0 / Math.PI));
		}
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double m = axis.magnitude;
			if (m < 1e-6)
				return identity;
			double h = angle * Math.PI / 360.0, s = Math.Sin(h) / m;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
		}

		// Unity's order: rotates about z first, then x, then y (all about world axes).
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix R = Ry * Rx * Rz: m12 = -sin x, m02/m22 give y, m10/m11 give z.
				double m12 = 2.0 * ((double)y * z - (double)w * x);
				double ax, ay, az;
				if (Math.Abs(m12) < 0.999999)
				{
					ax = Math.Asin(-m12);
					ay = Math.Atan2(2.0 * ((double)x * z + (double)w * y), 1.0 - 2.0 * ((double)x * x + (double)y * y));
					az = Math.Atan2(2.0 * ((double)x * y + (double)w * z), 1.0 - 2.0 * ((double)x * x + (double)z * z));
				}
				else
				{
					// Gimbal lock: put the whole turn into y.
					ax = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
					ay = Math.Atan2(-2.0 * ((double)x * z - (double)w * y), 1.0 - 2.0 * ((double)y * y + (double)z * z));
					az = 0.0;
				}
				return new Vector3(Degrees360(ax), Degrees360(ay), Degrees360(az));
			}
		}

		static float Degrees360(double radians)
		{
			float d = (float)(radians * (180.0 / Math.PI)) % 360f;
			if (d < 0f)
				d += 360f;
			return d >= 360f ? d - 360f : d;
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 axis = Vector3.Cross(from, to);
			float angle = Vector3.Angle(from, to);
			if (axis.sqrMagnitude < 1e-12f)
			{
				if (Vector3.Dot(from, to) >= 0f)
					return identity;
				// Opposite: half a turn about any axis perpendicular to from.
				axis = Vector3.Cross(from, Vector3.right);
				if (axis.sqrMagnitude < 1e-12f)
					axis = Vector3.Cross(from, Vector3.up);
				angle = 180f;
			}
			return AngleAxis(angle, axis);
		}

		// A rotation whose forward (z) is along forward and whose up (y) is as close to upwards as it can be.
		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0f)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f)
				return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Matrix columns r, u, f to quaternion.
			double m00 = r.x, m11 = u.y, m22 = f.z, trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2;
				qw = 0.25 * s; qx = (u.z - f.y) / s; qy = (f.x - r.z) / s; qz = (r.y - u.x) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				qw = (u.z - f.y) / s; qx = 0.25 * s; qy = (u.x + r.y) / s; qz = (f.x + r.z) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				qw = (f.x - r.z) / s; qx = (u.x + r.y) / s; qy = 0.25 * s; qz = (f.y + u.z) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				qw = (r.y - u.x) / s; qx = (f.x + r.z) / s; qy = (f.y + u.z) / s; qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(q×v) + 2 q×(q×v), with q the vector part.
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object other) { return other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Infinity = float.PositiveInfinity;
		public static readonly float Epsilon = float.Epsilon;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
	}

	public struct Rect
	{
		float m_X, m_Y, m_Width, m_Height;

		public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }

		public float x { get { return m_X; } set { m_X = value; } }
		public float y { get { return m_Y; } set { m_Y = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		// Setting a min keeps the max where it is, as Unity does.
		public float xMin { get { return m_X; } set { float max = xMax; m_X = value; m_Width = max - m_X; } }
		public float yMin { get { return m_Y; } set { float max = yMax; m_Y = value; m_Height = max - m_Y; } }
		public float xMax { get { return m_X + m_Width; } set { m_Width = value - m_X; } }
		public float yMax { get { return m_Y + m_Height; } set { m_Height = value - m_Y; } }
		public Vector2 center { get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height);
		}
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		Keyframe[] m_Keys;

		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		// Cubic Hermite between the two keys around time (the left key's out tangent and the right
		// key's in tangent, as slopes), held at the end values outside the keys.
		public float Evaluate(float time)
		{
			int n = m_Keys.Length;
			if (n == 0)
				return 0f;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[n - 1].time)
				return m_Keys[n - 1].value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
				+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
		}
	}

	// Seedable (the host seeds it through InitState in EngineHost.Reset), so runs repeat.
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// A number from 0 to 1, both ends included.
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
		}
	}
}
