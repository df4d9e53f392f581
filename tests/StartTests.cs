/*
 * Covers the main menu, starting and pausing a run, the sound toggles, the tutorial, scene reloads
 * and the credits scene. Each test loads a scene with Start or StartRun, then checks UI objects,
 * the time scale, music and enemy positions after Run commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Play {
  [Fact]
  public void MenuShowsTheSaveAndTheFirstWaveWaits () {
    // Saved values show on the menu, and owned gates are active before any run begins.
    PlayerPrefs.SetInt ("highestScore", 42);
    PlayerPrefs.SetInt ("runes", 7);
    PlayerPrefs.SetInt ("hasGates", 1);
    Start ();
    Assert.Equal ("42", Label ("HighScore"));
    Assert.Equal ("7", Label ("RunesMenu"));
    Assert.True (Obj ("LeftGate").activeSelf && Obj ("RightGate").activeSelf);
    // The menu wave of 4 to 12 enemies must stay exactly where it is through two seconds of
    // waiting.
    var before = Enemies.Select (e => e.transform.position).ToArray ();
    Assert.InRange (before.Length, 4, 12);
    Run ("wait 2");
    Assert.Equal (before, Enemies.Select (e => e.transform.position).ToArray ());
  }

  [Fact]
  public void PlayStartsARunAndTheEnemiesWalk () {
    StartRun ();
    Assert.True (Gm.gameStarted);
    Assert.Equal (1f, Time.timeScale);
    Assert.False (Gm.Menu_Song.isPlaying);
    Assert.True (Gm.Gameplay_Song.isPlaying);
    // Skips gliders; after one second the chosen walker must be at least 0.5 closer to x 0.
    var walker = Enemies.First (e => e.currentType != Type.Glider);
    float x = walker.transform.position.x;
    Run ("wait 1");
    Assert.True (System.Math.Abs (walker.transform.position.x) < System.Math.Abs (x) - 0.5f);
  }

  [Fact]
  public void PauseStopsTimeAndResumeBringsTheButtonBack () {
    StartRun ();
    // Pausing sets the time scale to 0, so a second of waiting leaves every enemy where it was.
    Run ("click GameManager PauseGame");
    Assert.Equal (0f, Time.timeScale);
    Assert.True (Obj ("PausePanel").activeSelf);
    Assert.False (Obj ("PauseButton").activeSelf);
    var before = Enemies.Select (e => e.transform.position).ToArray ();
    Run ("wait 1");
    Assert.Equal (before, Enemies.Select (e => e.transform.position).ToArray ());
    // Resuming restores time scale 1 and swaps the pause panel back for the pause button.
    Run ("click GameManager ResumeGame", "wait 0.1");
    Assert.Equal (1f, Time.timeScale);
    Assert.False (Obj ("PausePanel").activeSelf);
    Assert.True (Obj ("PauseButton").activeSelf);
  }

  [Fact]
  public void SoundOffAndOnSwapTheButtons () {
    Start ();
    // The sound buttons swap, so only the one that undoes the current state is shown.
    Run ("click GameManager SoundOff");
    Assert.Equal (0f, AudioListener.volume);
    Assert.True (Obj ("SoundOnButton").activeSelf);
    Assert.False (Obj ("SoundOffButton").activeSelf);
    Run ("click GameManager SoundOn");
    Assert.Equal (1f, AudioListener.volume);
    Assert.False (Obj ("SoundOnButton").activeSelf);
    Assert.True (Obj ("SoundOffButton").activeSelf);
  }

  [Fact]
  public void TutorialRunsItsThreeStepsOnce () {
    // Without StartRun the save has no showTutorial, so Play runs the tutorial at half speed;
    // Guard keeps the run alive meanwhile.
    Start ();
    Guard ();
    Run ("click GameManager Play", "wait 0.5");
    Assert.Equal (0.5f, Time.timeScale);
    Assert.True (Obj ("Tutorial0").activeSelf);
    // A strike moves on to step 1 and a hammer throw to step 2. Step 2 stays up for more than nine
    // seconds, then closes and restores full speed.
    Run ("click Thunder ThunderStrike 3 -3", "wait 1.5");
    Assert.False (Obj ("Tutorial0").activeSelf);
    Assert.True (Obj ("Tutorial1").activeSelf);
    Run ("click Mjolnir GetAngle -3 -3", "wait 0.5");
    Assert.False (Obj ("Tutorial1").activeSelf);
    Assert.True (Obj ("Tutorial2").activeSelf);
    Run ("wait 9");
    Assert.True (Obj ("Tutorial2").activeSelf);
    Run ("wait 1");
    Assert.False (Obj ("Tutorial2").activeSelf);
    Assert.Equal (1f, Time.timeScale);
    // Finishing saves showTutorial as 1, so the next Play skips the tutorial at full speed.
    Assert.Equal (1, PlayerPrefs.GetInt ("showTutorial"));

    Run ("click GameManager Menu");
    Assert.True (Obj ("TutorialButton").activeSelf);
    Run ("click GameManager Play", "wait 1");
    Assert.Equal (1f, Time.timeScale);
    Assert.False (Obj ("Tutorial0").activeSelf);

    // ShowTutorial sets the flag back to 0 and swaps the tutorial button for its play text.
    Run ("click GameManager ShowTutorial");
    Assert.Equal (0, Gm.showTutorial);
    Assert.False (Obj ("TutorialButton").activeSelf);
    Assert.True (Obj ("TutorialPlayText").activeSelf);
  }

  [Fact]
  public void MenuAndReplayReloadTheScene () {
    PlayerPrefs.SetInt ("highestScore", 9);
    StartRun ();
    var first = Gm;
    // RePlay reloads the scene, so Gm finds a new manager, and starts a run straight away; Menu
    // reloads to the main menu with the saved high score.
    Run ("wait 1", "click GameManager RePlay");
    Assert.NotSame (first, Gm);
    Assert.True (Gm.gameStarted);
    Assert.False (Obj ("MainMenu").activeSelf);
    Assert.True (Obj ("Gameplay").activeSelf);

    Run ("wait 1", "click GameManager Menu");
    Assert.False (Gm.gameStarted);
    Assert.True (Obj ("MainMenu").activeSelf);
    Assert.Equal ("9", Label ("HighScore"));
  }

  [Fact]
  public void CreditsLoadTheGame () {
    // The credits scene has no GameManager until LoadGame opens the game scene at its main menu.
    Start (Scenes.Credits);
    Assert.Null (GameObject.Find ("GameManager"));
    Run ("click CreditsManager LoadGame");
    Assert.NotNull (Gm);
    Assert.True (Obj ("MainMenu").activeSelf);
  }
}
