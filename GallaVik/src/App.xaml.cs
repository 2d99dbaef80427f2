/*
 * Starts App Center, checks the installed version against server version lists, sets the default
 * culture and chooses the first page, then tracks background state through lifecycle events and,
 * on iOS, adjusts bar colour and theme. The public static fields hold process-wide state, so
 * values such as IsLoggedIn and InBackground survive if App is constructed again. The constructor
 * blocks on the version request before routing. OnSleep sets InBackground, which a later
 * constructor reads to decide whether to reopen LeftMenu, and OnResume reopens it from the stored
 * notification status.
 */
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Pages;
using GallaVik.ResponseModel;
using System.Data;
using System.Globalization;
using DLToolkit.Maui.Controls.FlowListView;
using System.Linq;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace GallaVik
{
    public partial class App : Application
    {
        /// <summary>
        /// These static fields and properties are shared across the process; ScreenWidth and
        /// ScreenHeight stay 0 until assigned.
        /// </summary>
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static INavigation Navigation { get; internal set; }
        public static bool UseCustomKeyboardHeight = false;
        public static bool IsLoggedIn { get; set; }
        public static List<System.IO.MemoryStream> str = new List<System.IO.MemoryStream>();
        public static bool ShowAllProvider = false;
        public static string MMTitle = string.Empty;
        public static string OurCommTitle = string.Empty;
        public static bool CallMessagingCenter = false;
        public static string FilePath;
        public static string NotificationCount { get; set; }
        public static string ResidentMessageNotificationCount { get; set; }
        public static Stream AudioFile = null;
        public static bool InBackground { get; set; }
        public static bool PermissionIssue = false;
        public static bool IsRSVPInProcess = false;
        public static bool IsUserConsentDone = false;
        public static bool FireCheckChange = true;
        public static List<GetMobileTokens> AdminMobileTokens { get; set; }
        public static bool IsLoginByBiometric = false;
        public static bool IsSSOLogin = false;
        public static string Code = string.Empty;
        /// <summary>
        /// Half of ScreenWidth as a double: with ScreenWidth 1080 it is 540.0, and it is 0 while
        /// ScreenWidth is unset.
        /// </summary>
        public static double ActivityLabelWidthForLineBreak
        {
            get
            {
                return ScreenWidth * 0.5;
            }
        }

        public static int UserId = -1;
        public static bool IsForcePasswordUpdate = false;
        public static bool ShowExpirationWarning = false;
        /// <summary>
        /// Read from AppResource when App's static fields are initialised, before the constructor
        /// sets the culture, so the culture change below does not alter it.
        /// </summary>
        public static string ExpirationWarning = AppResource.ExpirationWarning;
        public static string AdminRegion = "en-US";
        public static bool IsDarkTheme = false;
        public static bool UseTemporaryHeight = false;
        public static int KeyboardHideCount = 0;

        public App()
        {
            // Analytics and Crashes are started before anything else in the constructor runs.
            AppCenter.Start("android=<android-app-secret>; ios=<ios-app-secret>", typeof(Analytics), typeof(Crashes));
            InitializeComponent();
            FlowListView.Init();
            var IsCommunitySelection = GallaVikPreferences.GetCommunitySelectionPageDisplayStatus();
            var version = DependencyService.Get<IGetVersion>().GetDeviceVersion();
            // .Result blocks the constructor until the version list returns, so no page is set
            // before the check finishes.
            var resultversions = RestApi.Instance.GetAsyncAppVersion(Domain.MobileAppVersions).Result;
            if (resultversions.Count > 0)
            {
                var CversionExit = true;
                if (Utility.IsIOS())
                {
                    // Finds the record named ios, ignoring case, and tests whether its Version
                    // entries contain the device version; a missing record gives null, which ==
                    // true turns into false.
                    var contain = resultversions.Where(x => x.Name.ToLower().Equals("ios")).FirstOrDefault()?.Version.Contains(version) == true;
                    if (!contain)
                    {
                       
                        // A match in the ios-test list still counts as found, but clearing
                        // CversionExit skips the Max check below and forces the update flag to
                        // true.
                        contain = resultversions.Where(x => x.Name.ToLower().Equals("ios-test")).FirstOrDefault()?.Version.Contains(version) == true;
                        if(contain)
                        {
                            CversionExit = false;
                        }

                    }
                    // Stores whether the version was found in either list.
                    GallaVikPreferences.SetVersionExits(contain);

                }
                else
                {
                    // Same lookup as the iOS branch, using the android and android-test records.
                    var contain = resultversions.Where(x => x.Name.ToLower().Equals("android")).FirstOrDefault()?.Version.Contains(version) == true;
                    if (!contain)
                    {
                        
                        contain = resultversions.Where(x => x.Name.ToLower().Equals("android-test")).FirstOrDefault()?.Version.Contains(version) == true;
                        if (contain)
                        {
                            CversionExit = false;
                        }
                    }
                    GallaVikPreferences.SetVersionExits(contain);
                }
                // Runs only for versions from the main list whose stored preference reports
                // support; the update flag becomes true only when the device version equals the
                // largest entry of that list.
                if(GallaVikPreferences.IsVersionSupported() && CversionExit)
                {
                    if(Utility.IsIOS())
                        GallaVikPreferences.SetUpdateVersionAvailable(resultversions.Where(x => x.Name.ToLower()== "ios").FirstOrDefault().Version.Max() == version);
                    else
                        GallaVikPreferences.SetUpdateVersionAvailable(resultversions.Where(x => x.Name.ToLower() == "android").FirstOrDefault().Version.Max() == version);
                }

                // Example: a version listed only under android-test gives contain true and
                // CversionExit false, so the flag is set to true here.
                if(!CversionExit)
                    GallaVikPreferences.SetUpdateVersionAvailable(true);
            }
            // The stored language becomes the default culture for threads that have not set their
            // own, before any page is created.
            var culture = new System.Globalization.CultureInfo(GallaVikPreferences.GetDefaultLanguage());
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            // When its display status is set, community selection takes precedence over both login
            // paths.
            if (IsCommunitySelection)
            {
                MainPage = new NavigationPage(new CommunitiesSelection())
                {
                    BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor)
                };
            }
            else
            {
                // Both flags are static, so this path runs when App is rebuilt in a process that
                // was logged in and went through OnSleep; Android also stores the notification
                // status that OnResume checks.
                if (IsLoggedIn && InBackground)
                {
                    if (Utility.IsAndroid())
                        GallaVikPreferences.SetFromNotificationStatus(true);
                    MainPage = new NavigationPage(new Login())
                    {
                        BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor)
                    };

                    // LeftMenu is pushed without awaiting, with the stored original login details,
                    // leaving Login beneath it on the stack.
                    this.MainPage.Navigation.PushAsync(new LeftMenu(GallaVikPreferences.GetOriginalLoginDetails()));
                }
                else
                {
                    // Clears the stored notification status so OnResume does not replace the page.
                    GallaVikPreferences.SetFromNotificationStatus(false);
                    MainPage = new NavigationPage(new Login())
                    {
                        BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor)
                    };
                }
            }
        }
        /// <summary>
        /// On other platforms nothing runs here, not even base.OnStart.
        /// </summary>
        protected override void OnStart()
        {
            if (Utility.IsIOS())
            {
                base.OnStart();
                var theme = DependencyService.Get<IEnvironment>().GetOperatingSystemTheme();
                SetTheme(theme);
            }
        }
        /// <summary>
        /// InBackground is set on every platform; only iOS changes the bar colour.
        /// </summary>
        protected override void OnSleep()
        {
            if (Utility.IsIOS())
                DependencyService.Get<INavigationBarColorChanger>().changeColor("black");

            InBackground = true;
        }
        /// <summary>
        /// Any exception is caught and dropped, so a failure in an earlier step skips the rest,
        /// including clearing InBackground.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                if (Utility.IsIOS())
                {
                    DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
                    DependencyService.Get<IRegisterNotification>().ResetBadge();
                }

                // Replaces the whole page stack with a new LeftMenu root.
                if (IsLoggedIn && GallaVikPreferences.GetFromNotificationStatus())
                {
                    MainPage = new NavigationPage(new LeftMenu(GallaVikPreferences.GetOriginalLoginDetails()));
                }
                InBackground = false;

                if (Utility.IsIOS())
                {
                    var theme = DependencyService.Get<IEnvironment>().GetOperatingSystemTheme();
                    SetTheme(theme);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only a dark theme changes anything; a light theme never resets IsDarkTheme, so once it
        /// is true it stays true for the process.
        /// </summary>
        private void SetTheme(Theme theme)
        {
            if (theme == Theme.Dark)
            {
                DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
                IsDarkTheme = true;
            }
        }
    }
}
