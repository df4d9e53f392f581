// Stand-in for the engine's ad service (not rebuilt, shows no real ad): it is always ready, says on
// the console when it shows an ad, and hands a rewarded ad's result back to the game.
using System;

namespace UnityEngine.Advertisements {
  public enum ShowResult { Failed, Skipped, Finished }

  public class ShowOptions {
    public Action<ShowResult> resultCallback;
  }

  public static class Advertisement {
    /// <summary>What a rewarded ad ends with: Finished unless a test sets another.</summary>
    public static ShowResult result = ShowResult.Finished;
    public static int interstitialsShown;

    public static bool IsReady (string placementId = null) => true;

    public static void Show () {
      interstitialsShown++;
      Console.WriteLine ("[ad] interstitial shown");
    }

    public static void Show (string placementId, ShowOptions options) {
      Console.WriteLine ("[ad] rewarded ad " + placementId + ": " + result);
      options.resultCallback?.Invoke (result);
    }
  }
}
