// Stand-in for Unity Analytics (UnityEngine.Analytics): there is no analytics service here, so an
// event is printed with its values.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("[Analytics] " + customEventName + " " + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)));
        }
    }

    public static class AnalyticsSessionInfo
    {
        public static readonly string userId = Guid.NewGuid().ToString("N");
    }
}

// GameManagerCtrl names these namespaces in a using and calls nothing from them; the types below
// only let the usings resolve.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Score
    {
    }
}
