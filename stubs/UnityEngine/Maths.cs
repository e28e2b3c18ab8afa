// Stand-in for the Unity engine (UnityEngine): its maths types, for real, with the members the project calls.
using System;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x:0.00}, {y:0.00})";
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
  }

  public struct Quaternion
  {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Unity's order: z first, then x, then y
    public static Quaternion Euler(float ex, float ey, float ez)
    {
      Quaternion qx = Axis(ex, 1, 0, 0), qy = Axis(ey, 0, 1, 0), qz = Axis(ez, 0, 0, 1);
      return qy * qx * qz;
    }
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    static Quaternion Axis(float degrees, float ax, float ay, float az)
    {
      float h = degrees * Mathf.Deg2Rad / 2, s = MathF.Sin(h);
      return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(h));
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public Vector3 eulerAngles
    {
      get
      {
        float m12 = 2 * (y * z - w * x), m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
        float m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
        float ex = MathF.Asin(Math.Clamp(-m12, -1f, 1f)), ey = MathF.Atan2(m02, m22), ez = MathF.Atan2(m10, m11);
        return new Vector3(Angle(ex), Angle(ey), Angle(ez));
      }
    }
    static float Angle(float radians) => (radians * Mathf.Rad2Deg + 360f) % 360f;

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
      return new Vector3(r.x, r.y, r.z);
    }
  }

  public struct Color : IEquatable<Color>
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1);
    public static Color clear => new Color(0, 0, 0, 0);
    public static Color operator +(Color p, Color q) => new Color(p.r + q.r, p.g + q.g, p.b + q.b, p.a + q.a);
    public static Color operator -(Color p, Color q) => new Color(p.r - q.r, p.g - q.g, p.b - q.b, p.a - q.a);
    public static Color operator *(Color p, float d) => new Color(p.r * d, p.g * d, p.b * d, p.a * d);
    /// <summary>
    /// Compares all four channels exactly; Unity's Color == treats colours that differ by a tiny
    /// amount as equal, so results of arithmetic can compare unequal here where Unity calls them
    /// equal.
    /// </summary>
    public static bool operator ==(Color p, Color q) => p.Equals(q);
    public static bool operator !=(Color p, Color q) => !p.Equals(q);
    public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
    public override bool Equals(object o) => o is Color c && Equals(c);
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";

    public static void RGBToHSV(Color c, out float h, out float s, out float v)
    {
      float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b)), d = max - min;
      v = max;
      s = max == 0 ? 0 : d / max;
      if (d == 0) h = 0;
      else if (max == c.r) h = ((c.g - c.b) / d + 6) % 6 / 6;
      else if (max == c.g) h = ((c.b - c.r) / d + 2) / 6;
      else h = ((c.r - c.g) / d + 4) / 6;
    }

    public static Color HSVToRGB(float h, float s, float v)
    {
      // Clamps v to 0..1, where Unity's three-argument HSVToRGB leaves it unclamped (its hdr
      // default), so a brightness above 1 gives a dimmer colour here than in Unity.
      v = Mathf.Clamp01(v);
      float f = h * 6 % 6, c = v * s, x = c * (1 - Math.Abs(f % 2 - 1)), m = v - c;
      int i = (int)f;
      float r = i == 0 || i == 5 ? c : i == 1 || i == 4 ? x : 0;
      float g = i == 1 || i == 2 ? c : i == 0 || i == 3 ? x : 0;
      float b = i == 3 || i == 4 ? c : i == 2 || i == 5 ? x : 0;
      return new Color(r + m, g + m, b + m);
    }
  }

  public struct Color32
  {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
  }

  public struct Rect
  {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }

  public static class Mathf
  {
    public const float Deg2Rad = MathF.PI / 180f;
    public const float Rad2Deg = 180f / MathF.PI;
    public static float Tan(float f) => MathF.Tan(f);
    public static float Atan(float f) => MathF.Atan(f);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Abs(float f) => Math.Abs(f);
    public static float Sign(float f) => f >= 0 ? 1f : -1f;
    public static float Min(float a, float b) => Math.Min(a, b);
    public static int Min(int a, int b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static int RoundToInt(float f) => (int)Math.Round(f);
  }

  public static class Random
  {
    static readonly System.Random generator = new System.Random();
    /// <summary>
    /// NextDouble never returns 1, so value stays below 1 and the float Range stays below max,
    /// while Unity's value and float Range can reach their upper end.
    /// </summary>
    public static float value => (float)generator.NextDouble();
    public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    public static float Range(float min, float max) => min + (max - min) * value;
  }
}
