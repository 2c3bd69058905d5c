// Stand-in for Unity Ads (UnityEngine.Advertisements): there is no ad network here. Once
// initialised a video is ready and is watched to its end (Finished); it prints what it shows. Only
// a test's own call sets TestReady or TestResult to make it not ready, skipped or failed.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool Initialized;
        public static bool TestReady = true;
        public static ShowResult TestResult = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            Initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return Initialized && TestReady;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[Unity Ads] " + placementId + " shown: " + TestResult);
            options.resultCallback(TestResult);
        }
    }
}
