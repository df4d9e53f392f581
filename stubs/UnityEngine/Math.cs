// Stand-in for the game engine's math types (not the real engine): only what the game calls.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2 (float x, float y) { this.x = x; this.y = y; }
    public static Vector2 up => new Vector2 (0, 1);
    public static Vector2 right => new Vector2 (1, 0);
    public float sqrMagnitude => x * x + y * y;
    public float magnitude => (float) Math.Sqrt (sqrMagnitude);
    public void Normalize () {
      float m = magnitude;
      if (m > 1e-5f) { x /= m; y /= m; } else { x = 0; y = 0; }
    }
    public static Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDelta) {
      Vector2 d = target - current;
      float m = d.magnitude;
      return m <= maxDelta || m == 0 ? target : current + d * (maxDelta / m);
    }
    public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
    public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
    public static Vector2 operator - (Vector2 a) => new Vector2 (-a.x, -a.y);
    public static Vector2 operator * (Vector2 a, float f) => new Vector2 (a.x * f, a.y * f);
    public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
    public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
    public override string ToString () => $"({x:0.##}, {y:0.##})";
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 up => new Vector3 (0, 1, 0);
    public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
    public static Vector3 operator * (Vector3 a, float f) => new Vector3 (a.x * f, a.y * f, a.z * f);
  }

  public struct Vector4 {
    public float x, y, z, w;
    public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
  }

  /// <summary>Only the identity rotation is ever handed in; objects keep their angle in Transform.</summary>
  public struct Quaternion {
    /// <summary>
    /// Here identity is an empty value with no components, unlike Unity, whose identity is (0, 0,
    /// 0, 1); Instantiate ignores the rotation anyway.
    /// </summary>
    public static Quaternion identity => new Quaternion ();
  }

  public struct Color {
    public float r, g, b, a;
    public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red => new Color (1, 0, 0, 1);
    public static Color white => new Color (1, 1, 1, 1);
    public static implicit operator Color (Vector4 v) => new Color (v.x, v.y, v.z, v.w);
    public override string ToString () => $"{r:0.##},{g:0.##},{b:0.##},{a:0.##}";
  }

  public struct Bounds {
    public Vector3 center, size;
    public Bounds (Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    public Vector3 extents => size * 0.5f;
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
  }
}
