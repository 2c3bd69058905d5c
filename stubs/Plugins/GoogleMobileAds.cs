// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): there is no ad network here.
// It prints what it shows; once initialised a rewarded video loads and is watched to its reward.
// Only a test's own call sets TestLoadFails to make the loading fail.
namespace GoogleMobileAds.Api
{
    public class InitializationStatus
    {
    }

    public class AdRequest
    {
    }

    public class LoadAdError
    {
    }

    public class Reward
    {
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public static class MobileAds
    {
        internal static bool Initialized;
        public static bool TestLoadFails;

        public static void Initialize(Action<InitializationStatus> initCompleteAction)
        {
            Initialized = true;
            // Called at once inside Initialize; the real plug-in calls it once the SDK has
            // started.
            initCompleteAction(new InitializationStatus());
        }
    }

    public class BannerView
    {
        private readonly string AdUnitId;
        private bool Loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Loaded = MobileAds.Initialized;
        }

        public void Show()
        {
            if (Loaded)
                Console.WriteLine("[AdMob] banner shown: " + AdUnitId);
        }

        public void Hide()
        {
            Console.WriteLine("[AdMob] banner hidden: " + AdUnitId);
        }
    }

    public class RewardedAd
    {
        public event Action OnAdFullScreenContentClosed;

        public static void Load(string adUnitId, AdRequest request, Action<RewardedAd, LoadAdError> adLoadCallback)
        {
            if (!MobileAds.Initialized || MobileAds.TestLoadFails)
            {
                Console.WriteLine("[AdMob] rewarded video failed to load: " + adUnitId);
                adLoadCallback(null, new LoadAdError());
                return;
            }
            adLoadCallback(new RewardedAd(), null);
        }

        public void Show(Action<Reward> userRewardEarnedCallback)
        {
            // The reward and the close come at once here; the real ad plays full-screen and may be
            // closed with no reward.
            Console.WriteLine("[AdMob] rewarded video watched to its end");
            userRewardEarnedCallback(new Reward());
            OnAdFullScreenContentClosed?.Invoke();
        }
    }
}
