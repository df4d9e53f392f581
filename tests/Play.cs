using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test starts the example on an empty save (or the one it writes first) and plays it
/// through the example's own commands.</summary>
public abstract class Play {
  protected Play () {
    PlayerPrefs.DeleteAll ();
    Advertisement.result = ShowResult.Finished;
    Time.timeScale = 1;
    AudioListener.volume = 1;
    UnityEngine.Random.InitState (int.Parse (System.Environment.GetEnvironmentVariable ("TEST_SEED") ?? "1"));
  }

  protected static void Start (string scene = Scenes.Game) => Host.Start (scene);
  protected static string Run (params string[] lines) => string.Join ("\n", lines.Select (Host.Run));
  protected static GameObject Obj (string name) => Engine.Objects.First (g => g.name == name);
  protected static GameManager Gm => GameObject.Find ("GameManager").GetComponent<GameManager> ();
  protected static EnemyStats[] Enemies => GameObject.FindGameObjectsWithTag ("Enemy").Select (e => e.GetComponent<EnemyStats> ()).ToArray ();
  protected static string Label (string name) => Obj (name).GetComponent<UnityEngine.UI.Text> ().text;

  /// <summary>A run without the tutorial.</summary>
  protected static void StartRun () {
    PlayerPrefs.SetInt ("showTutorial", 1);
    Start ();
    Run ("click GameManager Play");
  }

  /// <summary>Lets the sanctuary stand however many enemies reach it.</summary>
  protected static void Guard () => Obj ("Sanctuary").GetComponent<Sanctuary> ().life = 1000;

  /// <summary>Stands a living enemy still at x on the ground, as a kind.</summary>
  protected static EnemyStats Place (int index, float x, Type type = Type.Scout) {
    var e = Enemies.Where (x => !x.isDead).ElementAt (index);
    e.currentType = type;
    e.speed = 0;
    var body = e.GetComponent<Rigidbody2D> ();
    body.gravityScale = 1;
    body.velocity = new Vector2 (0, 0);
    e.transform.position = new Vector3 (x, -2.5f, 0);
    return e;
  }
}
