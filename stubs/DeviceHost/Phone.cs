// Stands in for the Android phone and the app's Android head (MainApplication + MainActivity): sets up the main
// thread, the platform services and the app's DependencyService implementations, points the app's fixed hosts at
// SmileServer, starts the app in a window and lets a console or a test look at it and touch it.
// One phone per process at a time (the app, MAUI and the stand-ins keep static state).
using System.Diagnostics.Metrics;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Plugin.Settings;
using SmileServer;

namespace DeviceHost;

public sealed class Phone : IDisposable
{
    public static Phone Instance { get; private set; }

    // What the device did besides the screen ("[device] ..." lines), in order; also written to Output.
    public static readonly List<string> Events = new();
    public static Action<string> Output = Console.WriteLine;

    public static void Log(string line)
    {
        lock (Events) Events.Add(line);
        Output?.Invoke(line);
    }

    public string Folder { get; private set; }        // the phone's storage (app data, settings, Download/)
    public string AppFiles { get; private set; }      // the files the app ships (Android assets)
    public string ServerUrl { get; private set; }     // SmileServer root, no trailing slash
    public WebApplication Server { get; private set; } // the in-process server, when this phone started one
    public string DeviceId { get; private set; }
    public string PushToken => "fcm-" + DeviceId;      // the phone's FCM token
    public UiLoop Loop { get; private set; }
    public Application App { get; private set; }
    public Window Window { get; private set; }
    public Screen Screen { get; private set; }
    public bool Closed { get; set; }                  // the app closed itself (ICloseApplication)
    public bool PushRegistered { get; set; }
    public int Badge { get; set; }
    public string Notification { get; private set; } // the push notification shown ("title: body"), until tapped
    public List<string> Calendar { get; } = new();    // the phone's calendar app

    public Page Current => Screen.Current;
    public List<string> Toasts => Controls.UserDialogs.Maui.UserDialogs.Toasts;
    public string Loading => Controls.UserDialogs.Maui.UserDialogs.Loading;
    public string Dialog => AlertProxy.Pending.FirstOrDefault()?.Text;

    public static string DefaultFolder => Path.Combine(Path.GetTempPath(), "gallavik-phone");

    /// <summary>Starts the phone with the app. folder: the phone's storage (default under the temp dir), kept
    /// between runs unless reset; serverUrl: a running SmileServer, else one is started in-process on 127.0.0.1.</summary>
    public static Phone Start(string folder = null, string serverUrl = null, bool reset = false)
    {
        Instance?.Dispose();
        var phone = new Phone { Folder = Path.GetFullPath(folder ?? DefaultFolder), AppFiles = Path.Combine(AppContext.BaseDirectory, "AppFiles") };
        if (reset && Directory.Exists(phone.Folder)) Directory.Delete(phone.Folder, true);
        Directory.CreateDirectory(phone.Folder);
        phone.DeviceId = "console-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(phone.Folder)))[..12].ToLowerInvariant();
        Instance = phone;

        if (serverUrl == null)   // off the main thread: the server's start blocks on its own awaits
        {
            phone.Server = Task.Run(() => SmileServerHost.Start("http://127.0.0.1:0")).Result;
            serverUrl = phone.Server.BaseAddress();
        }
        phone.ServerUrl = serverUrl.TrimEnd('/');

        // The phone's language and its main thread (before the app: MAUI captures the dispatcher when it is built).
        // Only the defaults: the app switches language by setting them, and the main thread follows them.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new("en-US");
        phone.Loop = new UiLoop();
        phone.Loop.Adopt();
        DispatcherProvider.SetCurrent(new LoopDispatcher(phone.Loop));
        HttpWatch.Start();


        Essentials.Install(phone.Folder, phone.AppFiles);
        Dependencies.Register();
        AlertProxy.Pending.Clear();
        phone.Toasts.Clear();
        Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();

        // What MainActivity.OnCreate sets on App: screen size in dp and the Download folder.
        GallaVik.App.ScreenWidth = 392;
        GallaVik.App.ScreenHeight = 872;
        GallaVik.App.FilePath = Directory.CreateDirectory(Path.Combine(phone.Folder, "Download")).FullName + Path.DirectorySeparatorChar;
        phone.PointAtServer();

        // The app, as MauiApplication starts it, in one window (nobody else creates one headless).
        var mauiApp = GallaVik.MauiProgram.CreateMauiApp();
        var platform = new PlatformApp { Services = mauiApp.Services };
        IPlatformApplication.Current = platform;
        phone.App = (Application)mauiApp.Services.GetRequiredService<IApplication>();   // runs App()
        platform.Application = phone.App;
        phone.Window = (Window)((IApplication)phone.App).CreateWindow(new ActivationState(new MauiContext(mauiApp.Services)));
        AlertProxy.Attach(phone.Window);
        phone.Screen = new Screen(phone.Window, phone.Loop);
        phone.App.DescendantAdded += (_, e) => { if (e.Element is Page p) p.IsPlatformEnabled = true; };   // else alerts stay queued
        foreach (var p in ((IVisualTreeElement)phone.Window).GetVisualTreeDescendants().OfType<Page>()) p.IsPlatformEnabled = true;
        ((IWindow)phone.Window).Created();     // App.OnStart
        ((IWindow)phone.Window).Activated();
        phone.push = new Timer(_ => phone.FetchPushes(), null, 1000, 1000);
        phone.Pump();
        return phone;
    }

