/*
 * Checks what follows a fall of the sanctuary: the death counter with its interstitial ad,
 * rewarded ads for runes or for a continued run, the retry paid in runes, and the state a
 * continued run starts from. Fall sets the sanctuary's life to 0 and confirms that the run has
 * stopped, so each test reaches the defeat screen without waiting for enemies.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class DefeatTests : Play {
  static void Fall () {
    Obj ("Sanctuary").GetComponent<Sanctuary> ().life = 0;
    Run ("wait 0.1");
    Assert.False (Gm.gameStarted);
  }

  [Fact]
  public void EveryFourthDefeatShowsAnAdAndTheCountIsSaved () {
    StartRun ();
    // The saved death count goes 3, 2, 1 over three defeats with no ad; the fourth defeat shows
    // one interstitial and saves 4 again.
    int shown = Advertisement.interstitialsShown;
    for (int defeat = 1; defeat <= 3; defeat++) {
      Fall ();
      Assert.Equal (4 - defeat, PlayerPrefs.GetInt ("deathCount"));
      Run ("click GameManager RePlay");
    }
    Assert.Equal (shown, Advertisement.interstitialsShown);
    Fall ();
    Assert.Equal (shown + 1, Advertisement.interstitialsShown);
    Assert.Equal (4, PlayerPrefs.GetInt ("deathCount"));
  }

  [Fact]
  public void AFinishedAdGivesTwentyRunesAndASkippedOneNothing () {
    PlayerPrefs.SetInt ("runes", 5);
    StartRun ();
    Fall ();
    // A skipped rewarded ad leaves the runes at 5 and keeps its button. A finished one adds 20,
    // saves and shows 25, and hides the button.
    Advertisement.result = ShowResult.Skipped;
    Run ("click AdsManager ShowRewardedAdRunes");
    Assert.Equal (5, Gm.runes);
    Assert.True (Obj ("FreeRunesButton").activeSelf);
    Advertisement.result = ShowResult.Finished;
    Run ("click AdsManager ShowRewardedAdRunes");
    Assert.Equal (25, Gm.runes);
    Assert.Equal (25, PlayerPrefs.GetInt ("runes"));
    Assert.Equal ("25", Label ("RunesDefeat"));
    Assert.False (Obj ("FreeRunesButton").activeSelf);
  }

  [Fact]
  public void AFinishedAdContinuesTheRun () {
    StartRun ();
    Fall ();
    // The Play constructor sets the ad result to Finished, so this ad continues the run with the
    // sanctuary's life back at 6.
    Run ("click AdsManager ShowRewardedAdTryAgain");
    Assert.False (Obj ("TryAgainButton").activeSelf);
    Assert.True (Gm.gameStarted);
    Assert.Equal (6, Obj ("Sanctuary").GetComponent<Sanctuary> ().life);
  }

  [Fact]
  public void TryingAgainCostsAHundredRunes () {
    PlayerPrefs.SetInt ("runes", 150);
    StartRun ();
    Fall ();
    // With 150 runes the retry costs 100 and leaves 50; a second retry with only 50 is refused and
    // charges nothing.
    Run ("click GameManager TryAgainWithRunes");
    Assert.True (Gm.gameStarted);
    Assert.Equal (50, Gm.runes);
    Assert.Equal (50, PlayerPrefs.GetInt ("runes"));
    Fall ();
    Run ("click GameManager TryAgainWithRunes");
    Assert.False (Gm.gameStarted);
    Assert.Equal (50, Gm.runes);
  }

  [Fact]
  public void TheContinuedRunClearsTheFieldAndKeepsTheScore () {
    StartRun ();
    Run ("wait 5");
    Gm.currentScore = 7;
    Gm.berzerk = 80;
    Fall ();
    Obj ("DefeatCanvas").SetActive (true);
    // Counts the enemies still alive; continuing kills them all, so the score must reach at least
    // 7 plus that count.
    int onField = Enemies.Count (e => !e.isDead);
    Run ("click GameManager TryAgain");
    Assert.False (Obj ("DefeatCanvas").activeSelf);
    Assert.True (Obj ("Gameplay").activeSelf);
    Assert.All (Enemies, e => Assert.True (e.isDead));
    Assert.True (Gm.currentScore >= 7 + onField);
    // Continuing sets the meter back to 50 from 80.
    Assert.Equal (50f, Gm.berzerk);
    Assert.Equal (6, Obj ("Sanctuary").GetComponent<Sanctuary> ().life);
    Assert.True (Gm.Gameplay_Song.isPlaying && !Gm.Defeat_Song.isPlaying);
    Run ("wait 5");
    // Five seconds into the continued run, living enemies are on the field again.
    Assert.Contains (Enemies, e => !e.isDead);
  }
}
