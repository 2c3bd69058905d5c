using GoogleMobileAds.Api;

/// <summary>
/// The AdMob banner, and the rewarded video played when the Unity Ads video can't give the plays.
/// </summary>
public class ADMobManagerCtrl
{
    private static ADMobManagerCtrl Instance = null;

    private const string BannerUnitId = "YOUR_ADMOB_BANNER_ID";
    private const string RewardUnitId = "YOUR_ADMOB_REWARDED_ID";

    private BannerView Banner;
    private GameUICtrl UICtrl;

    public ADMobManagerCtrl GetInstance()
    {
        // As in ADManagerCtrl, the first instance this is called on is kept, and it sets up the
        // plug-in and the banner once.
        if (Instance == null)
        {
            Instance = this;
            MobileAds.Initialize(status => { });
            Banner = new BannerView(BannerUnitId, AdSize.Banner, AdPosition.Bottom);
            Banner.LoadAd(new AdRequest());
        }

        return Instance;
    }

    public void ShowAD()
    {
        Banner.Show();
    }

    public void HideAD()
    {
        Banner.Hide();
    }

    public void ShowRewardBasedAd(GameUICtrl GameUI)
    {
        // The UI is remembered so the callbacks can reach it after the ad closes.
        UICtrl = GameUI;
        RewardedAd.Load(RewardUnitId, new AdRequest(), HandleRewardLoaded);
    }

    void HandleRewardLoaded(RewardedAd ad, LoadAdError error)
    {
        if (error != null)
        {
            UICtrl.GameAdFaild(true);
            return;
        }

        // Closed without a reward counts as a failure, like a failed load.
        bool bRewarded = false;
        ad.OnAdFullScreenContentClosed += () =>
        {
            if (!bRewarded)
                UICtrl.GameAdFaild(true);
        };
        ad.Show(reward =>
        {
            bRewarded = true;
            UICtrl.SetPlayCount();
            UICtrl.SetGameReady(true);
        });
    }
}
