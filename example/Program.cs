/*
 * Drives the game from text commands. Start registers the scene builders, loads one scene and
 * clears the record of reported values. Run then advances frames, reseeds the random numbers, or
 * calls a method on a behaviour, and ends with Status. Status prints the score line plus only
 * those visibilities, texts and sprites that changed since the last report, because Note records
 * each value in the shared shown dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the first scene (the game by default, or the credits scene named as the first
/// argument), then turns each typed line into frames, taps and button clicks, printing the status
/// after each.
/// </summary>
public static class Program {
  public static void Main (string[] args) {
    Console.WriteLine (Host.Start (args.Length > 0 ? args[0] : Scenes.Game));
    for (string line; (line = Console.ReadLine ()) != null;)
      if (line.Trim ().Length > 0) Console.WriteLine (Host.Run (line));
  }
}

public static class Host {
  /// <summary>
  /// Maps a key such as "Name text" to the value last reported for it; it lives across Run calls
  /// and is emptied only by Start.
  /// </summary>
  static readonly Dictionary<string, string> shown = new Dictionary<string, string> ();

  public static string Start (string scene = Scenes.Game) {
    Scenes.Register ();
    Engine.Load (scene);
    // After a load every value counts as new, so the first Status reports all texts and sprites.
    shown.Clear ();
    return Status (true);
  }

  /// <summary>wait S | click OBJECT METHOD [X Y] | seed N</summary>
  public static string Run (string line) {
    // Main skips blank lines, so w holds at least one word here.
    string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
    float F (int i) => float.Parse (w[i], CultureInfo.InvariantCulture);
    switch (w[0]) {
      case "wait":
        Engine.Run (F (1));
        break;
      case "seed":
        UnityEngine.Random.InitState (int.Parse (w[1]));
        break;
      case "click":
        // Without both X and Y, the mouse keeps its last position.
        if (w.Length >= 5) Input.mousePosition = new Vector3 (F (3), F (4), 0);
        // Matches only a public instance method with no parameters; the first behaviour on the
        // object that has one is used.
        MethodInfo Method (MonoBehaviour b) => b.GetType ().GetMethod (w[2], BindingFlags.Public | BindingFlags.Instance, System.Type.EmptyTypes);
        var behaviour = GameObject.Find (w[1])?.GetComponents<MonoBehaviour> ().FirstOrDefault (b => Method (b) != null);
        if (behaviour == null) return "no active " + w[1] + " with " + w[2];
        Method (behaviour).Invoke (behaviour, null);
        // The click runs outside Engine.Step, so a scene load it asks for would otherwise wait
        // until the next wait.
        Engine.LoadPending ();
        break;
      default:
        return "commands: wait S | click OBJECT METHOD [X Y] | seed N";
    }
    return Status ();
  }

  /// <summary>The status line, then a line for each text, sprite and shown or hidden object of the
  /// scene that changed since the last time.</summary>
  public static string Status (bool start = false) {
    var lines = new List<string> ();
    var gm = GameObject.Find ("GameManager")?.GetComponent<GameManager> ();
    // A scene without GameManager is taken to be the credits scene.
    if (gm == null) lines.Add ("credits");
    else {
      var life = GameObject.Find ("Sanctuary").GetComponent<Sanctuary> ().life;
      int alive = GameObject.FindGameObjectsWithTag ("Enemy").Count (e => !e.GetComponent<EnemyStats> ().isDead);
      lines.Add (string.Format (CultureInfo.InvariantCulture,
        "score {0} | high score {1} | runes {2} | sanctuary {3} | berserk {4:0.#} | rage {5} | enemies {6} | time scale {7}",
        gm.currentScore, PlayerPrefs.GetInt ("highestScore"), gm.runes, life, gm.berzerk, gm.isBerzerk ? "on" : "off", alive, Time.timeScale));
    }
    // Spawned clones are left out of the report.
    foreach (var go in Engine.Objects.Where (g => !g.name.EndsWith ("(Clone)"))) {
      // At start, visibility is only recorded, with no line, while texts and sprites are still
      // listed.
      Note (lines, go.name, go.activeSelf ? "shown" : "hidden", start ? null : (go.activeSelf ? "shown " : "hidden ") + go.name);
      var text = go.GetComponent<Text> ();
      if (text != null) {
        string value = "\"" + text.text + "\"" + (text.color.Equals (Color.white) ? "" : " color " + text.color);
        Note (lines, go.name + " text", value, "  " + go.name + ": " + value);
      }
      var sprite = go.GetComponent<SpriteRenderer> ()?.sprite ?? go.GetComponent<Image> ()?.sprite;
      if (sprite != null) Note (lines, go.name + " sprite", sprite.name, "  " + go.name + " sprite: " + sprite.name);
    }
    return string.Join (Environment.NewLine, lines);
  }

  static void Note (List<string> lines, string key, string value, string line) {
    // For example, "score" stored as "5" gives no line when it is noted again as "5", but it gives
    // a line for "6".
    if (shown.TryGetValue (key, out string before) && before == value) return;
    shown[key] = value;
    if (line != null) lines.Add (line);
  }
}
