// Stands in for the Android implementations of the app's DependencyService interfaces (Droid/Depandencies/*,
// Droid/IToastImplementation), registered as MainApplication does, plus MAUI's named font sizes. The phone's answers come from the console user.
using GallaVik;
using GallaVik.DependancyService;
using GallaVik.GenricMethod;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace DeviceHost;

public static class Dependencies
{
    static bool registered;

    public static void Register()
    {
        if (registered) return;   // DependencyService is process-wide; the stand-ins read Phone.Instance
        registered = true;
        DependencyService.RegisterSingleton<IToast>(new Toast());
        DependencyService.RegisterSingleton<IDevice>(new DeviceId());
        DependencyService.RegisterSingleton<IGetVersion>(new Version());
        DependencyService.RegisterSingleton<INavigationBarColorChanger>(new NavigationBar());
        DependencyService.RegisterSingleton<IPicturePicker>(new PicturePicker());
        DependencyService.RegisterSingleton<IFileReader>(new FileReader());
        DependencyService.RegisterSingleton<IDownloader>(new Downloader());
        DependencyService.RegisterSingleton<IRegisterNotification>(new Notifications());
        DependencyService.RegisterSingleton<GallaVik.DependancyService.ITextToSpeech>(new Speech());
        DependencyService.RegisterSingleton<IShareContent>(new Share());
        DependencyService.RegisterSingleton<IEnvironment>(new Environment());
        DependencyService.RegisterSingleton<ICloseApplication>(new Close());
        DependencyService.RegisterSingleton<ICalendarService>(new Calendar());
        DependencyService.RegisterSingleton<IEventScheduler>(new Calendar());
        DependencyService.RegisterSingleton<IBaseUrl>(new BaseUrl());
        DependencyService.RegisterSingleton<IAuthenticationService>(new Biometric());
        DependencyService.RegisterSingleton<PhoneCallService>(new Dialler());
        DependencyService.RegisterSingleton<IAudio>(new Audio());
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new FontSizes());   // MAUI's own, for FontSize="Large"
    }

    // Android's named font sizes (sp), as MAUI's Android head has them.
    class FontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => 14,
        };
    }

    static Phone P => Phone.Instance;

    // Android Toast: shown on the device's screen (the next print of the page lists it).
    class Toast : IToast
    {
        public void ShowToast(string message) => Controls.UserDialogs.Maui.UserDialogs.Toasts.Add(message);
    }

    // Build.Serial: the same for the same phone folder.
    class DeviceId : IDevice
    {
        public string GetIdentifier() => P.DeviceId;
    }

    // The installed app's version: the one the server lists for android.
    class Version : IGetVersion
    {
        public string GetDeviceVersion() => "1.0.0";
        public string GetVersionNumber() => "1.0.0";
        public string GetBuildNumber() => "1";
    }

    class NavigationBar : INavigationBarColorChanger
    {
        public void changeColor(string color) { }
    }

    // The gallery/file chooser: the user names a file in the phone's folder; cancel gives null, as on Android.
    // Like MainActivity.OnActivityResult, the picked file's extension is recorded in FileExtension.
    class PicturePicker : IPicturePicker
    {
        public async Task<List<Stream>> GetMultipleImageStreamAsync()
        {
            var files = await Plugins.Device.AskFiles("Select Picture");
            if (files == null || files.Count == 0) return null;
            foreach (var f in files) FileExtension.SetFileExtension(Path.GetExtension(f));
            return files.Select(f => (Stream)new MemoryStream(File.ReadAllBytes(f))).ToList();
        }

        public Task<Stream> GetImageStreamAsync() => Pick("Select Picture");
        public Task<Stream> GetImageVedioStreamAsync() => Pick("Select Picture");
        public Task<Stream> GetVideoStreamAsync() => Pick("Select Video");
        public Task<Stream> GetFileStreamAsync() => Pick("Select File");
        public Task<Stream> GetAudioStreamAsync() => Pick("Select Media");

        static async Task<Stream> Pick(string title)
        {
            var file = (await Plugins.Device.AskFiles(title))?.FirstOrDefault();
            if (file == null) return null;
            FileExtension.SetFileExtension(Path.GetExtension(file));
            return new MemoryStream(File.ReadAllBytes(file));
        }
    }

    // Reads the app's shipped files (Android assets); a guide is "opened" by showing its name and first lines.
    class FileReader : IFileReader
    {
        public string GetStream(string fileName) => File.ReadAllText(Path.Combine(P.AppFiles, fileName));

        public void ReadDocument(string fileName)
        {
            var path = Path.Combine(P.AppFiles, fileName);
            if (!File.Exists(path))
            {
                Controls.UserDialogs.Maui.UserDialogs.Toasts.Add("No Application Available to View this document");
                return;
            }
            var copy = Path.Combine(FileSystem.Current.AppDataDirectory, fileName);   // Android copies it out first
            File.Copy(path, copy, true);
            Phone.Log($"[device] document viewer opens {fileName}:\n{Head(copy)}");
        }
    }

    // Download manager: fetches the URL into the phone's Download folder.
    class Downloader : IDownloader
    {
        public async void DownloadFile(string filePath)
        {
            try
            {
                var dir = Directory.CreateDirectory(Path.Combine(P.Folder, "Download")).FullName;
                var target = Path.Combine(dir, Path.GetFileName(new Uri(filePath).LocalPath));
                using var http = new HttpClient();
                await File.WriteAllBytesAsync(target, await http.GetByteArrayAsync(filePath));
                Phone.Log($"[device] downloaded {filePath} to {target}");
            }
            catch (Exception e)
            {
                Phone.Log($"[device] download of {filePath} failed: {e.Message}");
            }
        }

        public void OpenFile(string filePath)
        {
            if (File.Exists(filePath)) Phone.Log($"[device] viewer opens {filePath}:\n{Head(filePath)}");
            else Controls.UserDialogs.Maui.UserDialogs.Toasts.Add("No Application Available to View this document");
        }
    }

    // Firebase push: Register records the preference and sends this phone's token to the server the way the
    // Android RegisterNotification does (only when the token or the base URL changed).
    class Notifications : IRegisterNotification
    {
        public async void Register()
        {
            try
            {
                GallaVikPreferences.SetNotificationPreference(true);
                P.PushRegistered = true;
                var token = P.PushToken;
                if (GallaVikPreferences.GetDeviceToken() != token || GallaVikPreferences.GetBaseUrl() != GallaVikPreferences.GetOldBaseUrl())
                {
                    var oldToken = GallaVikPreferences.GetDeviceToken();
                    GallaVikPreferences.SetDeviceTokend(token);
                    var url = GallaVikPreferences.GetBaseUrl() + Domain.ApiToken;
                    var login = GallaVikPreferences.GetLoginDetails();
                    await GallaVik.ApiHandler.RestApi.Instance.GetAsyncData_GetApi<bool>(
                        new GallaVik.ApiHandler.Get_API_Url().SaveMobileAppToken(url, login.UserId, "ANDROID", token, true, oldToken),
                        true, GenricHeaderSetting.SetHeader(), false);
                }
                Phone.Log("[device] push notifications registered");
            }
            catch (Exception)
            {
            }
        }

        public void DeRegister()
        {
            GallaVikPreferences.SetNotificationPreference(false);
            P.PushRegistered = false;
            Phone.Log("[device] push notifications off");
        }

        public void ResetBadge()
        {
            P.Badge = 0;
        }
    }

    class Speech : GallaVik.DependancyService.ITextToSpeech
    {
        public void Speak(string text)
        {
            if (!string.IsNullOrWhiteSpace(text)) Phone.Log($"[device] says: {text}");
        }

        public void Stop() => Phone.Log("[device] speech stopped");
    }

    class Share : IShareContent
    {
        public void ShareString(string content) => Phone.Log($"[device] share: {content}");
    }

    class Environment : IEnvironment
    {
        public Theme GetOperatingSystemTheme() => Theme.Light;
        public Task<Theme> GetOperatingSystemThemeAsync() => Task.FromResult(Theme.Light);
    }

    class Close : ICloseApplication
    {
        public void closeApplication()
        {
            Phone.Log("[device] app closed");
            P.Closed = true;
        }
    }

    // The phone's calendar app: events are kept in Phone.Calendar.
    class Calendar : ICalendarService, IEventScheduler
    {
        public Task<(bool isAdded, string message)> AddEventToCalendar(DateTime startDate, DateTime endDate, string title, string description, string location)
        {
            Add($"{title} | {startDate:yyyy-MM-dd HH:mm} - {endDate:yyyy-MM-dd HH:mm} | {location} | {description}");
            return Task.FromResult((true, "Event added to the calendar"));
        }

        public Task<bool> AddAppointment(SELTETECPortal_Events model)
        {
            Add($"{model.Title} | {model.ExpireDate:yyyy-MM-dd} {model.ExpireTime} | {model.WhereWhen} {model.Description}");
            return Task.FromResult(true);
        }

        static void Add(string entry)
        {
            P.Calendar.Add(entry);
            Phone.Log($"[device] calendar: added {entry}");
        }
    }

    class BaseUrl : IBaseUrl
    {
        public string Get() => new Uri(P.AppFiles + Path.DirectorySeparatorChar).AbsoluteUri;
    }

    // Fingerprint sensor: the user says whether the touch matched ("none": this phone has no sensor).
    class Biometric : IAuthenticationService
    {
        public async Task<string> EnableBiometric()
        {
            var answer = await Touch(Constant.AuthenticateToAccessData);
            if (answer == "none") return Constant.BiometricNotAvailable;
            GallaVikPreferences.SetBiometricPreference(answer == "yes");
            return answer == "yes" ? Constant.AuthenticationSucceeded : Constant.AuthenticationFailed;
        }

        public async Task<bool> AuthenticationByBiometric() => await Touch(Constant.AuthenticateToUseSmile) == "yes";

        static async Task<string> Touch(string why) =>
            (await Plugins.Device.Ask(Constant.Authentication, $"{why} - touch the sensor? yes/no (none: no sensor)"))?.Trim().ToLowerInvariant();
    }

    class Dialler : PhoneCallService
    {
        public Task PhoneNumberCallAsync(string phone)
        {
            Phone.Log($"[device] dialling {phone}");
            return Task.CompletedTask;
        }
    }

    class Audio : IAudio
    {
        public void PlayAudioFile(string fileName) => Phone.Log($"[device] playing {fileName}");
        public void Pause(string fileName) => Phone.Log($"[device] paused {fileName}");
    }

    // The first lines of a file as the device shows them (binary bytes left out).
    static string Head(string path)
    {
        var bytes = File.ReadAllBytes(path).Take(400).ToArray();
        var text = new string(System.Text.Encoding.UTF8.GetString(bytes).Select(c => char.IsControl(c) && c != '\n' ? ' ' : c).ToArray());
        return "    " + string.Join("\n    ", text.Split('\n').Take(6).Select(l => l.TrimEnd()));
    }
}
