// Stands in for MAUI Essentials' Android implementations the app calls (DeviceInfo, DeviceDisplay, AppInfo,
// Connectivity, FileSystem, SecureStorage, Browser, Launcher, Clipboard, Permissions), installed through their
// internal SetDefault/SetCurrent; Permissions (no seam) through a Harmony patch.
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Networking;

namespace DeviceHost;

public static class Essentials
{
    static bool patched;

    public static void Install(string folder, string appFiles)
    {
        Set(typeof(DeviceInfo), new PhoneInfo());
        Set(typeof(DeviceDisplay), new Display());
        Set(typeof(AppInfo), new App());
        Set(typeof(Connectivity), new Network());
        Set(typeof(FileSystem), new Files(folder, appFiles));
        Set(typeof(SecureStorage), new Secure(Path.Combine(folder, "securestorage.json")));
        Set(typeof(Browser), new Web());
        Set(typeof(Launcher), new Web());
        Set(typeof(Clipboard), new Board());
        if (patched) return;
        patched = true;
        var harmony = new HarmonyLib.Harmony("devicehost.permissions");
        // A Harmony prefix that returns false skips the original method, so CheckStatusAsync and
        // RequestAsync return Granted without a prompt, unlike MAUI, which asks the user and can
        // return Denied.
        foreach (var name in new[] { "CheckStatusAsync", "RequestAsync" })
            harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod(name),
                prefix: new HarmonyLib.HarmonyMethod(typeof(Essentials).GetMethod(nameof(Granted), BindingFlags.NonPublic | BindingFlags.Static)));
    }

    static void Set(Type api, object impl) =>
        api.GetMethods(BindingFlags.NonPublic | BindingFlags.Static).Single(m => m.Name is "SetDefault" or "SetCurrent").Invoke(null, [impl]);

    // Every permission the app asks for is granted (the user allowed them at install).
    static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }

    class PhoneInfo : IDeviceInfo
    {
        public string Model => "Console";
        public string Manufacturer => "DeviceHost";
        public string Name => "console";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    class Display : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }
        public DisplayInfo MainDisplayInfo => new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60f);
        /// <summary>
        /// Handlers are dropped, so this event is never raised, unlike MAUI, which raises it on
        /// rotation.
        /// </summary>
        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
    }

    class App : IAppInfo
    {
        public string PackageName => "com.pelroro.gallavik";
        public string Name => "GallaVik";
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "1";
        public void ShowSettingsUI() => Phone.Log("[device] app settings opened");
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    class Network : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
        /// <summary>
        /// Always reports Internet and never raises ConnectivityChanged, unlike MAUI, which follows
        /// the device's real network state.
        /// </summary>
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    // The app's data folder is the phone's folder; its shipped files (Android assets) are AppFiles/ beside the host.
    class Files(string folder, string appFiles) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(folder).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(appFiles, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(appFiles, filename)));
    }

    // Kept in a JSON file in the phone's folder, so it survives restarts as on a phone.
    class Secure(string file) : ISecureStorage
    {
        Dictionary<string, string> Load() => File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new();
        void Save(Dictionary<string, string> all) => File.WriteAllText(file, JsonSerializer.Serialize(all));

        public Task<string> GetAsync(string key)
        {
            lock (this) return Task.FromResult(Load().GetValueOrDefault(key));
        }

        public Task SetAsync(string key, string value)
        {
            lock (this) { var all = Load(); all[key] = value; Save(all); }
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            lock (this) { var all = Load(); var removed = all.Remove(key); Save(all); return removed; }
        }

        public void RemoveAll()
        {
            lock (this) Save(new());
        }
    }

    class Web : IBrowser, ILauncher
    {
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { Phone.Log($"[device] browser opens {uri}"); return Task.FromResult(true); }
        /// <summary>
        /// Returns true for any URI, unlike MAUI's Launcher, which checks whether an installed app
        /// can handle it.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri) { Phone.Log($"[device] opens {uri}"); return Task.FromResult(true); }
        public Task<bool> OpenAsync(OpenFileRequest request) { Phone.Log($"[device] opens file {request.File?.FullPath}"); return Task.FromResult(true); }
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    class Board : IClipboard
    {
        string text;
        public bool HasText => text != null;
        public Task SetTextAsync(string value) { text = value; Phone.Log($"[device] copied: {value}"); return Task.CompletedTask; }
        public Task<string> GetTextAsync() => Task.FromResult(text);
        /// <summary>
        /// Never raised, unlike MAUI, which raises it when the clipboard content changes.
        /// </summary>
        public event EventHandler<EventArgs> ClipboardContentChanged { add { } remove { } }
    }
}
