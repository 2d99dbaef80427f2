// Stand-in for Microsoft.AppCenter (+Analytics, +Crashes), an analytics service: it only keeps what the app reports.
namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string UserId { get; private set; }
        public static void Start(string appSecret, params Type[] services) { }
        public static void SetUserId(string userId) => UserId = userId;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<(string Name, IDictionary<string, string> Properties)> Events { get; } = new();
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) => Events.Add((name, properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes { }
}
