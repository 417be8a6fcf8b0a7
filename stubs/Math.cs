// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: its vectors, rotations,
// colours and maths helpers, as far as the game's scripts call them.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude => (float)Math.Sqrt(x * x + y * y);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		// Angles in degrees, applied as Unity does: z first, then x, then y.
		internal static Quaternion Euler(float ex, float ey, float ez)
		{
			double half = Math.PI / 360;
			Quaternion qx = new Quaternion((float)Math.Sin(ex * half), 0, 0, (float)Math.Cos(ex * half));
			Quaternion qy = new Quaternion(0, (float)Math.Sin(ey * half), 0, (float)Math.Cos(ey * half));
			Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(ez * half), (float)Math.Cos(ez * half));
			return qy * qx * qz;
		}

		public Vector3 eulerAngles {
			get {
				double m02 = 2 * (x * z + w * y), m12 = 2 * (y * z - w * x), m22 = 1 - 2 * (x * x + y * y);
				double m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				return new Vector3(Degrees(Math.Asin(Math.Clamp(-m12, -1, 1))), Degrees(Math.Atan2(m02, m22)), Degrees(Math.Atan2(m10, m11)));
			}
		}

		static float Degrees(double radians)
		{
			double degrees = radians * 180 / Math.PI % 360;
			return (float)(degrees < 0 ? degrees + 360 : degrees);
		}

		// Turns this rotation so that its forward (+z) looks along view, its up toward up.
		public void SetLookRotation(Vector3 view, Vector3 up)
		{
			Vector3 f = Normalize(view);
			Vector3 r = Normalize(Cross(up, f));
			Vector3 u = Cross(f, r);
			double trace = r.x + u.y + f.z;
			if (trace > 0) {
				double s = Math.Sqrt(trace + 1) * 2;
				Set(0.25 * s, (u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s);
			} else if (r.x > u.y && r.x > f.z) {
				double s = Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				Set((u.z - f.y) / s, 0.25 * s, (u.x + r.y) / s, (f.x + r.z) / s);
			} else if (u.y > f.z) {
				double s = Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				Set((f.x - r.z) / s, (u.x + r.y) / s, 0.25 * s, (f.y + u.z) / s);
			} else {
				double s = Math.Sqrt(1 + f.z - r.x - u.y) * 2;
				Set((r.y - u.x) / s, (f.x + r.z) / s, (f.y + u.z) / s, 0.25 * s);
			}
		}

		void Set(double w, double x, double y, double z)
		{
			this.w = (float)w;
			this.x = (float)x;
			this.y = (float)y;
			this.z = (float)z;
		}

		static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		static Vector3 Normalize(Vector3 v) => v / (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);

		// Interpolates along the shorter way and normalizes the result.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color32(Color c) => new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));

		static byte Byte(float f) => (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0 until InitState runs, so a run without a seed repeats the same numbers
		/// each time, unlike Unity, which seeds its generator differently on each start.
		/// </summary>
		static System.Random source = new System.Random(0);

		public static void InitState(int seed)
		{
			source = new System.Random(seed);
		}

		/// <summary>
		/// NextDouble stays below 1, so this never returns 1, unlike Unity, whose value can be 1.
		/// </summary>
		public static float value => (float)source.NextDouble();

		// The top is exclusive for whole numbers and inclusive for floats.
		public static int Range(int min, int max) => min < max ? source.Next(min, max) : min;
		public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
	}
}
