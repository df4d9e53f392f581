/*
 * Tests the four bought upgrades: the storm rage, the gates, the earthquake and ball lightning.
 * Each test writes ownership to PlayerPrefs before loading the scene, then reads the effects from
 * enemies, the gate and the manager's lists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests : Play {
  static ImprovementsManager Shop => ImprovementsManager.Instance;

  [Fact]
  public void AStormRageStrikesEveryBoltOnceAndIsReadyAgainAfterIt () {
    PlayerPrefs.SetInt ("hasBoughtStorm", 1);
    PlayerPrefs.SetInt ("currentBerzerk", 1);
    StartRun ();
    Guard ();
    var under = Place (0, -7);
    Gm.berzerk = 100;
    bool killed = false;
    // With the storm equipped, a full meter starts the storm. The loop runs at least two steps and
    // then until the storm list empties, and the enemy at x -7 must be struck on the way.
    for (int i = 0; i < 100 && (i < 2 || Shop.storm.Count > 0); i++) {
      Run ("wait 0.034");
      killed |= under.isDead;
    }
    Assert.True (killed);
    Assert.True (Gm.isBerzerk);
    // The rage ends within 2.5 seconds, and all eight bolts are back in the list, inactive.
    Run ("wait 2.5");
    Assert.False (Gm.isBerzerk);
    Assert.Equal (8, Shop.storm.Count);
    Assert.All (Shop.storm, bolt => Assert.False (bolt.activeSelf));
  }

  [Fact]
  public void GatesKnockEnemiesBackUntilTheyBreak () {
    PlayerPrefs.SetInt ("hasGates", 1);
    StartRun ();
    var gate = Obj ("LeftGate");
    var e = Place (0, -5);
    e.isFacingRight = true;
    e.speed = 1.5f;
    float furthest = -10, back = 0;
    for (int i = 0; i < 30; i++) {
      Run ("wait 0.034");
      furthest = System.Math.Max (furthest, e.transform.position.x);
      back = System.Math.Min (back, e.GetComponent<Rigidbody2D> ().velocity.x);
    }
    // An enemy walking right from x -5 at speed 1.5 is pushed back before reaching x -4, with its
    // x velocity dropping below -1.
    Assert.True (furthest < -4f && back < -1);

    bool damaged = false;
    // Keeps the sanctuary guarded while enemies batter the gate until its tag is no longer Gate,
    // checking that the damaged sprite shows on the way.
    for (int i = 0; i < 3000 && gate.tag == "Gate"; i++) {
      Guard ();
      Run ("wait 0.034");
      damaged |= gate.GetComponent<SpriteRenderer> ().sprite.name == "gate damaged";
    }
    Assert.True (damaged);
    Assert.Equal ("gate broken", gate.GetComponent<SpriteRenderer> ().sprite.name);
    var through = Place (0, -5);
    through.isFacingRight = true;
    through.speed = 1.5f;
    Run ("wait 2.5");
    // Once the gate is broken, an enemy walks past x -3.5 within 2.5 seconds.
    Assert.True (through.transform.position.x > -3.5f);
  }

  [Fact]
  public void AnEarthquakeSometimesWidensTheHammersReach () {
    PlayerPrefs.SetInt ("hasEarthQuake", 1);
    bool quake = false;
    // Tries seeds from 0 upward until one triggers the quake, seen as the Rupture scaled to 2; for
    // every seed, the enemy two units from the throw must die exactly when the quake happened.
    for (int seed = 0; seed < 200 && !quake; seed++) {
      Start ();
      Run ("seed " + seed);
      Place (0, -3);
      var wide = Place (1, -5);
      Run ("click Mjolnir GetAngle -3 -3", "wait 0.5");
      quake = Obj ("Rupture").transform.localScale.x == 2;
      Assert.Equal (quake, wide.isDead);
    }
    Assert.True (quake);
  }

  [Fact]
  public void BallLightningKillsWhatPassesFlickersAndIsPooled () {
    PlayerPrefs.SetInt ("hasBallLightning", 1);
    Start ();
    GameObject ball = null;
    // Strikes at x 6 again and again, up to 300 times, until a ball lightning clone appears.
    for (int i = 0; i < 300 && ball == null; i++) {
      Run ("click Thunder ThunderStrike 6 -3", "wait 0.8");
      ball = Engine.Objects.FirstOrDefault (g => g.name == "BallLightning(Clone)");
    }
    Assert.InRange (ball.transform.position.x, 5.5f, 6.5f);
    var e = Place (0, 6.2f);
    var scales = new System.Collections.Generic.HashSet<float> ();
    // Over eight steps the ball's scale takes exactly two values, and the enemy placed 0.2 from it
    // dies.
    for (int i = 0; i < 8; i++) {
      Run ("wait 0.034");
      scales.Add (ball.transform.localScale.x);
    }
    Assert.True (e.isDead);
    Assert.Equal (2, scales.Count);

    // After ten seconds the ball is inactive and Shop.bl contains it; the next ball is the same
    // object at x -6, that list is then empty and only one clone exists.
    Run ("wait 10");
    Assert.False (ball.activeSelf);
    Assert.Contains (ball, Shop.bl);
    for (int i = 0; i < 300 && !ball.activeSelf; i++) Run ("click Thunder ThunderStrike -6 -3", "wait 0.8");
    Assert.InRange (ball.transform.position.x, -6.5f, -5.5f);
    Assert.Empty (Shop.bl);
    Assert.Single (Engine.Objects, g => g.name == "BallLightning(Clone)");
  }
}
