/*
 * Shows Unity Ads in two ways: rewarded videos that grant runes or a retry when watched to the
 * end, and an interstitial shown once a death counter saved in PlayerPrefs runs out. The rewarded
 * calls do nothing unless the "rewardedVideo" placement is ready. When ready, the result goes to a
 * handler that acts only on Finished. Skipped or failed results are just logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{

    public GameObject TryAgain;
    public GameObject FreeRunes;
    /// <summary>
    /// Counts down to the next interstitial. Start overwrites the inspector value with the saved
    /// one, which defaults to 4.
    /// </summary>
    public int deathCount = 4;


    void Start()
    {
        deathCount = PlayerPrefs.GetInt("deathCount", 4);
    }

    public void ShowRewardedAdRunes()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResultRunes };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void ShowRewardedAdTryAgain()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResultTryAgain };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Every call lowers the counter and saves it. With the default of 4, the fourth call shows the
    /// ad and resets the counter to 4. If no ad is ready at that point, the counter keeps going
    /// below zero, and the first later call that finds an ad ready shows it.
    /// </summary>
    public void ShowAd()
    {
        deathCount -= 1;
        PlayerPrefs.SetInt("deathCount", deathCount);
        if (Advertisement.IsReady() && deathCount <= 0)
        {
            Advertisement.Show();
            deathCount = 4;
            PlayerPrefs.SetInt("deathCount", deathCount);
        }
    }

    private void HandleShowResultRunes(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown. Runes");
                // The runes are added and saved before the FreeRunes object is hidden.
                GameManager.Instance.runes += 20;
                GameManager.Instance.SaveRunes();
                FreeRunes.SetActive(false);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    private void HandleShowResultTryAgain(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown. TryAgain");
                TryAgain.SetActive(false);
                GameManager.Instance.TryAgain();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