    // In place of FCM and MyFirebaseMessagingService: pushes for this phone's token come from the server; each is shown
    // (setting FromNotificationStatus and the badge) only while the user's notification preference is on.
    Timer push;
    static readonly HttpClient Fcm = new();

    async void FetchPushes()
    {
        try
        {
            var json = await Fcm.GetStringAsync($"{ServerUrl}/fcm/{PushToken}");
            foreach (var p in System.Text.Json.JsonDocument.Parse(json).RootElement.EnumerateArray())
            {
                var text = p.GetProperty("Title").GetString() + ": " + p.GetProperty("Body").GetString();
                Loop.Post(() =>
                {
                    if (!GallaVik.Helpers.GallaVikPreferences.GetNotificationPreference()) return;
                    GallaVik.Helpers.GallaVikPreferences.SetFromNotificationStatus(true);
                    Badge = 1;
                    Notification = text;
                });
            }
        }
        catch (Exception)
        {
        }
    }

    // Tapping the notification: the app goes to the background and Android brings its activity back.
    string TapNotification()
    {
        if (Notification == null) return "?? no notification is shown";
        Notification = null;
        var w = (IWindow)Window;
        w.Deactivated();
        w.Stopped();     // App.OnSleep
        Pump();
        w.Resumed();     // App.OnResume
        w.Activated();
        return "";
    }

    // The app's fixed hosts are settings read with coded defaults; the phone points them at the server. A community
    // chosen in an earlier run keeps working when the in-process server comes up on another port.
    void PointAtServer()
    {
        var s = CrossSettings.Current;
        var lastFile = Path.Combine(Folder, "server.txt");
        var last = File.Exists(lastFile) ? File.ReadAllText(lastFile).Trim() : null;
        if (last != null && last != ServerUrl)
            foreach (var key in new[] { "BaseUrl", "oldBaseUrl" })
            {
                var v = s.GetValueOrDefault(key, "");
                if (v.StartsWith(last + "/")) s.AddOrUpdateValue(key, ServerUrl + v[last.Length..]);
            }
        File.WriteAllText(lastFile, ServerUrl);
        s.AddOrUpdateValue("Game_place_BaseUrl", ServerUrl + "/");
        s.AddOrUpdateValue("GameUrl", ServerUrl);
        s.AddOrUpdateValue("SitesBaseUrl", ServerUrl + "/");
        s.AddOrUpdateValue("NotifyBaseUrl", ServerUrl + "/");
    }

    /// <summary>The visible page as text (numbered refs for Do), then the loading hud, new toasts and an open dialog.</summary>
    public string Render()
    {
        rendered = true;
        return Screen.Render();
    }

