// Stand-in for Unity's math types (UnityEngine.Vector2, Vector3, Quaternion, Color, Mathf, Random):
// Unity can't run here. Left-handed, y up, Euler angles applied z, then x, then y, as in Unity.
using System;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public override string ToString() { return string.Format("({0:0.0}, {1:0.0})", x, y); }
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    public static Vector3 back { get { return new Vector3(0, 0, -1); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 down { get { return new Vector3(0, -1, 0); } }
    public static Vector3 right { get { return new Vector3(1, 0, 0); } }
    public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
    public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object o) { return o is Vector3 v && this == v; }
    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
    public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
  }

  public struct Quaternion
  {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      float h = angle * Mathf.Deg2Rad / 2;
      Vector3 a = axis.normalized * (float)Math.Sin(h);
      return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(h));
    }
    public static Quaternion Euler(float x, float y, float z) {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }
    public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
    public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
    public static Vector3 operator *(Quaternion q, Vector3 v) {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }

    // The rotation whose z axis points along forward and whose y axis leans to up.
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
      Vector3 f = forward.normalized;
      // A zero forward gives identity silently here, while Unity also logs a warning that the
      // viewing vector is zero.
      if (f == Vector3.zero) return identity;
      Vector3 r = Vector3.Cross(up, f).normalized;
      if (r == Vector3.zero) r = Vector3.right;
      Vector3 u = Vector3.Cross(f, r);
      float m00 = r.x, m11 = u.y, m22 = f.z, trace = m00 + m11 + m22;
      if (trace > 0) {
        float s = (float)Math.Sqrt(trace + 1) * 2;
        return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
      } else if (m00 > m11 && m00 > m22) {
        float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
        return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
      } else if (m11 > m22) {
        float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
        return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
      } else {
        float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
        return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
      }
    }
    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
      if (dot < 0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
      float wa = 1 - t, wb = t;
      if (dot < 0.9995f) {
        double th = Math.Acos(dot), s = Math.Sin(th);
        wa = (float)(Math.Sin((1 - t) * th) / s);
        wb = (float)(Math.Sin(t * th) / s);
      }
      Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
      float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return n > 0 ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : identity;
    }

    // Degrees from 0 to 360, for the order Euler composes.
    public Vector3 eulerAngles {
      get {
        float sx = Mathf.Clamp(2 * (w * x - y * z), -1, 1);
        double ex = Math.Asin(sx), ey, ez = 0;
        if (Math.Abs(sx) < 0.9999f) {
          ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
          ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
        } else {
          ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
        }
        return new Vector3(Mathf.Repeat((float)ex * Mathf.Rad2Deg, 360), Mathf.Repeat((float)ey * Mathf.Rad2Deg, 360), Mathf.Repeat((float)ez * Mathf.Rad2Deg, 360));
      }
    }
  }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white { get { return new Color(1, 1, 1); } }
    public static Color red { get { return new Color(1, 0, 0); } }
    public static Color black { get { return new Color(0, 0, 0); } }
    public override string ToString() { return string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a); }
  }

  public static class Mathf
  {
    public const float PI = (float)Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
    public static float Abs(float f) { return Math.Abs(f); }
    public static float Round(float f) { return (float)Math.Round(f); }
    public static int RoundToInt(float f) { return (int)Math.Round(f); }
    public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    public static float Clamp01(float v) { return Clamp(v, 0, 1); }
    public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
    public static float DeltaAngle(float current, float target) {
      float d = Repeat(target - current, 360);
      return d > 180 ? d - 360 : d;
    }

    // A critically damped spring towards target that takes about smoothTime to get there; never overshoots.
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
      float dt = Time.deltaTime;
      float omega = 2 / Math.Max(0.0001f, smoothTime), k = omega * dt;
      float decay = 1 / (1 + k + 0.48f * k * k + 0.235f * k * k * k);
      float offset = current - target;
      float push = (currentVelocity + omega * offset) * dt;
      currentVelocity = (currentVelocity - omega * push) * decay;
      float result = target + (offset + push) * decay;
      if (target > current == result > target) {
        result = target;
        currentVelocity = 0;
      }
      return result;
    }
    public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime) {
      return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime);
    }
  }

  public static class Random
  {
    static System.Random rng = new System.Random();
    /// <summary>
    /// A seed gives a repeatable sequence, but it comes from System.Random, so it is not the
    /// sequence Unity produces for the same seed.
    /// </summary>
    public static int seed { set { rng = new System.Random(value); } }
    public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
    /// <summary>
    /// NextDouble is below 1, so max itself is never returned, whereas Unity's float Range includes
    /// max.
    /// </summary>
    public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
  }
}
