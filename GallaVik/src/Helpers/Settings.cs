/*
 * Wraps the plugin settings store for one string value under a fixed key. Also offers helpers that
 * turn a stream's bytes into a Base64 string.
 */
using System.IO;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace GallaVik.Helpers
{
    public static class Settings
    {
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        const string SettingsKey = "settings_key";
        static readonly string SettingsDefault = string.Empty;

        #endregion


        public static string GeneralSettings
        {
            get
            {
                // Returns the empty string when nothing has been stored under the key yet.
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }

        public static string Convertbase64(Stream input)
        {
            // Reads the stream in 16 KB chunks from its current position until Read returns 0,
            // then encodes every byte that was read.
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return System.Convert.ToBase64String(ms.ToArray(), 0, System.Convert.ToInt32(ms.Length));
            }
        }

        public static string Convertbase64FromMS(MemoryStream input)
        {
           // ToArray takes the memory stream's whole contents regardless of Position, so every
           // byte is encoded even after the stream has been read.
           return System.Convert.ToBase64String(input.ToArray(), 0, System.Convert.ToInt32(input.Length));
        }
    }
}
