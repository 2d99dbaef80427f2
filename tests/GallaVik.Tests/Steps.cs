using DeviceHost;
using Xunit;

// One phone (one MAUI app, its statics and its server) at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GallaVik.Tests
{
    // What a user does first on a fresh phone: choose a community, log in.
    static class Steps
    {
        // A new phone, with its own server unless one is given (a server outlives the phones of several people).
        public static Phone Fresh(string server = null)
        {
            Phone.Output = null;
            return Phone.Start(Path.Combine(Path.GetTempPath(), "gallavik-tests", Guid.NewGuid().ToString("N")), server, reset: true);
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

        public static Phone Community(string name, string server = null) => Fresh(server).Run("tap Select Provider", "tap " + name);

        public static Phone LogIn(string community, string user, string password, string server = null) => Consent(
            Community(community, server).Run("type UserName " + user, "type Password " + password, "tap Login"));

        // A Sunrise user who has not given consent yet is asked first; both boxes start ticked.
        public static Phone Consent(Phone phone) => phone.Current is GallaVik.Pages.UserConsentPopup ? phone.Run("tap Accept") : phone;

        public const string Sunrise = "Sunrise Oaks", Maple = "Maple Grove";
    }
}
