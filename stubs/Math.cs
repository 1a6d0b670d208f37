// Stand-in for the Unity engine's math and time types (UnityEngine): vectors, rotations, Mathf,
// Random and Time, with only the members that src/ and host/ call.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0f) { }

		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>Degrees about z, then x, then y, as in Unity.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(new Vector3(0f, 1f, 0f), y) * Axis(new Vector3(1f, 0f, 0f), x) * Axis(new Vector3(0f, 0f, 1f), z);
		}

		static Quaternion Axis(Vector3 axis, float degrees) {
			float half = degrees * (float)Math.PI / 360f, s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public static class Mathf {
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		/// <summary>Halves go to the even number, as in Unity.</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Sign(float f) { return f < 0 ? -1f : 1f; }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		/// <summary>The max is left out; with min above max the value lies between the two.</summary>
		public static int Range(int min, int max) {
			if (min == max) return min;
			return min < max ? random.Next(min, max) : min - random.Next(min - max);
		}

		public static float Range(float min, float max) { return min + (max - min) * (float)random.NextDouble(); }
	}

	/// <summary>Game time: it stands still at timeScale 0 and runs double at 2.</summary>
	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
	}
}
