using DeviceHost;
using Xunit;

// One phone (one MAUI app, its statics and its server) at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GallaVik.Tests
{
    // What a user does first on a fresh phone: choose a community, log in.
    static class Steps
    {
        public static Phone Fresh()
        {
            Phone.Output = null;
            return Phone.Start(Path.Combine(Path.GetTempPath(), "gallavik-tests", Guid.NewGuid().ToString("N")), reset: true);
        }

        // Runs the commands as typed on the device; a command the device can't carry out fails the test.
        public static Phone Run(this Phone phone, params string[] commands)
        {
            foreach (var command in commands)
            {
                var reply = phone.Do(command);
                Assert.False(reply.StartsWith("??") || reply.StartsWith("!!"), command + " -> " + reply);
            }
            return phone;
        }

        public static Phone Community(string name) => Fresh().Run("tap Select Provider", "tap " + name);

        public static Phone LogIn(string community, string user, string password) =>
            Community(community).Run("type UserName " + user, "type Password " + password, "tap Login");

        public const string Sunrise = "Sunrise Oaks", Maple = "Maple Grove";
    }
}
