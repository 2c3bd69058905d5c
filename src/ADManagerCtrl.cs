/*
 * Shows a rewarded video ad and reports the result to a GameUICtrl. A finished view refills the
 * play count and enables the start button. A skipped, failed or unavailable ad switches the UI to
 * its other ad route instead.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADManagerCtrl
{
    private static ADManagerCtrl Instance = null;

    private GameUICtrl UICtrl;

    public void Initialized()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    /// <summary>
    /// Keeps the first object that called it in the static field and returns that object from then
    /// on, even when called on a different one.
    /// </summary>
    public ADManagerCtrl GetInstance()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        return Instance;
    }

    public bool IsADReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowAD(GameUICtrl GameUI)
    {
        // Stored before the ad is shown because HandleShowResult runs later and reads it.
        UICtrl = GameUI;

        if (IsADReady())
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            if (UICtrl != null)
            {
                UICtrl.ChangeStartAdMob();
            }
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (UICtrl != null)
                {
                    UICtrl.SetPlayCount();
                    UICtrl.SetGameReady(true);
                }
                break;
            case ShowResult.Skipped:
            case ShowResult.Failed:
                if (UICtrl != null)
                {
                    UICtrl.ChangeStartAdMob();
                }
                break;
        }
    }
}
