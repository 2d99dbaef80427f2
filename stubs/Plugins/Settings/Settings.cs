// Stand-in for Xam.Plugins.Settings: a key/value store kept in a JSON file in the phone's folder.
using System.Text.Json;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
        void Remove(string key, string fileName = null);
        bool Contains(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public class CrossSettings : ISettings
    {
        public static ISettings Current { get; } = new CrossSettings();

        /// <summary>
        /// Every fileName argument is ignored, so all keys share this one file, whereas the real
        /// plugin keeps a separate platform preference store for each file name.
        /// </summary>
        static string FilePath => Path.Combine(Plugins.Device.Folder, "settings.json");

        Dictionary<string, string> Load()
        {
            var path = FilePath;
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
        }

        T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (this) return Load().TryGetValue(key, out var v) ? parse(v) : defaultValue;
        }

        bool Set(string key, string value)
        {
            lock (this)
            {
                var all = Load();
                all[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, v => v);
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, bool.Parse);
        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue, int.Parse);
        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value.ToString());

        public bool Contains(string key, string fileName = null)
        {
            lock (this) return Load().ContainsKey(key);
        }

        public void Remove(string key, string fileName = null)
        {
            lock (this)
            {
                var all = Load();
                if (all.Remove(key)) File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
        }
    }
}
