/*
 * Drives the improvements shop through ImprovementsManager clicks and checks text tints, the
 * selection marker, the buy button sprite, the rune balance and saved ownership. Tint and
 * BuyButton read the current UI on each call, and the buy button's sprite reads buy, bought or
 * equipped. The last test also starts the example as a separate process and checks that purchases
 * made here still show there.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Play {
  static ImprovementsManager Shop => ImprovementsManager.Instance;
  static Color Tint (string name) => Obj (name).GetComponent<Text> ().color;
  /// <summary>
  /// The null-conditional gives null, not an exception, when the button has no sprite.
  /// </summary>
  static string BuyButton => Obj ("BuyButton").GetComponent<Image> ().sprite?.name;

  [Fact]
  public void OpeningTintsWhatIsTooDearAndClosingResets () {
    PlayerPrefs.SetInt ("runes", 160);
    PlayerPrefs.SetInt ("hasEarthQuake", 1);
    Start ();
    Run ("click ImprovementsManager OpenCloseImproves");
    Assert.True (Obj ("Improvements").activeSelf);
    // With 160 runes, gates and ball lightning show red as too dear, the owned earthquake is half
    // transparent, and the storm rage, which the buying test shows costs 150, stays white.
    Assert.Equal (Color.red, Tint ("GatesButtonText"));
    Assert.Equal (Color.red, Tint ("BallLightningButtonText"));
    Assert.Equal (0.5f, Tint ("EarthQuakeText").a);
    Assert.Equal (Color.white, Tint ("StormBerzerkText"));

    // Closing after a selection hides the buy button and the marker, restores the placeholder
    // description and clears the current choice.
    Run ("click ImprovementsManager SelectGates", "click ImprovementsManager OpenCloseImproves");
    Assert.False (Obj ("Improvements").activeSelf);
    Assert.False (Obj ("BuyButton").activeSelf);
    Assert.False (Obj ("Selection").activeSelf);
    Assert.Equal ("Description", Label ("Description"));
    Assert.Equal (Improves.None, Shop.currentImprove);
  }

  [Fact]
  public void SelectingMovesTheSelectionAndTellsBuyBoughtOrEquipped () {
    PlayerPrefs.SetInt ("hasBoughtStorm", 1);
    PlayerPrefs.SetInt ("hasGates", 1);
    Start ();
    Run ("click ImprovementsManager OpenCloseImproves");
    // For each pair of select command and button, the marker moves onto the button, the
    // description changes and the buy sprite reports that item's state. The default rage counts as
    // equipped because currentBerzerk is not saved.
    foreach (var (select, button, sprite) in new[] {
      ("SelectDefaultBerzerk", "DefaultBerzerk", "equipped"), ("SelectStormBerzerk", "StormBerzerk", "bought"),
      ("SelectGates", "GatesButton", "bought"), ("SelectEarthQuake", "EarthQuake", "buy"),
      ("SelectBallLightning", "BallLightningButton", "buy") }) {
      string before = Label ("Description");
      Run ("click ImprovementsManager " + select);
      Assert.True (Obj ("Selection").activeSelf && Obj ("BuyButton").activeSelf);
      Assert.Equal (Obj (button).transform.position, Obj ("Selection").transform.position);
      Assert.NotEqual (before, Label ("Description"));
      Assert.Equal (sprite, BuyButton);
    }
    // After currentBerzerk 1 is saved and the scene reloaded, the storm is the equipped rage and
    // the default is only bought.
    PlayerPrefs.SetInt ("currentBerzerk", 1);
    Start ();
    Run ("click ImprovementsManager SelectStormBerzerk");
    Assert.Equal ("equipped", BuyButton);
    Run ("click ImprovementsManager SelectDefaultBerzerk");
    Assert.Equal ("bought", BuyButton);
  }

  [Fact]
  public void BuyingTakesRunesAndIsKeptAcrossReloadsAndRestarts () {
    PlayerPrefs.SetInt ("runes", 100);
    Start ();
    // 100 runes are not enough for the gates, so the purchase is refused and nothing changes.
    Run ("click ImprovementsManager SelectGates", "click ImprovementsManager BuyImprovement");
    Assert.Equal (100, Gm.runes);
    Assert.False (Obj ("LeftGate").activeSelf);

    PlayerPrefs.SetInt ("runes", 800);
    Start ();
    // Buying the storm takes 150 of the 800 runes and equips it. Buying a rage that is already
    // owned only switches which one is equipped and costs nothing.
    Run ("click ImprovementsManager SelectStormBerzerk", "click ImprovementsManager BuyImprovement");
    Assert.Equal (650, Gm.runes);
    Assert.Equal (1, Shop.currentBerzerk);
    Assert.Equal (0.5f, Tint ("StormBerzerkText").a);
    Run ("click ImprovementsManager SelectDefaultBerzerk", "click ImprovementsManager BuyImprovement");
    Assert.Equal (0, Shop.currentBerzerk);
    Run ("click ImprovementsManager SelectStormBerzerk", "click ImprovementsManager BuyImprovement");
    Assert.Equal (1, Shop.currentBerzerk);
    Assert.Equal (650, Gm.runes);
    // The three remaining items use up the last 650 runes, and the gates appear at once.
    foreach (var select in new[] { "SelectGates", "SelectEarthQuake", "SelectBallLightning" })
      Run ("click ImprovementsManager " + select, "click ImprovementsManager BuyImprovement");
    Assert.Equal (0, Gm.runes);
    Assert.True (Obj ("LeftGate").activeSelf && Obj ("RightGate").activeSelf);
    Assert.Equal (0, PlayerPrefs.GetInt ("runes"));

    // After going back to the menu, ownership read from the save still shows.
    Run ("click GameManager Menu");
    Assert.True (Obj ("LeftGate").activeSelf);
    Assert.Equal (1, Shop.hasEarthQuake);
    Assert.Equal (0.5f, Tint ("BallLightningButtonText").a);

    // Runs Example.dll as its own process, writes one command, closes standard input and then
    // reads all output before waiting for exit.
    var example = Process.Start (new ProcessStartInfo ("dotnet", "Example.dll") { RedirectStandardInput = true, RedirectStandardOutput = true });
    example.StandardInput.WriteLine ("click ImprovementsManager SelectBallLightning");
    example.StandardInput.Close ();
    string output = example.StandardOutput.ReadToEnd ();
    example.WaitForExit ();
    // The new process shows the gates text half transparent as owned and reports ball lightning as
    // bought.
    Assert.Contains ("GatesButtonText: \"Gates\" color 1,1,1,0.5", output);
    Assert.Contains ("BuyButton sprite: bought", output);
  }
}
