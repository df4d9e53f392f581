/*
 * Plays battle scenarios on the game scene. Most tests stand chosen enemies still on the ground
 * with Place, act through Run commands and then read back enemy, hammer, meter and camera state.
 * Place picks among living enemies by index, so a test that places several enemies relies on the
 * scene having spawned at least that many. The static properties below look their objects up again
 * on every access, so they still work after Start reloads the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : Play {
  static SpawnManager Spawner => SpawnManager.Instance;
  static Vector3 HammerOrigin => Obj ("MjolnirOrigin").transform.position;
  static Transform Hammer => Obj ("Mjolnir").transform;

  [Fact]
  public void WavesComeFromOneSideAndReuseTheDead () {
    PlayerPrefs.SetInt ("showTutorial", 1);
    // Reloads the scene up to 100 times until some spawned enemy is a glider; if none ever
    // appears, First on the next line throws and the test fails.
    for (int i = 0; i < 100 && !Enemies.Any (e => e.currentType == Type.Glider); i++) Start ();
    var glider = Enemies.First (e => e.currentType == Type.Glider).transform;
    Run ("wait 1");
    // Before Play is clicked, a glider in the waiting menu wave holds a height of exactly 2.5.
    Assert.Equal (2.5f, glider.position.y);
    Run ("click GameManager Play");
    // Keeps references to this wave's enemies; once dead they are no longer found by Enemies.
    var first = Enemies;
    foreach (var e in first) e.Kill ();
    Run ("wait 1.4");
    Assert.Empty (Enemies);
    // The six per-type dead lists together must hold as many entries as enemies were killed.
    int pooled = Spawner.deadScouts.Count + Spawner.deadFats.Count + Spawner.deadGliders.Count
      + Spawner.deadShieldlings.Count + Spawner.deadMonks.Count + Spawner.deadBards.Count;
    Assert.Equal (first.Length, pooled);

    Run ("wait 3.2");
    var wave = Enemies;
    Assert.InRange (wave.Length, 4, 12);
    // At least one enemy of the new wave is an object from the killed wave, so pooled enemies are
    // reused.
    Assert.Contains (wave, e => first.Contains (e));
    // The whole wave shares one facing, and right-facing enemies stand at negative x, so a
    // right-facing wave starts on the left and a left-facing one at x of 0 or more.
    bool right = wave[0].isFacingRight;
    foreach (var e in wave) {
      Assert.Equal (right, e.isFacingRight);
      Assert.Equal (right, e.transform.position.x < 0);
    }
  }

  [Fact]
  public void EnemiesHopBardsHurryThemAndGlidersSink () {
    StartRun ();
    // Guard keeps the sanctuary standing while the placed enemies walk into it.
    Guard ();
    var lone = Place (0, -15);
    lone.isFacingRight = true;
    var hurried = Place (1, 15);
    // The bard stands half a unit behind the hurried enemy, and both face left at positive x.
    var bard = Place (2, 15.5f, Type.Bard);
    hurried.isFacingRight = bard.isFacingRight = false;
    lone.speed = hurried.speed = 1.5f;
    var glider = Place (3, -17, Type.Glider);
    glider.isFacingRight = true;
    // Lifts the glider to -1.5, above the -2.5 ground height that Place uses, with a tiny gravity
    // scale.
    glider.transform.position = new Vector3 (-17, -1.5f, 0);
    glider.GetComponent<Rigidbody2D> ().gravityScale = 0.005f;
    glider.speed = 1;

    Run ("wait 0.2");
    // Near a bard, an enemy moves at 1.5 times its speed: with speed 1.5 the expected x velocity
    // is -1.5 * 1.5 = -2.25, checked to three decimals.
    Assert.Equal (-1.5f * hurried.speed, hurried.GetComponent<Rigidbody2D> ().velocity.x, 3);
    float highest = -10;
    // Samples the lone enemy's height 30 times over about a second; any reading above -2.45, just
    // over the -2.5 ground line, shows that it hopped.
    for (int i = 0; i < 30; i++) {
      Run ("wait 0.034");
      highest = System.Math.Max (highest, lone.transform.position.y);
    }
    Assert.True (highest > -2.45f, "grounded enemies hop");
    var body = lone.GetComponent<Rigidbody2D> ();
    // With no bard near it, the lone enemy's x velocity equals its plain speed of 1.5.
    Assert.Equal (lone.speed, body.velocity.x, 3);
    // After about 1.2 seconds the glider has sunk by at most 0.1 from -1.5.
    Assert.InRange (glider.transform.position.y, -1.6f, -1.5f);
    Run ("wait 8");
    // Eight seconds later its gravity scale is back to 1.
    Assert.Equal (1f, glider.GetComponent<Rigidbody2D> ().gravityScale);
  }

  [Fact]
  public void LightningStrikesAfterItsWindUp () {
    Start ();
    var hit = Place (0, 2);
    var near = Place (1, 2.6f);
    Run ("click Thunder ThunderStrike 2 -3", "wait 0.3");
    // At 0.3 seconds the strike has not killed yet, and the hammer cannot be thrown during the
    // wind-up.
    Assert.False (hit.isDead);
    Assert.False (Obj ("Thunder").GetComponent<Thunder> ().canThrowHammer);
    // The throw during the wind-up is ignored, so the hammer stays at its origin. By now the bolt
    // has landed and killed the enemy at x 2 but not the one 0.6 away.
    Run ("click Mjolnir GetAngle 2 -3", "wait 0.3");
    Assert.Equal (HammerOrigin, Hammer.position);
    Assert.True (hit.isDead);
    Assert.False (near.isDead);
  }

  [Fact]
  public void AMonkTakesTheWholeBolt () {
    Start ();
    var monk = Place (0, 5, Type.Monk);
    var scout = Place (1, 5.2f);
    // The scout stands only 0.2 from the monk, yet only the monk dies.
    Run ("click Thunder ThunderStrike 5 -3", "wait 1");
    Assert.True (monk.isDead);
    Assert.False (scout.isDead);
  }

  [Fact]
  public void TheHammerKillsWhereItLandsAndComesBack () {
    Start ();
    var hit = Place (0, -3);
    var far = Place (1, -5);
    // Throwing at (-3, -3) kills the enemy at x -3 within half a second but not the one two units
    // away, and a second later the hammer is back at its origin.
    Run ("click Mjolnir GetAngle -3 -3", "wait 0.5");
    Assert.True (hit.isDead);
    Assert.False (far.isDead);
    Run ("wait 1");
    Assert.Equal (HammerOrigin, Hammer.position);

    // Place skips dead enemies, so index 2 now picks an enemy other than far, even though both
    // stand at x -5; the shieldling is expected to die and far to live.
    var shieldling = Place (2, -5, Type.Shieldling);
    Run ("click Mjolnir GetAngle -5 -3", "wait 0.6");
    Assert.True (shieldling.isDead);
    Assert.False (far.isDead);
  }

  [Fact]
  public void AThrowOutOfBoundsComesBackWithoutDamage () {
    Start ();
    var e = Place (0, 0.6f);
    // Lifts the enemy to height 5, under the line of the throw aimed at (0.6, 10).
    e.transform.position = new Vector3 (0.6f, 5, 0);
    // The throw leaves the origin, returns within 0.8 seconds and does no harm; the last throw
    // checks that the hammer can be thrown again afterwards.
    Run ("click Mjolnir GetAngle 0.6 10", "wait 0.3");
    Assert.NotEqual (HammerOrigin, Hammer.position);
    Run ("wait 0.5");
    Assert.Equal (HammerOrigin, Hammer.position);
    Assert.False (e.isDead);
    Run ("click Mjolnir GetAngle 0.6 10", "wait 0.1");
    Assert.NotEqual (HammerOrigin, Hammer.position);
  }

  [Fact]
  public void KillsScoreFillTheMeterAndDropRunesThatFlyHome () {
    Start ();
    var e = Place (0, 3);
    Run ("click Thunder ThunderStrike 3 -3", "wait 0.6");
    Assert.True (e.isDead);
    // A single kill scores one point and leaves the rage meter between 52.9 and 53.
    Assert.Equal (1, Gm.currentScore);
    Assert.InRange (Gm.berzerk, 52.9f, 53f);

    var runes = RunesManager.Instance;
    // Kills the first enemy again and again, up to 500 times, until a rune clone exists; Single
    // then requires that there is exactly one.
    for (int i = 0; i < 500 && !Engine.Objects.Any (g => g.name == "Rune(Clone)"); i++) Enemies[0].Kill ();
    var rune = Engine.Objects.Single (g => g.name == "Rune(Clone)");
    // Within two seconds the rune is deactivated, counted into Gm.runes and held in the manager's
    // disabled list.
    Run ("wait 2");
    Assert.False (rune.activeSelf);
    Assert.Equal (1, Gm.runes);
    Assert.Contains (rune.transform, runes.disabledRunes);
  }

  [Fact]
  public void ARageDoublesTheSpeedForFiveSecondsThenEmptiesTheMeter () {
    StartRun ();
    Guard ();
    // After a second with no kills the meter reads about 49.
    Run ("wait 1");
    Assert.InRange (Gm.berzerk, 48.9f, 49.1f);
    // Starting from 98, one more kill fills the meter: rage starts and the value holds at 100.
    Gm.berzerk = 98;
    Place (0, 3);
    Run ("click Thunder ThunderStrike 3 -3", "wait 1");
    Assert.True (Gm.isBerzerk);
    Assert.Equal (100f, Gm.berzerk);
    var e = Place (1, -3);
    // During rage a strike kills within 0.3 seconds, while a normal strike had not landed by then.
    Run ("click Thunder ThunderStrike -3 -3", "wait 0.3");
    Assert.True (e.isDead);
    // About five seconds after the rage began it has ended, and the meter is emptied to 0.
    Run ("wait 4.5");
    Assert.False (Gm.isBerzerk);
    Assert.Equal (0f, Gm.berzerk);
  }

  [Fact]
  public void TheSanctuaryFallsOnceAfterSixHits () {
    // No Guard here, so the walking wave wears the sanctuary down; the loop waits up to 1000 steps
    // of 0.034 seconds for the run to end.
    StartRun ();
    Gm.currentScore = 5;
    Gm.runes = 12;
    var sprite = Obj ("Sanctuary").GetComponent<SpriteRenderer> ();
    bool damaged = false;
    for (int i = 0; i < 1000 && Gm.gameStarted; i++) {
      Run ("wait 0.034");
      int life = Obj ("Sanctuary").GetComponent<Sanctuary> ().life;
      // Records whether the damaged sprite was ever shown while life was between 1 and 3.
      damaged |= life > 0 && life <= 3 && sprite.sprite.name == "sanctuary damaged";
    }
    Assert.True (damaged);
    Assert.Equal ("sanctuary broken", sprite.sprite.name);
    // On the fall, the score of 5 and the 12 runes are saved, the score shows on the defeat screen
    // and the defeat music plays.
    Assert.Equal (5, PlayerPrefs.GetInt ("highestScore"));
    Assert.Equal (12, PlayerPrefs.GetInt ("runes"));
    Assert.Equal ("5", Label ("DeathScore"));
    Assert.True (Gm.Defeat_Song.isPlaying);
    Run ("wait 5");
    // The first defeat stores a death count of 3.
    Assert.Equal (3, PlayerPrefs.GetInt ("deathCount"));
  }

  [Fact]
  public void HitsShakeTheCameraThenItComesBack () {
    StartRun ();
    var camera = Obj ("Main Camera").transform;
    // A throw at (3, -3) must move the camera off the origin within about 0.7 seconds and leave it
    // back at exactly (0, 0, 0).
    Run ("click Mjolnir GetAngle 3 -3");
    bool shook = false;
    for (int i = 0; i < 20; i++) {
      Run ("wait 0.034");
      shook |= camera.position.x != 0 || camera.position.y != 0;
    }
    Assert.True (shook);
    Assert.Equal (new Vector3 (0, 0, 0), camera.position);
  }
}
