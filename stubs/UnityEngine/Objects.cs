// Stand-in for the game engine's object model (not the real engine): objects, components,
// transforms, behaviours and Instantiate, as far as the game and its host use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    public string name;

    /// <summary>
    /// The rotation argument is ignored and the copy's angle is always reset to 0, whereas Unity
    /// applies the given rotation.
    /// </summary>
    public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
      GameObject source = original as GameObject ?? ((Component) (object) original).gameObject;
      var map = new Dictionary<Object, Object> ();
      GameObject copy = Clone (source, map);
      foreach (var pair in map.Where (p => p.Key is Component))
        CopyFields (pair.Key, pair.Value, map);
      copy.name = source.name + "(Clone)";
      copy.transform.position = position;
      copy.transform.angle = 0;
      return (T) map[original];
    }

    static GameObject Clone (GameObject source, Dictionary<Object, Object> map) {
      var copy = new GameObject (source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
      map[source] = copy;
      map[source.transform] = copy.transform;
      foreach (Component c in source.components.Skip (1))
        map[c] = copy.AddComponent (c.GetType ());
      foreach (Transform child in source.transform)
        Clone (child.gameObject, map).transform.SetParent (copy.transform);
      return copy;
    }

    // Public fields of the game's behaviours and every field of the engine's own holders are
    // copied; references into the original's own parts point at the copy's parts.
    static void CopyFields (Object from, Object to, Dictionary<Object, Object> map) {
      for (System.Type t = from.GetType (); t != typeof (Component); t = t.BaseType) {
        bool engine = t.Assembly == typeof (Object).Assembly;
        foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (f.IsPublic || engine && !f.Name.StartsWith ("engine"))
            f.SetValue (to, Remap (f.GetValue (from), map));
        }
      }
    }

    static object Remap (object value, Dictionary<Object, Object> map) {
      if (value is Object o && map.TryGetValue (o, out Object mine)) return mine;
      if (value is IList list && value.GetType ().IsGenericType) {
        var copy = (IList) Activator.CreateInstance (value.GetType ());
        foreach (object item in list) copy.Add (Remap (item, map));
        return copy;
      }
      return value;
    }
  }

  public class GameObject : Object {
    internal readonly List<Component> components = new List<Component> ();
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; internal set; } = true;

    public GameObject (string name) {
      this.name = name;
      AddComponent (typeof (Transform));
      Engine.objects.Add (this);
    }

    public Transform transform => (Transform) components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity. A behaviour that
    /// becomes live gets Awake and Start at the next Engine.Step.
    /// </summary>
    public void SetActive (bool value) { activeSelf = value; }

    public T AddComponent<T> () where T : Component => (T) AddComponent (typeof (T));
    public Component AddComponent (System.Type type) {
      var c = (Component) Activator.CreateInstance (type);
      c.engineOwner = this;
      // The name is copied once, so it does not follow later renames such as Instantiate's
      // "(Clone)", unlike Unity, where a component's name is always its object's.
      c.name = name;
      components.Add (c);
      return c;
    }
    public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
    public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();

    public static GameObject Find (string name) =>
      Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
    public static GameObject[] FindGameObjectsWithTag (string tag) =>
      Engine.objects.Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();
  }

  public class Component : Object {
    internal GameObject engineOwner;
    public GameObject gameObject => engineOwner;
    public Transform transform => engineOwner.transform;
    public string tag => engineOwner.tag;
    public T GetComponent<T> () => engineOwner.GetComponent<T> ();
  }

  public class Transform : Component, IEnumerable {
    /// <summary>World position; children do not follow their parent.</summary>
    public Vector3 position;
    public Vector3 localScale = new Vector3 (1, 1, 1);
    internal float angle;
    readonly List<Transform> engineChildren = new List<Transform> ();
    public Transform parent { get; private set; }

    public Vector3 up {
      get {
        double r = angle * Math.PI / 180;
        return new Vector3 ((float) -Math.Sin (r), (float) Math.Cos (r), 0);
      }
      set { angle = (float) (Math.Atan2 (-value.x, value.y) * 180 / Math.PI); }
    }
    public Vector3 eulerAngles {
      get => new Vector3 (0, 0, angle);
      set { angle = value.z; }
    }
    /// <summary>Moves along the object's own axes.</summary>
    public void Translate (Vector3 v) {
      double r = angle * Math.PI / 180;
      float c = (float) Math.Cos (r), s = (float) Math.Sin (r);
      position += new Vector3 (v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }

    public void SetParent (Transform p) {
      parent?.engineChildren.Remove (this);
      parent = p;
      p?.engineChildren.Add (this);
    }
    public int childCount => engineChildren.Count;
    public Transform GetChild (int index) => engineChildren[index];
    public IEnumerator GetEnumerator () => engineChildren.ToList ().GetEnumerator ();
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    internal bool engineAwoken, engineStarted;
  }
}
