// Stand-in for the game engine's player loop and services (not the real engine): the frame loop,
// scenes, time, input, camera, random numbers, saved preferences and the log. Engine is the host's
// side: the example registers scene builders, loads a scene and runs frames through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  public static class Engine {
    internal static readonly List<GameObject> objects = new List<GameObject> ();
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
    static string pendingScene;
    static float fixedTime;
    public const float FixedStep = 0.02f;

    public static IReadOnlyList<GameObject> Objects => objects;
    public static void Register (string scene, Action build) { scenes[scene] = build; }

    /// <summary>Drops every object, builds the scene and runs Awake and Start of its behaviours.</summary>
    public static void Load (string scene) {
      pendingScene = null;
      objects.Clear ();
      Physics2D.Reset ();
      fixedTime = 0;
      scenes[scene] ();
      Wake ();
    }

    /// <summary>A prefab lives outside the scene: it is only a source for Instantiate.</summary>
    public static GameObject Prefab (GameObject go) {
      foreach (Transform t in go.transform) Prefab (t.gameObject);
      objects.Remove (go);
      return go;
    }

    internal static void RequestLoad (string scene) { pendingScene = scene; }
    /// <summary>Carries out a SceneManager.LoadScene asked for since the last frame.</summary>
    public static void LoadPending () {
      if (pendingScene != null) Load (pendingScene);
    }

    static IEnumerable<MonoBehaviour> Live () =>
      objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();

    static void Wake () {
      for (bool again = true; again;) {
        var fresh = Live ().Where (b => !b.engineStarted).ToList ();
        again = fresh.Count > 0;
        foreach (var b in fresh.Where (b => !b.engineAwoken)) { b.engineAwoken = true; Call (b, "Awake"); }
        foreach (var b in fresh) { b.engineStarted = true; Call (b, "Start"); }
      }
    }

    /// <summary>One frame: new behaviours wake, fixed steps with physics catch up, then Update.</summary>
    public static void Step () {
      Wake ();
      Time.deltaTime = Time.timeScale / Application.targetFrameRate;
      fixedTime += Time.deltaTime;
      while (fixedTime >= FixedStep - 1e-6f) {
        fixedTime -= FixedStep;
        foreach (var b in Live ().Where (b => b.engineStarted)) Call (b, "FixedUpdate");
        Physics2D.Step ();
      }
      foreach (var b in Live ().Where (b => b.engineStarted))
        if (b.gameObject.activeInHierarchy) Call (b, "Update");
      LoadPending ();
    }

    public static void Run (float seconds) {
      int frames = (int) Math.Round (seconds * Application.targetFrameRate);
      for (int i = 0; i < frames; i++) Step ();
    }

    internal static void Call (MonoBehaviour b, string method, params object[] args) {
      MethodInfo m = b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      m?.Invoke (b, args);
    }

    internal static void Send (GameObject go, string method, Collider2D other) {
      foreach (var b in go.components.OfType<MonoBehaviour> ().ToList ()) Call (b, method, other);
    }
  }

  public static class Time {
    public static float deltaTime;
    public static float timeScale = 1f;
  }

  public static class Application {
    public static int targetFrameRate = 30;
  }

  public static class QualitySettings {
    public static int vSyncCount;
  }

  public static class Random {
    static System.Random rng = new System.Random ();
    public static void InitState (int seed) { rng = new System.Random (seed); }
    public static int Range (int min, int max) => max <= min ? min : rng.Next (min, max);
    public static float Range (float min, float max) => min + (float) (rng.Next () / (double) (int.MaxValue - 1)) * (max - min);
    public static Vector2 insideUnitCircle {
      get {
        double a = rng.NextDouble () * 2 * Math.PI, r = Math.Sqrt (rng.NextDouble ());
        return new Vector2 ((float) (r * Math.Cos (a)), (float) (r * Math.Sin (a)));
      }
    }
  }

  public static class Input {
    public static Vector3 mousePosition;
  }

  /// <summary>The screen is measured in world units: a screen point is offset by the camera's position.</summary>
  public class Camera : Behaviour {
    public static Camera main => GameObject.FindGameObjectsWithTag ("MainCamera").Select (g => g.GetComponent<Camera> ()).FirstOrDefault ();
    public Vector3 ScreenToWorldPoint (Vector3 p) => new Vector3 (p.x + transform.position.x, p.y + transform.position.y, p.z);
  }

  /// <summary>Integers kept in PlayerPrefs.txt in the current folder, one "key=value" a line.</summary>
  public static class PlayerPrefs {
    const string File = "PlayerPrefs.txt";
    static Dictionary<string, int> values;

    static Dictionary<string, int> Values => values ??= System.IO.File.Exists (File)
      ? System.IO.File.ReadAllLines (File).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1]))
      : new Dictionary<string, int> ();

    public static int GetInt (string key, int defaultValue = 0) => Values.TryGetValue (key, out int v) ? v : defaultValue;
    public static void SetInt (string key, int value) { Values[key] = value; Save (); }
    public static void DeleteAll () { Values.Clear (); Save (); }
    static void Save () => System.IO.File.WriteAllLines (File, Values.Select (p => p.Key + "=" + p.Value));
  }

  public static class Debug {
    public static void Log (object message) => Console.WriteLine (message);
    public static void LogError (object message) => Console.WriteLine ("error: " + message);
  }
}

namespace UnityEngine.SceneManagement {
  /// <summary>The load ends the current frame; the host's Engine then builds the scene anew.</summary>
  public static class SceneManager {
    public static void LoadScene (string sceneName) => Engine.RequestLoad (sceneName);
  }
}
