/*
 * Static helpers used across the app: random codes, HTML-to-text cleanup, analytics events, date
 * and French time formatting, opening the user guide, permission and connectivity checks, page
 * navigation and device checks. TrackPageEvent, TrackCustomEvent, both date formatters and
 * OpenGuide read GallaVikPreferences on every call. Their output therefore follows whatever
 * language, role, Sunrise flag, community name and user name are stored at that moment. The only
 * static state is the cached audio recorder, which is created on first request and then reused.
 */
using Newtonsoft.Json;
using Plugin.Maui.Audio;
using GallaVik.DependancyService;
using System.Globalization;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Networking;
namespace GallaVik.Helpers
{
    public static class Utility
    {
        /// <summary>
        /// Null until the first GetRecorder call. After that it holds the single recorder that
        /// every caller shares.
        /// </summary>
        private static Plugin.Maui.Audio.IAudioRecorder _recorder;

        /// <summary>
        /// Builds its own Random on each call. Characters are uppercase A to Z and the digits 0 to
        /// 9.
        /// </summary>
        public static string RandomString(int length)
        {
            // There are 36 symbols, and each output character is an independent pick of an index
            // from 0 to 35. A length of 0 returns an empty string. A negative length throws from
            // Enumerable.Repeat.
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var _random = new Random();
            return new string(Enumerable.Repeat(chars, length)
                .Select(s => s[_random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Converts simple HTML into plain text. Tags are handled in a fixed order, and
        /// &lt;/span&gt;, &lt;/a&gt;, &lt;/p&gt; and &lt;/b&gt; each become a newline.
        /// </summary>
        public static string GetHtmlFormattedString(string originalMessage)
        {
            // Entities are decoded first. The later "&nbsp;" and "nbsp;" replacements catch text
            // that still contains them after decoding.
            string message = System.Net.WebUtility.HtmlDecode(originalMessage);
            // Every later step also checks for null, so a null decoded message skips each
            // replacement and is returned as null.
            if (message != null && message.Contains("&nbsp;"))
                message = message.Replace("&nbsp;", " ");
            if (message != null && message.Contains("nbsp;"))
                message = message.Replace("nbsp;", " ");
            if (message != null && message.Contains("<o:p></o:p>"))
                message = message.Replace("<o:p></o:p>", "");
            if (message != null && message.Contains("<div"))
            {
                // The break is needed because an opening tag with no later '>' would keep Contains
                // true forever. After a break, that unclosed opening and any later ones stay in
                // the text.
                while (message.Contains("<div"))
                {
                    int startIndex = message.IndexOf("<div");
                    // Removes from "<div" through the next '>'. For "<div class=x>hi", the tag is
                    // 13 characters and "hi" remains.
                    int endIndex = message.IndexOf(">", startIndex);
                    if (endIndex < 0)
                        break;
                    int indexOfDiv = endIndex - startIndex + 1;
                    message = message.Remove(startIndex, indexOfDiv);
                }
            }
            if (message != null && message.Contains("</div>"))
                message = message.Replace("</div>", "");
            if (message != null && message.Contains("<br/>"))
                message = message.Replace("<br/>", "\n");
            if (message != null && message.Contains("<br>"))
                message = message.Replace("<br>", "\n");
            if (message != null && message.Contains("<span"))
            {
                while (message.Contains("<span"))
                {
                    int startIndex = message.IndexOf("<span");
                    int endIndex = message.IndexOf(">", startIndex);
                    if (endIndex < 0)
                        break;
                    int indexOfDiv = endIndex - startIndex + 1;
                    message = message.Remove(startIndex, indexOfDiv);
                }
            }
            if (message != null && message.Contains("</span>"))
                message = message.Replace("</span>", "\n");
            // The "<a" prefix also matches other tags that start with "a", such as "<abbr", so
            // those are stripped the same way.
            if (message != null && message.Contains("<a"))
            {
                while (message.Contains("<a"))
                {
                    int startIndex = message.IndexOf("<a");
                    int endIndex = message.IndexOf(">", startIndex);
                    if (endIndex < 0)
                        break;
                    int indexOfDiv = endIndex - startIndex + 1;
                    message = message.Remove(startIndex, indexOfDiv);
                }
            }
            if (message != null && message.Contains("</a>"))
                message = message.Replace("</a>", "\n");
            // For example, "<p>Hi</p><p>There</p>" becomes "<p>Hi\n<p>There\n" here, and then
            // "Hi\nThere\n" after the "<p" loop below.
            if (message != null && message.Contains("</p>"))
                message = message.Replace("</p>", "\n");
            // The "<p" loop removes any tag beginning with "<p", not only paragraph tags.
            if (message != null && message.Contains("<p"))
            {
                while (message.Contains("<p"))
                {
                    int startIndex = message.IndexOf("<p");
                    int endIndex = message.IndexOf(">", startIndex);
                    if (endIndex < 0)
                        break;
                    int indexOfDiv = endIndex - startIndex + 1;
                    message = message.Remove(startIndex, indexOfDiv);
                }
            }
            // Closing </b> is replaced before "<b" is stripped, and "<br>" was already converted
            // above. The "<b" loop also removes any tag beginning with "<b", such as
            // "<blockquote".
            if (message != null && message.Contains("</b>"))
                message = message.Replace("</b>", "\n");
            if (message != null && message.Contains("<b"))
            {
                while (message.Contains("<b"))
                {
                    int startIndex = message.IndexOf("<b");
                    int endIndex = message.IndexOf(">", startIndex);
                    if (endIndex < 0)
                        break;
                    int indexOfDiv = endIndex - startIndex + 1;
                    message = message.Remove(startIndex, indexOfDiv);
                }
            }
            // Image tags are removed entirely and nothing replaces them, so an image leaves no
            // newline or placeholder text.
            if (message != null && message.Contains("<img"))
            {
                while (message.Contains("<img"))
                {
                    int startIndex = message.IndexOf("<img");
                    int endIndex = message.IndexOf(">", startIndex);
                    if (endIndex < 0)
                        break;
                    int indexOfDiv = endIndex - startIndex + 1;
                    message = message.Remove(startIndex, indexOfDiv);
                }
            }
            if (message != null && message.Contains("</img>"))
                message = message.Replace("</img>", "");

            if (message != null && message.Contains("<font"))
            {
                while (message.Contains("<font"))
                {
                    int startIndex = message.IndexOf("<font");
                    int endIndex = message.IndexOf(">", startIndex);
                    if (endIndex < 0)
                        break;
                    int indexOfDiv = endIndex - startIndex + 1;
                    message = message.Remove(startIndex, indexOfDiv);
                }
            }

            // Closing font and div tags become nothing, while closing span, a, p and b tags each
            // become a newline.
            if (message != null && message.Contains("</font>"))
                message = message.Replace("</font>", "");


            // Tags that are not listed above, such as "<ul>" or "<li>", remain in the returned
            // text.
            return message;
        }

        public static void TrackPageEvent(string pageName)
        {
            var eventTitle = "App Navigation";
            Dictionary<string, string> AppCenterData = new Dictionary<string, string>();
            // GetUserNamePassword holds only the user name, so with community "smile" and user
            // "user1" this value is "smile : user1". GetCommunityName returns "smile" when no
            // community is stored.
            AppCenterData.Add("Community : User Name", GallaVikPreferences.GetCommunityName() + " : " + GallaVikPreferences.GetUserNamePassword());
            AppCenterData.Add("Community : Page", GallaVikPreferences.GetCommunityName() + " : " + pageName);
            // The literal " : ," is part of the text. For page "Home" the result is "Community:
            // smile : , User Name: user1, Page: Home".
            AppCenterData.Add("Combined", "Community: " + GallaVikPreferences.GetCommunityName() + " : , User Name: " + GallaVikPreferences.GetUserNamePassword() + ", Page: " + pageName);
            Analytics.TrackEvent(eventTitle, AppCenterData);
        }

        public static void TrackCustomEvent(string role, string action)
        {
            var eventTitle = "Custom Event";
            Dictionary<string, string> AppCenterData = new Dictionary<string, string>();
            // No user name is sent with this event, only community, role and action joined by " :
            // ".
            AppCenterData.Add("Community : Role : Action", GallaVikPreferences.GetCommunityName() + " : " + role + " : " + action);
            Analytics.TrackEvent(eventTitle, AppCenterData);
        }

        /// <summary>
        /// English output looks like "March 5, 2024 (Tuesday)". Any language other than "en" gets
        /// the fr-FR long form.
        /// </summary>
        public static string FormattedDate(this DateTime dt)
        {
            if (GallaVikPreferences.GetDefaultLanguage() == "en")
            {
                // The format inside the interpolation hole has no effect on a string value, so the
                // result is the ToString output. That output uses the current culture's month and
                // day names.
                return $"{dt.ToString("MMMM d, yyyy (dddd)"):MMMM d, yyyy (dddd)}";
            }
            else
            {
                // In French, 5 March 2024 comes out as "mardi 05 mars 2024". The day is
                // zero-padded, unlike the English form.
                return dt.ToString("dddd dd MMMM yyyy", new CultureInfo("fr-FR"));
            }
        }
        /// <summary>
        /// Despite the name, the English form has no weekday ("March 5, 2024"), while the French
        /// form does include it.
        /// </summary>
        public static string FormattedDateWithDay(DateTime dt)
        {
            if (GallaVikPreferences.GetDefaultLanguage() == "en")
            {
                // As above, the hole's format is ignored. The result is the current-culture
                // ToString output, for example "March 5, 2024".
                return $"{dt.ToString("MMMM d, yyyy"):MMMM d, yyyy}";
            }
            else
            {
                return dt.ToString("dddd dd MMMM yyyy", new CultureInfo("fr-FR"));
            }
        }

        /// <summary>
        /// Admins get the admin guide. Other users get the Sunrise resident, Sunrise family or
        /// Smile family guide, depending on role and the IsSunrise flag.
        /// </summary>
        public static void OpenGuide()
        {
            // The admin flag is checked first, so an admin who is also a resident still gets an
            // admin guide.
            if (GallaVikPreferences.GetIsAdmin())
            {
                if (GallaVikPreferences.GetIsSunrise())
                {
                    DependencyService.Get<IFileReader>().ReadDocument(Constant.SunriseAdminGuide);
                }
                else
                {
                    DependencyService.Get<IFileReader>().ReadDocument(Constant.SmileAdminGuide);
                }
            }
            else
            {
                // A Sunrise resident is checked before the general Sunrise case. Any other Sunrise
                // user gets the family guide, and a non-Sunrise non-admin gets the Smile family
                // guide.
                if (GallaVikPreferences.GetIsResident() && GallaVikPreferences.GetIsSunrise())
                {
                    DependencyService.Get<IFileReader>().ReadDocument(Constant.SunriseResidentGuide);
                }
                else if (GallaVikPreferences.GetIsSunrise())
                {
                    DependencyService.Get<IFileReader>().ReadDocument(Constant.SunriseFamilyGuide);
                }
                else
                {
                    DependencyService.Get<IFileReader>().ReadDocument(Constant.SmileFamilyGuide);
                }
            }
        }

        /// <summary>
        /// Parses with the current culture and returns a form like "05-Mar-2024". Input that cannot
        /// be parsed comes back unchanged.
        /// </summary>
        public static string GetDateForAPI(string date)
        {
            try
            {
                DateTime dates;
                // The input is parsed with the device's current culture, so "03/05/2024" can mean
                // March or May depending on the device. A null or unparseable input throws, and
                // the catch hands it back unchanged.
                dates = DateTime.Parse(date);
                // Month abbreviations are fixed to en-US, so "Mar" is produced whatever the device
                // language is.
                return dates.ToString("dd-MMM-yyyy", new CultureInfo("en-US"));
            }
            catch (Exception)
            {
                return date;
            }
        }

        public static bool IsIOS()
        {
            return DeviceInfo.Platform == DevicePlatform.iOS;
        }

        public static bool IsAndroid()
        {
            return DeviceInfo.Platform == DevicePlatform.Android;
        }

        /// <summary>
        /// Creates one recorder lazily and reuses it on every call.
        /// </summary>
        public static Plugin.Maui.Audio.IAudioRecorder GetRecorder()
        {
            if (_recorder == null)
            {
                _recorder = AudioManager.Current.CreateRecorder();
            }
            return _recorder;
        }

        public static async Task<bool> CheckCameraAndStoragePermissionOnlyForAndroid()
        {
            try
            {
                // The method returns true when all three checks report Granted. Otherwise it
                // returns true on iOS and false on other platforms.
                PermissionStatus cameraPermission = await Permissions.CheckStatusAsync<Permissions.Camera>();
                PermissionStatus storagereadPermission = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                PermissionStatus storagewritePermission = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                // On iOS this returns true even when the permissions are not granted.
                return cameraPermission == PermissionStatus.Granted && storagereadPermission == PermissionStatus.Granted && storagewritePermission == PermissionStatus.Granted ? true : IsIOS() ? true : false;
            }
            catch (Exception)
            {
                // Any exception from the permission checks is reported as not granted.
                return false;
            }


        }

        public static void PageNavigator(Page page)
        {
            // Each call builds a fresh navigation stack around the page, so earlier pages in the
            // detail area are not kept.
            NavigationPage navigationPage = new NavigationPage(page);
            navigationPage.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
            // App.Navigation is pointed at the new stack so that later pushes land inside the new
            // detail page.
            App.Navigation = navigationPage.Navigation;
            (Application.Current.MainPage as FlyoutPage).Detail = navigationPage;
        }

        public static bool IsInternetConnected()
        {
            try
            {
                // Only full Internet access counts. ConstrainedInternet, Local, None and Unknown
                // all return false.
                return Connectivity.Current.NetworkAccess == NetworkAccess.Internet ? true : false;
            }
            catch (Exception)
            {
                return false;
            }
        }   

        /// <summary>
        /// Expects "h:mm AM/PM" or "h AM/PM". For example, "9:30 AM" becomes "9h30 du matin", "7:00
        /// PM" becomes "7 du soir", and anything other than AM is treated as evening. Input without
        /// a space throws an index error.
        /// </summary>
        public static string ToFrenchTime(string formattedTime)
        {
            var firstParameter = string.Empty;
            var secondParameter = string.Empty;
            var thirdParameter = string.Empty;
            if (formattedTime.Contains(":"))
            {
                var timingArray = formattedTime.Split(':');
                firstParameter = timingArray[0];
                var minutesArray = timingArray[1].Split(" ");
                secondParameter = minutesArray[0];
                // The hour is kept as written and is not converted to 24-hour time. For example,
                // "12:05 PM" becomes "12h05 du soir".
                thirdParameter = minutesArray[1] == "AM" ? " du matin" : " du soir";

                // Only a minutes value of exactly "00" is dropped. For example, "7:0 PM" gives
                // "7h0 du soir".
                if (secondParameter.Equals("00"))
                {
                    return firstParameter + thirdParameter;
                }
                else
                {
                    return firstParameter + "h" + secondParameter + thirdParameter;
                }
            }
            else
            {
                var timingArray = formattedTime.Split(" ");
                firstParameter = timingArray[0];
                // With no colon, the first word is used as the hour. For example, "9 AM" gives "9
                // du matin".
                thirdParameter = timingArray[1] == "AM" ? " du matin" : " du soir";
                return firstParameter + thirdParameter;
            }

        }

        public static bool IsIPad()
        {
            // This is true only for iOS tablets. Android tablets are reported by IsTablet, so at
            // most one of the two is true on a device.
            return DeviceInfo.Current.Idiom == DeviceIdiom.Tablet && IsIOS();
        }

        public static bool IsTablet()
        {
            // Despite the general name, this returns false for iOS tablets, which are covered only
            // by IsIPad.
            return DeviceInfo.Current.Idiom == DeviceIdiom.Tablet && IsAndroid();
        }

    }
}
