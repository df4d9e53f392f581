// Stand-in for the game engine's 2D physics (not the real engine): box colliders, bodies with
// gravity and forces that rest on solid boxes, trigger enter/exit messages and raycasts by layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public struct LayerMask {
    public int value;
    public static implicit operator int (LayerMask m) => m.value;
    public static implicit operator LayerMask (int v) => new LayerMask { value = v };
    /// <summary>
    /// Only "Ground" (8) and "Enemy" (9) are known; any other name gives -1, as Unity does for a
    /// name no layer has.
    /// </summary>
    public static int NameToLayer (string layerName) => layerName == "Ground" ? 8 : layerName == "Enemy" ? 9 : -1;
  }

  public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }

  public class Collider2D : Behaviour {
    public bool isTrigger;
    public Vector2 size = new Vector2 (1, 1);
    public Bounds bounds => new Bounds (transform.position, size);
  }

  public class BoxCollider2D : Collider2D { }

  public class Rigidbody2D : Component {
    public Vector2 velocity;
    public float gravityScale = 1f;
    public RigidbodyConstraints2D constraints;
    public float angularVelocity;
    Vector2 engineForce;

    /// <summary>
    /// The force changes velocity as for a mass of 1, and is used up in the next fixed step; Unity
    /// divides the force by the body's mass.
    /// </summary>
    public void AddForce (Vector2 force) { engineForce += force; }
    /// <summary>
    /// Torque goes straight into angularVelocity, which nothing here turns into rotation, unlike
    /// Unity, where the body turns.
    /// </summary>
    public void AddTorque (float torque) { angularVelocity += torque; }

    internal void Integrate (float dt) {
      velocity += engineForce * dt;
      velocity.y += -9.81f * gravityScale * dt;
      engineForce = new Vector2 ();
      transform.position += (Vector3) (velocity * dt);
    }
  }

  public struct RaycastHit2D {
    public Vector2 point;
    public float distance;
    public Collider2D collider;
    public Transform transform => collider?.transform;
    public static implicit operator bool (RaycastHit2D hit) => hit.collider != null;
  }

  public static class Physics2D {
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();

    internal static void Reset () { touching.Clear (); }
    /// <summary>Bodies never push each other here, so there is nothing to switch off.</summary>
    public static void IgnoreLayerCollision (int layer1, int layer2) { }

    static List<Collider2D> Colliders () => Engine.objects.Where (g => g.activeInHierarchy)
      .SelectMany (g => g.components.OfType<Collider2D> ()).Where (c => c.enabled).ToList ();

    static bool Overlap (Bounds a, Bounds b) =>
      a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

    /// <summary>One fixed step: bodies move and land on solid boxes, then trigger messages go out.</summary>
    internal static void Step () {
      var colliders = Colliders ();
      var solids = colliders.Where (c => !c.isTrigger && c.GetComponent<Rigidbody2D> () == null).ToList ();
      foreach (var body in Engine.objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Rigidbody2D> ()).Where (b => b != null).ToList ()) {
        body.Integrate (Engine.FixedStep);
        var own = body.GetComponent<Collider2D> ();
        if (own == null || own.isTrigger) continue;
        foreach (var solid in solids.Where (s => Overlap (own.bounds, s.bounds))) {
          var p = body.transform.position;
          // A body overlapping a solid box is set on its top whatever side it came from, and only
          // its downward speed is stopped; no collision messages are sent, unlike Unity.
          body.transform.position = new Vector3 (p.x, solid.bounds.max.y + own.size.y / 2, p.z);
          if (body.velocity.y < 0) body.velocity.y = 0;
        }
      }

      var now = new HashSet<(Collider2D, Collider2D)> ();
      for (int i = 0; i < colliders.Count; i++)
        for (int j = i + 1; j < colliders.Count; j++) {
          Collider2D a = colliders[i], b = colliders[j];
          if ((a.isTrigger || b.isTrigger) && Overlap (a.bounds, b.bounds)) now.Add ((a, b));
        }
      var was = touching;
      touching = now;
      foreach (var (a, b) in now.Where (p => !was.Contains (p)).ToList ()) Message ("OnTriggerEnter2D", a, b);
      foreach (var (a, b) in was.Where (p => !now.Contains (p) && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy).ToList ())
        Message ("OnTriggerExit2D", a, b);
    }

    static void Message (string method, Collider2D a, Collider2D b) {
      Engine.Send (a.gameObject, method, b);
      Engine.Send (b.gameObject, method, a);
    }

    /// <summary>The nearest box on the mask's layers along the ray; a start inside a box hits at once.</summary>
    public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance, int layerMask) {
      direction.Normalize ();
      var best = new RaycastHit2D { distance = float.MaxValue };
      foreach (var c in Colliders ().Where (c => (layerMask & (1 << c.gameObject.layer)) != 0)) {
        Bounds box = c.bounds;
        float near = 0, far = distance;
        bool miss = false;
        foreach (var (o, d, lo, hi) in new[] { (origin.x, direction.x, box.min.x, box.max.x), (origin.y, direction.y, box.min.y, box.max.y) }) {
          if (Math.Abs (d) < 1e-6f) { miss |= o < lo || o > hi; continue; }
          float t1 = (lo - o) / d, t2 = (hi - o) / d;
          near = Math.Max (near, Math.Min (t1, t2));
          far = Math.Min (far, Math.Max (t1, t2));
        }
        if (!miss && near <= far && near < best.distance)
          best = new RaycastHit2D { point = origin + direction * near, distance = near, collider = c };
      }
      return best.collider == null ? new RaycastHit2D () : best;
    }
  }
}