    bool rendered;

    /// <summary>Runs one command (see Screen.Help) as the user would, then lets the app run until idle.
    /// Returns "" or the device's reply ("?? ..." for a mistake). Numbers are those of the last Render; without a
    /// Render since the last command, the screen is read afresh first.</summary>
    public string Do(string command)
    {
        Loop.Adopt();
        if (!rendered) Screen.Render();
        rendered = false;
        var words = command.Trim().Split(' ', 2);
        string reply;
        if (words[0] == "notification") reply = TapNotification();
        else if (words[0] == "sleep")
        {
            Pump(TimeSpan.FromMilliseconds(int.TryParse(words.ElementAtOrDefault(1), out var ms) ? ms : 1000), true);
            reply = "";
        }
        else
        {
            try
            {
                reply = Screen.Do(command);
                // A name not on the screen yet (the app still busy off its main thread): the user waits up to 5 s for it.
                for (var end = DateTime.UtcNow.AddSeconds(5); reply.StartsWith("?? nothing called") && DateTime.UtcNow < end; reply = Screen.Do(command))
                {
                    Pump(TimeSpan.FromMilliseconds(200), true);
                    Screen.Render();
                }
            }
            catch (Exception e) { reply = "!! app exception: " + (e is System.Reflection.TargetInvocationException t ? t.InnerException : e); }
        }
        Pump();
        return reply;
    }

    /// <summary>Runs the app's main thread until it is idle: nothing queued for `quiet` (default 100 ms) and no
    /// HTTP request in flight or ended within it; at most 30 s. With `full`, runs for the whole time given.</summary>
    public void Pump(TimeSpan? quiet = null, bool full = false)
    {
        Loop.Adopt();
        var q = quiet ?? TimeSpan.FromMilliseconds(100);
        var end = DateTime.UtcNow + (full ? q : TimeSpan.FromSeconds(30));
        while (DateTime.UtcNow < end)
        {
            var wait = full ? end - DateTime.UtcNow : q;
            if (wait <= TimeSpan.Zero) break;
            if (!Loop.RunOne(wait) && !full && HttpWatch.Active == 0 && DateTime.UtcNow - HttpWatch.LastEnded >= q) return;
        }
    }

    /// <summary>Runs the app until the condition holds (checked between UI work items); false on timeout.</summary>
    public bool Until(Func<bool> condition, TimeSpan? timeout = null)
    {
        Loop.Adopt();
        var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
        while (!condition())
        {
            if (DateTime.UtcNow > end) return false;
            Loop.RunOne(TimeSpan.FromMilliseconds(20));
        }
        return true;
    }

    public void Dispose()
    {
        if (Instance == this) Instance = null;
        push?.Dispose();
        // The app closes as on a phone: its window is destroyed, so the page on screen disappears and stops polling.
        Loop.Adopt();
        ((IWindow)Window)?.Destroying();
        Window = null;
        var server = Server;
        if (server != null) Task.Run(() => server.StopAsync()).Wait();
        Server = null;
    }

    class PlatformApp : IPlatformApplication
    {
        public IServiceProvider Services { get; set; }
        public IApplication Application { get; set; }
    }

    // Counts the app's HTTP requests in flight (.NET's http.client.active_requests), so Pump waits for replies.
    static class HttpWatch
    {
        static MeterListener listener;
        static long active;
        public static long Active => Interlocked.Read(ref active);
        public static DateTime LastEnded { get; private set; }   // a reply's reading may go on off the main thread

        public static void Start()
        {
            if (listener != null) return;
            listener = new MeterListener
            {
                InstrumentPublished = (i, l) => { if (i.Meter.Name == "System.Net.Http" && i.Name == "http.client.active_requests") l.EnableMeasurementEvents(i); },
            };
            listener.SetMeasurementEventCallback<long>((_, m, _, _) => { Interlocked.Add(ref active, m); if (m < 0) LastEnded = DateTime.UtcNow; });
            listener.Start();
        }
    }
}
