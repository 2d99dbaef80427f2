/*
 * Maps site flags and the fetched site configuration to colours, icon names, guide files and API
 * paths. Constant's colour getters ask GallaVikPreferences.GetConfiguration whether it IsEmpty and
 * return either a built-in hex string or the matching configured field. Many also branch on
 * GetIsSunrise, and the role-aware ones go through IsSunriseFamilyOrAdmin. Domain mostly returns
 * fixed paths, but a few pick their path from the Sunrise flag and a few build absolute URLs from
 * a stored base URL. Nothing is cached, so the flags and configuration must be set before these
 * members are read, and any later change shows up on the next read.
 */
using Microsoft.Maui.Graphics;
using System;

namespace GallaVik.Helpers
{
    /// <summary>
    /// Theme colours, icons, guide files and fixed URIs. Each colour getter reads the stored site
    /// configuration on every access, so a newly saved configuration takes effect the next time it
    /// is read. When the configuration is empty, built-in hex values are used.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// Process-wide mutable flag shared by every page that reads it. Nothing resets it here.
        /// </summary>
        public static bool ReloadPage = false;
        /// <summary>
        /// Public mutable field, not a property, starting at 10. Any code can overwrite it, and
        /// every later reader sees the new value.
        /// </summary>
        public static double HeaderFontSize = 10;
        /// <summary>
        /// Sets the pattern the plain colour getters below share. GetConfiguration is called once
        /// to test IsEmpty and once more to read the field, so each read makes two calls. The
        /// configured field itself is never checked: a non-empty configuration whose CoolGray is
        /// null or blank returns that value, not the built-in one.
        /// </summary>
        public static string CoolGray
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#474c55";
                else
                    return GallaVikPreferences.GetConfiguration().CoolGray;
            }
        }
        /// <summary>
        /// No Sunrise or role branch, so every site and user gets the same value. The choice of
        /// screens that use it rests with callers.
        /// </summary>
        public static string SmileMessageOtherFrame
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#f5f5dc";
                else
                    return GallaVikPreferences.GetConfiguration().SmileMessageOtherFrame;
            }
        }

        /// <summary>
        /// Returned as a hex string, not a Color, so the caller does any conversion. A malformed
        /// configured value only fails at that point.
        /// </summary>
        public static string SmileMessageFrameOutline
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#c0c0c0";
                else
                    return GallaVikPreferences.GetConfiguration().SmileMessageFrameOutline;
            }
        }

        /// <summary>
        /// Not gated on the Sunrise flag despite its name. The getter answers on any site, and
        /// callers decide where it applies.
        /// </summary>
        public static string SunriseBlue
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#0086b5";
                else
                    return GallaVikPreferences.GetConfiguration().SunriseBlue;
            }
        }

        /// <summary>
        /// Same two-state rule as the other plain getters: built-in hex when the configuration is
        /// empty, otherwise the configured SmileBlue field unchanged.
        /// </summary>
        public static string SmileBlue
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#3f4996";
                else
                    return GallaVikPreferences.GetConfiguration().SmileBlue;
            }
        }

        /// <summary>
        /// Reads the same configured field that BaseColor returns on Sunrise sites, and its
        /// built-in value equals BaseColor's Sunrise fallback. The two therefore agree on Sunrise
        /// sites in both configuration states.
        /// </summary>
        public static string SunriseOrange
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#f4792a";
                else
                    return GallaVikPreferences.GetConfiguration().SunriseOrange;
            }
        }

        /// <summary>
        /// Main accent colour. Sunrise sites use the orange; every other site uses the purple. The
        /// same split applies to the built-in fallbacks and to the configured values.
        /// </summary>
        public static string BaseColor
        {
            // Emptiness is tested before the Sunrise flag, which gives four outcomes. An empty
            // configuration gives one of two fixed strings. A non-empty one gives SunriseOrange on
            // Sunrise sites and BasePurple elsewhere.
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return "#f4792a";
                    else
                        return "#b770db";
                }
                else
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return GallaVikPreferences.GetConfiguration().SunriseOrange;
                    else
                        return GallaVikPreferences.GetConfiguration().BasePurple;
                }
            }
        }

        /// <summary>
        /// Same rule as BaseColor but returns a Color for XAML bindings. FromArgb needs a valid hex
        /// string, so a malformed configured value surfaces here.
        /// </summary>
        public static Color BaseColorForXaml
        {
            // Each branch passes FromArgb exactly the string BaseColor would return in the same
            // state. A change to either property's values has to be made in both to keep them in
            // step.
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return Color.FromArgb("#f4792a");
                    else
                        return Color.FromArgb("#b770db");
                }
                else
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return Microsoft.Maui.Graphics.Color.FromArgb(GallaVikPreferences.GetConfiguration().SunriseOrange);
                    else
                        return Microsoft.Maui.Graphics.Color.FromArgb(GallaVikPreferences.GetConfiguration().BasePurple);
                }
            }
        }

        /// <summary>
        /// Unlike SelectedMessageColor, this ignores role. A Sunrise family user or admin still
        /// gets MessageOrange, or its built-in value, here rather than gray.
        /// </summary>
        public static string SelectedBaseColor
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return "#f7a967";
                    else
                        return "#DA70D6";
                }
                else
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return GallaVikPreferences.GetConfiguration().MessageOrange;
                    else
                        return GallaVikPreferences.GetConfiguration().SelectedMessagePurple;
                }
            }
        }

        /// <summary>
        /// The family or admin check comes before the plain Sunrise check. A Sunrise family user or
        /// admin gets gray, and only other Sunrise users get orange. Swapping the two checks would
        /// give those users orange.
        /// </summary>
        public static string SelectedMessageColor
        {
            get
            {
                // For example, with an empty configuration a Sunrise admin gets "#ededed", a
                // Sunrise user who is neither family nor admin gets "#f7a967", and a user on any
                // other site gets "#DA70D6".
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                {
                    if (IsSunriseFamilyOrAdmin)
                        return "#ededed";
                    else if (GallaVikPreferences.GetIsSunrise())
                        return "#f7a967";
                    else
                        return "#DA70D6";
                }
                else
                {
                    // MessageGray is the field MessageBackgroundColor returns on Sunrise sites.
                    // For Sunrise family users and admins, the selected message colour therefore
                    // equals the list background in both configuration states.
                    if (IsSunriseFamilyOrAdmin)
                        return GallaVikPreferences.GetConfiguration().MessageGray;
                    else if (GallaVikPreferences.GetIsSunrise())
                        return GallaVikPreferences.GetConfiguration().MessageOrange;
                    else
                        return GallaVikPreferences.GetConfiguration().SelectedMessagePurple;
                }
            }
        }

        /// <summary>
        /// Background behind message lists. It is gray on Sunrise sites and light purple elsewhere,
        /// regardless of user role.
        /// </summary>
        public static string MessageBackgroundColor
        {
            get
            {
                // The Sunrise fallback "#ededed" matches SelectedMessageColor's family-or-admin
                // fallback. Those users see the same colour for both until the configuration
                // changes either field, and both fields are the same MessageGray.
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return "#ededed";
                    else
                        return "#ffe6ff";
                }
                else
                {
                    if (GallaVikPreferences.GetIsSunrise())
                        return GallaVikPreferences.GetConfiguration().MessageGray;
                    else
                        return GallaVikPreferences.GetConfiguration().BackgroundMessagePurple;
                }
            }
        }

        /// <summary>
        /// The built-in value equals the first Sunrise upcoming and resident upcoming fallbacks.
        /// Each getter reads its own configured field, though, so once a configuration is saved
        /// they can differ.
        /// </summary>
        public static string MessageFrameColorGray
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#e4e3de";
                else
                    return GallaVikPreferences.GetConfiguration().MessageFrameColorGray;
            }
        }

        /// <summary>
        /// No flag selects among the gray, purple and orange frame colours here. The caller picks
        /// which of the three to use.
        /// </summary>
        public static string MessageFrameColorPurple
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#ecc9ef";
                else
                    return GallaVikPreferences.GetConfiguration().MessageFrameColorPurple;
            }
        }

        /// <summary>
        /// Plain two-state getter with no Sunrise or role branch. The configured
        /// MessageFrameColorOrange is returned unchecked.
        /// </summary>
        public static string MessageFrameColorOrange
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#fcaf17";
                else
                    return GallaVikPreferences.GetConfiguration().MessageFrameColorOrange;
            }
        }

        /// <summary>
        /// First of a pair of Sunrise upcoming colours. Callers decide how the two are combined,
        /// for example alternating rows. No getter here picks between them.
        /// </summary>
        public static string SunriseUpcomingColor1
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#e4e3de";
                else
                    return GallaVikPreferences.GetConfiguration().SunriseUpcomingColor1;
            }
        }

        /// <summary>
        /// Second of the Sunrise upcoming pair. Its built-in value differs from the first, so the
        /// two are told apart even without a configuration.
        /// </summary>
        public static string SunriseUpcomingColor2
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#ffffff";
                else
                    return GallaVikPreferences.GetConfiguration().SunriseUpcomingColor2;
            }
        }

        /// <summary>
        /// Resident variant of the upcoming pair. Its first fallback matches SunriseUpcomingColor1,
        /// while the second has its own value.
        /// </summary>
        public static string SunriseResidentUpcomingColor1
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#e4e3de";
                else
                    return GallaVikPreferences.GetConfiguration().SunriseResidentUpcomingColor1;
            }
        }

        /// <summary>
        /// Second resident upcoming colour. Configured separately from SunriseUpcomingColor2, so
        /// the two sets can diverge.
        /// </summary>
        public static string SunriseResidentUpcomingColor2
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#f8a82b";
                else
                    return GallaVikPreferences.GetConfiguration().SunriseResidentUpcomingColor2;
            }
        }

        /// <summary>
        /// First of three Smile upcoming colours. The three are independent fields with distinct
        /// built-in values.
        /// </summary>
        public static string SmileUpcomingColor1
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#f7ebaa";
                else
                    return GallaVikPreferences.GetConfiguration().SmileUpcomingColor1;
            }
        }

        /// <summary>
        /// Second Smile upcoming colour, read the same two-call way as the others.
        /// </summary>
        public static string SmileUpcomingColor2
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#ffcccc";
                else
                    return GallaVikPreferences.GetConfiguration().SmileUpcomingColor2;
            }
        }

        /// <summary>
        /// Third Smile upcoming colour. Nothing here limits how many of the three a caller uses.
        /// </summary>
        public static string SmileUpcomingColor3
        {
            get
            {
                if (GallaVikPreferences.GetConfiguration().IsEmpty)
                    return "#acf9f8";
                else
                    return GallaVikPreferences.GetConfiguration().SmileUpcomingColor3;
            }
        }

        /// <summary>
        /// True only on a Sunrise site when the user is a family user or an admin. Any user on
        /// another site gets false.
        /// </summary>
        public static bool IsSunriseFamilyOrAdmin
        {
            get
            {
                // The Sunrise flag is checked first, so the role queries run only on Sunrise
                // sites. With the || operator, GetIsAdmin is asked only when GetIsFamilyUser
                // returns false.
                if (GallaVikPreferences.GetIsSunrise())
                {
                    if (GallaVikPreferences.GetIsFamilyUser() || GallaVikPreferences.GetIsAdmin())
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Plain negation of the Sunrise flag, kept so bindings can ask for the non-Sunrise case
        /// directly.
        /// </summary>
        public static bool IsNonSunrise
        {
            get
            {
                // Reads the same flag as GetIsSunrise, so on any read IsNonSunrise and
                // GetIsSunrise always disagree.
                if (!GallaVikPreferences.GetIsSunrise())
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Only two icons exist, so every Sunrise user gets the Sunrise help icon whatever their
        /// role.
        /// </summary>
        public static string GetHelpIcon
        {
            get
            {
                // Goes through IsNonSunrise rather than GetIsSunrise directly. Both read the same
                // flag, so the result is the same either way.
                if (IsNonSunrise)
                    return "helpicon.png";
                return "sunrisehelpicon.png";
            }
        }

        /// <summary>
        /// Delete icon name, chosen only by the Sunrise flag. Role and configuration play no part,
        /// unlike GetIconName.
        /// </summary>
        public static string ImgSrc
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "deleteorange.png";
                else
                    return "delete.png";
            }
        }
        /// <summary>
        /// The audio and pause names below follow the same Sunrise rule. A play and pause toggle
        /// therefore always stays within one icon set.
        /// </summary>
        public static string AudioIcon
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "audioiconorange.png";
                else
                    return "audioicon.png";
            }
        }
        public static string PauseIcon
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "pauseiconorange.png";
                else
                    return "pauseicon.png";
            }
        }

        /// <summary>
        /// Returns either a local image name or a configured URL. With an empty configuration, menu
        /// is ignored: Sunrise family users and admins get name prefixed with "Sunrise" (for
        /// example, "home.png" becomes "Sunrisehome.png"), and everyone else gets name unchanged.
        /// With a configuration, a known menu key returns that menu's URL.
        /// </summary>
        public static string GetIconName(string menu, string name)
        {
            // A null or unknown menu never fails: on this path menu is ignored. In the switch
            // below, a null string matches no case label and goes to default.
            if (GallaVikPreferences.GetConfiguration().IsEmpty)
            {
                if (IsSunriseFamilyOrAdmin)
                    return "Sunrise" + name;
                return name;
            }

            // Keys are matched exactly and case-sensitively. A key not listed here falls through
            // to the local name rule, not to a URL.
            switch (menu)
            {
                // Each case returns the configured URL as stored. An empty or null URL field is
                // handed back as is and does not fall back to the local image name.
                case "activities":
                    return GallaVikPreferences.GetConfiguration().ActivitiesUrl;
                // Both calendar menus share one configured icon URL.
                case "mycalendar":
                case "calendar":
                    return GallaVikPreferences.GetConfiguration().CalendarUrl;
                case "messages":
                    return GallaVikPreferences.GetConfiguration().MessagesUrl;
                case "residentmessages":
                    return GallaVikPreferences.GetConfiguration().ResidentMessagesUrl;
                case "mbsreport":
                    return GallaVikPreferences.GetConfiguration().MBSReportUrl;
                case "lifestory":
                    return GallaVikPreferences.GetConfiguration().LifestoryUrl;
                case "socialrecord":
                    return GallaVikPreferences.GetConfiguration().SocialRecordUrl;
                case "maintenance":
                    return GallaVikPreferences.GetConfiguration().MaintainanceUrl;
                case "memorablemoment":
                    return GallaVikPreferences.GetConfiguration().MemorableMomentUrl;
                case "smilegallery":
                    return GallaVikPreferences.GetConfiguration().SmileGalleryUrl;
                case "newsletters":
                    return GallaVikPreferences.GetConfiguration().NewslettersUrl;
                case "menus":
                    return GallaVikPreferences.GetConfiguration().MenusUrl;
                case "review":
                    return GallaVikPreferences.GetConfiguration().ReviewUrl;
                case "games":
                    return GallaVikPreferences.GetConfiguration().GameUrl;
                case "staffdirectory":
                    return GallaVikPreferences.GetConfiguration().StaffDirectoryUrl;
                case "residentdirectory":
                    return GallaVikPreferences.GetConfiguration().ResidentDirectoryUrl;
                // This key maps to AlertEventUrl, not CalendarUrl. It is kept apart from the two
                // calendar keys above.
                case "calendarevent":
                    return GallaVikPreferences.GetConfiguration().AlertEventUrl;
                case "virtualtour":
                    return GallaVikPreferences.GetConfiguration().VirtualTourUrl;
                case "club":
                    return GallaVikPreferences.GetConfiguration().ClubUrl;
                // Unknown menus keep the same prefix rule as the empty configuration case, so a
                // new menu only needs a "Sunrise"-prefixed image to theme correctly.
                default:
                    if (IsSunriseFamilyOrAdmin)
                        return "Sunrise" + name;
                    return name;
            }
        }

        /// <summary>
        /// Unlike the Sunrise admin and family guides, this name has no language variant. Every
        /// language gets the same file.
        /// </summary>
        public static string SunriseResidentGuide
        {
            get
            {
                return "SunriseResidentGuide.pdf";
            }
        }
        /// <summary>
        /// Only the exact code "en" selects the English file. Every other language, including a
        /// null result, gets the French file.
        /// </summary>
        public static string SunriseAdminGuide
        {
            get
            {
                // The == comparison on strings is exact and case-sensitive. For example, "en-US"
                // or "EN" both fall through to the French file.
                if (GallaVikPreferences.GetDefaultLanguage() == "en")
                    return "SunriseAdminGuide.pdf";
                return "SunriseAdminGuide.fr.pdf";
            }
        }

        /// <summary>
        /// Same language rule as SunriseAdminGuide: exactly "en" gives English, anything else
        /// French.
        /// </summary>
        public static string SunriseFamilyGuide
        {
            get
            {
                // Same exact match as SunriseAdminGuide. Adding another language means adding
                // another comparison here and in SunriseAdminGuide.
                if (GallaVikPreferences.GetDefaultLanguage() == "en")
                    return "SunriseGuide.pdf";
                return "SunriseGuide.fr.pdf";
            }
        }

        /// <summary>
        /// The Smile guides have no language choice. Every user gets the same file name whatever
        /// GetDefaultLanguage returns.
        /// </summary>
        public static string SmileAdminGuide
        {
            get
            {
                return "SmileAdminGuide.pdf";
            }
        }

        /// <summary>
        /// Fixed family guide name for non-Sunrise sites. It is independent of configuration and
        /// flags.
        /// </summary>
        public static string SmileFamilyGuide
        {
            get
            {
                return "SmileGuide.pdf";
            }
        }

        /// <summary>
        /// Android opens the Play Store listing. Every other platform gets the App Store link.
        /// </summary>
        public static Uri StoreURI
        {
            get
            {
                // A new Uri is built on every read. The platform test rests entirely on
                // Utility.IsAndroid.
                if (Utility.IsAndroid())
                    return new Uri("https://play.google.com/store/apps/details?id=com.pelroro.gallavik");
                return new Uri("https://itunes.apple.com/us/app/smile-pelroro/id1249933842?ls=1&mt=8");
            }
        }

        /// <summary>
        /// These wrappers read the resource on each access, so they follow the current resource
        /// culture.
        /// </summary>
        public static string AuthenticationSucceeded { get { return AppResource.AuthenticationSucceeded; } }
        public static string AuthenticationFailed { get { return AppResource.AuthenticationFailed; } }
        public static string BiometricNotAvailable { get { return AppResource.BiometricNotAvailable; } }
        public static string Authentication { get { return AppResource.Authentication; } }
        /// <summary>
        /// Like the other wrappers, it has no fallback text of its own. Whatever AppResource
        /// returns for the current culture is passed straight through.
        /// </summary>
        public static string AuthenticateToAccessData { get { return AppResource.AuthenticateToAccessData; } }
        public static string AuthenticateToUseSmile { get { return AppResource.AuthenticateToUseSmile; } }

        /// <summary>
        /// Sign-in page opened for single sign-on. Its callback query parameter is fixed here, not
        /// taken from the selected community.
        /// </summary>
        public static Uri SSOUrl
        {
            get
            {
                // The organisation and device query values are part of the fixed string too.
                // Changing any of them means editing this literal.
                return new Uri("https://auth-portal.example/pccauth/LoginwithPcc?callbackUrl=https://testcommunity.example/users/SignInSmielWithPCC&orgname=sunrise&deviceType=MOBILE");
            }
        }

        /// <summary>
        /// Custom scheme the browser returns to after sign-in. It has to match the scheme the app
        /// registers, or the sign-in result never reaches the app.
        /// </summary>
        public static Uri CallBackUrl
        {
            get
            {
                // Scheme-only URI with no host or path, built anew on each read.
                return new Uri("com.pelroro.gallavik://");
            }
        }

        public static string AlleriaSubDomain
        {
            get
            {
                // Fixed value with no dependency on configuration, flags or language.
                return "samplesite";
            }
        }
    }

    /// <summary>
    /// Holds the request paths. Most are relative and carry no leading slash, and nothing here
    /// joins them to a base URL. The few absolute URLs further down join a base with plain string
    /// formatting, so that base must end with a slash.
    /// </summary>
    public static class Domain
    {
        public static string LoginApiConstant
        {
            get
            {
                // Login endpoint used for username and password sign-in.
                return "SmileApi/Smile/LoginV2";
            }
        }

        public static string LoginAfterSSO
        {
            get
            {
                // Completes sign-in after the single sign-on callback returns.
                return "SmileApi/Smile/SignInSmileWithPCC";
            }
        }

        /// <summary>
        /// Fixed relative path. No Sunrise or role branch.
        /// </summary>
        public static string GetMessageModules
        {
            get
            {
                return "SmileApi/Smile/GetMessageModules";
            }
        }

        public static string GetConfiguration
        {
            get
            {
                // Site settings fetched here fill the configuration that the Constant colour and
                // icon getters read.
                return "SmileApi/Smile/GetSiteSettings";
            }
        }

        /// <summary>
        /// The unread-count paths below are named for different roles and sites, but none of these
        /// getters checks a flag. Callers choose which one to request.
        /// </summary>
        public static string GetNotificationCount
        {
            get
            {
                return "SmileApi/Smile/GetUnreadMessagesForResidentUser";
            }
        }

        /// <summary>
        /// Group variant of the unread count. Kept separate from the per-resident count above.
        /// </summary>
        public static string GetNotificationCountForGroups
        {
            get
            {
                return "SmileApi/Smile/GetUnreadCountForGroupMessages";
            }
        }

        public static string GetAdminNotificationCount
        {
            get
            {
                return "SmileApi/Smile/GetUnreadMessagesForAdmin";
            }
        }

        /// <summary>
        /// The name marks the non-Sunrise admin case. The getter returns the same path on any site.
        /// </summary>
        public static string GetNonSunriseAdminNotificationCount
        {
            get
            {
                return "SmileApi/Smile/GetUnreadMessagesCount";
            }
        }

        public static string GetNonSunriseFamilyNotificationCount
        {
            get
            {
                return "SmileApi/Smile/GetUnreadMessagesForFamilyUser";
            }
        }

        /// <summary>
        /// The mark-as-read paths below pair with the unread-count paths by role, but again no flag
        /// is consulted here.
        /// </summary>
        public static string MarkReadByR2R
        {
            get
            {
                return "SmileApi/Smile/MarkasReadByR2R";
            }
        }

        /// <summary>
        /// Marks group messages read. It is the counterpart of GetNotificationCountForGroups.
        /// </summary>
        public static string MarkGroupAsRead
        {
            get
            {
                return "SmileApi/Smile/MarkasReadForGroupMessages";
            }
        }

        public static string MarkReadByNonSunriseFamily
        {
            get
            {
                return "SmileApi/Smile/MarkAllUnreadMessageReadForByFamilyUser";
            }
        }

        /// <summary>
        /// Sibling of MarkReadByR2R with a different action. The choice between them is the
        /// caller's.
        /// </summary>
        public static string MarkReadByR2C
        {
            get
            {
                return "SmileApi/Smile/MarkasReadByR2C";
            }
        }

        public static string MarkReadForNonSunriseAdmin
        {
            get
            {
                return "SmileApi/Smile/MarkAllUnreadMessageReadForAdmin";
            }
        }

        /// <summary>
        /// Fixed path whatever the site, unlike GetMemorableMoments and UserProfile.
        /// </summary>
        public static string UpcommingEventApiConstant
        {
            get
            {
                return "SmileApi/Smile/GetUpcomingActivities";
            }
        }

        /// <summary>
        /// Requests the review link action. It is separate from the "review" icon URL that
        /// GetIconName reads from configuration.
        /// </summary>
        public static string Review
        {
            get
            {
                return "SmileApi/Smile/GetReviewLink";
            }
        }

        /// <summary>
        /// Single path for every site. It already names the updated action, so there is no Sunrise
        /// branch.
        /// </summary>
        public static string AttendedActivitiesApiConstant
        {
            get
            {
                return "SmileApi/Smile/GetAttendedActivitiesUpdated";
            }
        }

        /// <summary>
        /// One request covers both menus and newsletters. No separate menus path exists here.
        /// </summary>
        public static string NewsletterMenu
        {
            get
            {
                return "SmileApi/Smile/GetMenusAndNewsletterUpdated";
            }
        }

        public static string DynamicNewsletter
        {
            get
            {
                // Path to a JSON file rather than an API action. It is still relative to the base
                // URL.
                return "Newsletter_Links/newsletterlinks.json";
            }
        }

        /// <summary>
        /// Chosen on each access from the Sunrise flag, so the flag must be set before the path is
        /// read. A cached copy would keep the old choice.
        /// </summary>
        public static string GetMemorableMoments
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "SmileApi/Smile/GetMemorableMomentsUpdated";
                return "SmileApi/Smile/GetMemorableMoments";
            }
        }

        /// <summary>
        /// Sunrise sites call the updated user details action; other sites call the original one.
        /// The choice is made on each access.
        /// </summary>
        public static string UserProfile
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "SmileApi/Smile/GetUserDetailsUpdated";
                return "SmileApi/Smile/GetUserDetails";
            }
        }

        /// <summary>
        /// One update path for every site, while UserProfile, the matching read, branches on the
        /// Sunrise flag.
        /// </summary>
        public static string UpdateUser
        {
            get
            {
                return "SmileApi/Smile/UpdateUser";
            }
        }

        /// <summary>
        /// Fixed logout action path.
        /// </summary>
        public static string LogOut
        {
            get
            {
                return "SmileApi/Smile/Logout";
            }
        }

        /// <summary>
        /// Chosen per access from the Sunrise flag, like GetMemorableMoments.
        /// </summary>
        public static string SmileGallay
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "SmileApi/Smile/GetSmileGalleryUpdated";
                return "SmileApi/Smile/GetSmileGallery";
            }
        }

        /// <summary>
        /// Admin gallery path, chosen per access from the Sunrise flag.
        /// </summary>
        public static string AdminSmileGallery
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "SmileApi/Smile/GetGalleryForAdminUpdated";
                return "SmileApi/Smile/GetGalleryForAdmin";
            }
        }

        /// <summary>
        /// Fixed path for the resident report. No admin or Sunrise variant exists here.
        /// </summary>
        public static string GetMbsReport
        {
            get
            {
                return "SmileApi/Smile/GetMBSReportForResident";
            }
        }

        /// <summary>
        /// Not the same as GetMessages further down. That one switches on the Sunrise flag, while
        /// this one returns the same path on every site.
        /// </summary>
        public static string GetMessage
        {
            get
            {
                return "SmileApi/Smile/GetMessages";
            }
        }

        /// <summary>
        /// Message save path. The admin save, edit and approve paths are separate members below.
        /// </summary>
        public static string PostMessage
        {
            get
            {
                return "SmileApi/Smile/SaveMessageUpdated";
            }
        }

        /// <summary>
        /// Admin upload path. PostGallary below is the non-admin upload.
        /// </summary>
        public static string PostGallaryByAdmin
        {
            get
            {
                return "SmileApi/Smile/UploadGalleryForAdmin";
            }
        }

        /// <summary>
        /// Write half of the consent pair. GetUserConsent reads it back.
        /// </summary>
        public static string SetUserConsent
        {
            get
            {
                return "SmileApi/Smile/UpdateUserConsent";
            }
        }

        public static string GetUserConsent
        {
            get
            {
                return "SmileApi/Smile/GetUserConsent";
            }
        }

        /// <summary>
        /// Non-admin gallery upload. It has no Sunrise branch, unlike the gallery read paths.
        /// </summary>
        public static string PostGallary
        {
            get
            {
                return "SmileApi/Smile/UploadGalleryUpdated";
            }
        }

        /// <summary>
        /// Read half of the bio pair. UpdateBio writes it.
        /// </summary>
        public static string GetResidentBio
        {
            get
            {
                return "SmileApi/Smile/GetResidentBio";
            }
        }

        public static string UpdateBio
        {
            get
            {
                return "SmileApi/Smile/UpdateResidentBio";
            }
        }

        /// <summary>
        /// Calendar, SunriseResidentCalendar and AdminCalendar are three distinct reads. None
        /// branches, so the caller picks by role and site.
        /// </summary>
        public static string Calendar
        {
            get
            {
                return "SmileApi/Smile/GetActivitiesForOthersUpdated";
            }
        }

        /// <summary>
        /// RSVP-aware activity list. Its path differs from Calendar's, so the response can differ
        /// too.
        /// </summary>
        public static string SunriseResidentCalendar
        {
            get
            {
                return "SmileApi/Smile/GetActivitiesWithRsvp";
            }
        }

        /// <summary>
        /// Fixed path for the maintenance request list. The lookups and the save and remove actions
        /// are separate members further down.
        /// </summary>
        public static string GetMaintainanceList
        {
            get
            {
                return "SmileApi/Smile/GetMaintenanceRequests";
            }
        }

        /// <summary>
        /// The check-in and RSVP paths come in read and write pairs: GetAdminCheckin with
        /// PostAdminCheckin, and GetAdminRsvp with PostAdminRsvp.
        /// </summary>
        public static string GetAdminCheckin
        {
            get
            {
                return "SmileApi/Smile/GetCheckInModelNew";
            }
        }

        public static string GetAdminRsvp
        {
            get
            {
                return "SmileApi/Smile/GetCheckInModelForRsvp";
            }
        }

        /// <summary>
        /// Write counterpart of GetAdminCheckin.
        /// </summary>
        public static string PostAdminCheckin
        {
            get
            {
                return "SmileApi/Smile/UpdateCheckInNew";
            }
        }

        /// <summary>
        /// Write counterpart of GetAdminRsvp.
        /// </summary>
        public static string PostAdminRsvp
        {
            get
            {
                return "SmileApi/Smile/UpdateCheckinForRsvp";
            }
        }

        /// <summary>
        /// Admin calendar read. Unlike the user calendars it has no resident variant.
        /// </summary>
        public static string AdminCalendar
        {
            get
            {
                return "SmileApi/Smile/GetActivitiesForAdminUpdated";
            }
        }

        /// <summary>
        /// Returns the same path as GetResidentsDirectory below, so the two members request the
        /// same action.
        /// </summary>
        public static string AdminResidentDirectory
        {
            get
            {
                return "SmileApi/Smile/GetResidentDirectory";
            }
        }

        /// <summary>
        /// Sunrise admin directory. It uses a different action from AdminResidentDirectory.
        /// </summary>
        public static string SunriseAdminDirectory
        {
            get
            {
                return "SmileApi/Smile/GetResidentsByCommunicationUpdated";
            }
        }

        /// <summary>
        /// Returns the resident groups action path. Management of user-created groups uses the
        /// separate group paths further down.
        /// </summary>
        public static string GetSunriseAdminMessagingGroups
        {
            get
            {
                return "SmileApi/Smile/GetResidentGroups";
            }
        }

        /// <summary>
        /// Non-Sunrise admin recipient list, by its name. The path is fixed and the caller chooses
        /// it over the Sunrise one below.
        /// </summary>
        public static string AdminResidentsForMessaging
        {
            get
            {
                return "SmileApi/Smile/GetResidentsByCommunitcation";
            }
        }

        /// <summary>
        /// Sunrise counterpart of AdminResidentsForMessaging. Nothing here selects between the two.
        /// </summary>
        public static string SunriseAdminResidentsForMessaging
        {
            get
            {
                return "SmileApi/Smile/GetResidentUsersForAdmin";
            }
        }

        /// <summary>
        /// Fixed path for changing the password. It is separate from ApiForgotPassword.
        /// </summary>
        public static string ChangePassword
        {
            get
            {
                return "SmileApi/Smile/UpdatePassword";
            }
        }

        /// <summary>
        /// Absolute URL of the shared community list, used before any community base URL is known.
        /// </summary>
        public static string CommunitiesListUrl
        {
            get
            {
                // The base is joined by plain formatting with no separator added. For example, a
                // base ending in "/" gives that base followed by "api/getsites", while a base
                // without the slash would run the two together.
                return string.Format("{0}api/getsites", GallaVikPreferences.GetSitesBaseUrl());
            }
        }

        /// <summary>
        /// Absolute URL, independent of the selected community.
        /// </summary>
        public static string MobileAppVersions
        {
            get
            {
                // Same join rule and base as CommunitiesListUrl. Both are built fresh from the
                // stored sites base URL on every read.
                return string.Format("{0}api/GetMobileAppVersions", GallaVikPreferences.GetSitesBaseUrl());
            }
        }

        /// <summary>
        /// The delete paths below split by family user, group and admin. None checks a flag.
        /// </summary>
        public static string DeleteMessages
        {
            get
            {
                return "SmileApi/Smile/DeleteMessageForFamilyUser";
            }
        }

        /// <summary>
        /// Group message delete. It is distinct from the per-user and admin deletes.
        /// </summary>
        public static string DeleteGroupMessage
        {
            get
            {
                return "SmileApi/Smile/DeleteGroupMessage";
            }
        }

        /// <summary>
        /// Admin delete path, separate from the family user delete above.
        /// </summary>
        public static string AdminDeleteMessages
        {
            get
            {
                return "SmileApi/Smile/DeleteMessage";
            }
        }

        /// <summary>
        /// Path for saving the device's app token. The platform-specific notification sends are
        /// further down.
        /// </summary>
        public static string ApiToken
        {
            get
            {
                return "SmileApi/Smile/SaveMobileAppToken";
            }
        }

        /// <summary>
        /// Fixed forgot-password path. It is relative like the rest, not absolute like
        /// CommunitiesListUrl.
        /// </summary>
        public static string ApiForgotPassword
        {
            get
            {
                return "SmileApi/Smile/ForgotPassword";
            }
        }

        /// <summary>
        /// Older RSVP action. CreateRsvp below calls the action that also checks the limit.
        /// </summary>
        public static string CreateRsvpOld
        {
            get
            {
                return "SmileApi/Smile/CreateRsvp";
            }
        }

        /// <summary>
        /// Server-side action that enforces the RSVP limit when creating.
        /// </summary>
        public static string CreateRsvp
        {
            get
            {
                return "SmileApi/Smile/CreateRsvpWithLimitCheck";
            }
        }

        /// <summary>
        /// Sunrise resident RSVP. It is separate from CreateRsvp, and nothing here chooses between
        /// them.
        /// </summary>
        public static string CreateRsvpForSunriseResident
        {
            get
            {
                return "SmileApi/Smile/ResidentRsvp";
            }
        }

        /// <summary>
        /// Read path for existing RSVPs. It pairs with DeleteRsvp for removal.
        /// </summary>
        public static string GetExistingRsvps
        {
            get
            {
                return "SmileApi/Smile/GetExistingRsvps";
            }
        }

        /// <summary>
        /// Separate check action for the limit and deadline. It can be called before CreateRsvp,
        /// which also checks the limit.
        /// </summary>
        public static string CheckRsvpLimitAndDeadline
        {
            get
            {
                return "SmileApi/Smile/CheckLimitAndDeadLineForRsvp";
            }
        }

        /// <summary>
        /// Fixed RSVP delete path.
        /// </summary>
        public static string DeleteRsvp
        {
            get
            {
                return "SmileApi/Smile/DeleteRsvp";
            }
        }

        /// <summary>
        /// Hides a gallery item for one user only. DeleteGalleryByAdmin below removes it for
        /// everyone.
        /// </summary>
        public static string HideGalleryForUser
        {
            get
            {
                return "SmileApi/Smile/HideGalleryForUser";
            }
        }

        /// <summary>
        /// Per-user hide for memorable moments, mirroring HideGalleryForUser.
        /// </summary>
        public static string HideMemorableMomentsForUser
        {
            get
            {
                return "SmileApi/Smile/HideMemorableMomentsForUser";
            }
        }

        /// <summary>
        /// Admin delete counterpart of the gallery hide above.
        /// </summary>
        public static string DeleteGalleryByAdmin
        {
            get
            {
                return "SmileApi/Smile/DeleteGalleryForAdmin";
            }
        }

        /// <summary>
        /// Staff and admin directory. Residents use GetResidentsDirectory.
        /// </summary>
        public static string GetStaffAndAdminDirectory
        {
            get
            {
                return "SmileApi/Smile/GetUsersDirectory";
            }
        }

        public static string GetResidentsDirectory
        {
            get
            {
                return "SmileApi/Smile/GetResidentDirectory";
            }
        }

        /// <summary>
        /// The five resident user group paths below cover add, membership update, list, remove,
        /// rename and exit.
        /// </summary>
        public static string AddResidentUserGroup
        {
            get
            {
                return "SmileApi/Smile/AddResidentUserGroup";
            }
        }

        /// <summary>
        /// Changes a group's member list. Renaming uses RenameResidentUserGroups.
        /// </summary>
        public static string UpdateResidentUserGroupResidents
        {
            get
            {
                return "SmileApi/Smile/UpdateResidentUserGroupResidents";
            }
        }

        public static string GetResidentUserGroups
        {
            get
            {
                return "SmileApi//Smile/GetResidentUserGroups";
            }
        }

        public static string RemoveResidentUserGroup
        {
            get
            {
                return "SmileApi//Smile/RemoveResidentUserGroup";
            }
        }

        /// <summary>
        /// The property is named Rename, but the action it returns is UpdateResidentUserGroup.
        /// </summary>
        public static string RenameResidentUserGroups
        {
            get
            {
                return "SmileApi//Smile/UpdateResidentUserGroup";
            }
        }

        public static string ExitResidentUserGroups
        {
            get
            {
                return "SmileApi//Smile/ExitGroup";
            }
        }

        /// <summary>
        /// Returns the resident users action path under this name.
        /// </summary>
        public static string GetResidentsUnreadMessageCount
        {
            get
            {
                return "SmileApi/Smile/GetResidentUsers";
            }
        }

        /// <summary>
        /// Descriptions and locations are separate lookups. SaveMaintenanceRequest follows them.
        /// </summary>
        public static string GetMaintenanceDescriptions
        {
            get
            {
                return "SmileApi/Smile/GetMaintenanceDescriptions";
            }
        }

        public static string GetMaintenanceLocations
        {
            get
            {
                return "SmileApi/Smile/GetMaintenanceLocations";
            }
        }

        /// <summary>
        /// Save path for a new maintenance request. RemoveMaintenanceRequest undoes it.
        /// </summary>
        public static string SaveMaintenanceRequest
        {
            get
            {
                return "SmileApi/Smile/SaveMaintenanceRequest";
            }
        }

        public static string RemoveMaintenanceRequest
        {
            get
            {
                return "SmileApi/Smile/RemoveMaintenanceRequest";
            }
        }

        /// <summary>
        /// Local JSON resource names, not API actions.
        /// </summary>
        public static string Getplaces
        {
            get
            {
                return "places.json";
            }
        }

        /// <summary>
        /// Local JSON name like Getplaces, not an API action.
        /// </summary>
        public static string GetGame
        {
            get
            {
                return "games.json";
            }
        }

        /// <summary>
        /// Relative page path under games. It is neither an API action nor a JSON name.
        /// </summary>
        public static string GetplacesUrl
        {
            get
            {
                return "games/smilestreetView.html";
            }
        }

        /// <summary>
        /// Sunrise sites use the V2 message action. The choice is read on each access.
        /// </summary>
        public static string GetMessages
        {
            get
            {
                if (GallaVikPreferences.GetIsSunrise())
                    return "SmileApi/Smile/GetMessagesUpdated_V2";
                return "SmileApi/Smile/GetMessagesUpdated";
            }
        }

        /// <summary>
        /// Staff message read. It is fixed across sites, unlike GetMessages.
        /// </summary>
        public static string GetStaffMessages
        {
            get
            {
                return "SmileApi/Smile/GetMessagesForStaffUpdated";
            }
        }

        /// <summary>
        /// Group message read, fixed across sites.
        /// </summary>
        public static string GetGroupMessages
        {
            get
            {
                return "SmileApi/Smile/GetGroupMessagesUpdated";
            }
        }

        /// <summary>
        /// Admin message read. Its send, edit and approve counterparts follow.
        /// </summary>
        public static string GetAdminMessages
        {
            get
            {
                return "SmileApi/Smile/GetMessagesForAdmin";
            }
        }

        /// <summary>
        /// Returns the same action name as SendMessage below, but written with a single separator.
        /// </summary>
        public static string PostSunriseAdminMessages
        {
            get
            {
                return "SmileApi/Smile/SendMessageUpdated";
            }
        }

        public static string PostSunriseStaffMessages
        {
            get
            {
                return "SmileApi/Smile/SendMessageFromStaff";
            }
        }

        /// <summary>
        /// Admin posts for other users. EditMessageByAdmin and ApproveMessageByAdmin act on
        /// existing messages.
        /// </summary>
        public static string PostMessageByAdmin
        {
            get
            {
                return "SmileApi/Smile/SaveMessageForOthers";
            }
        }

        public static string EditMessageByAdmin
        {
            get
            {
                return "SmileApi/Smile/UpdateMessage";
            }
        }

        public static string ApproveMessageByAdmin
        {
            get
            {
                return "SmileApi/Smile/ApproveMessage";
            }
        }

        /// <summary>
        /// Names the same action as PostSunriseAdminMessages.
        /// </summary>
        public static string SendMessage
        {
            get
            {
                return "SmileApi//Smile/SendMessageUpdated";
            }
        }

        /// <summary>
        /// Group send path. It is separate from the direct message send above.
        /// </summary>
        public static string SendGroupMessage
        {
            get
            {
                return "SmileApi//Smile/SendGroupMessage";
            }
        }

        /// <summary>
        /// Absolute notification URLs on a separate host, independent of the community base URL.
        /// </summary>
        public static string SendNotificationToIOS
        {
            get
            {
                // The notify base URL is joined with +, so it must end with a slash. Each read
                // builds the string again from the current stored value.
                return GallaVikPreferences.GetNotifyBaseUrl() + "api/smile/SendBulkNotificationToIOS";
            }
        }

        public static string SendPushNotificationToANDROID
        {
            get
            {
                // Same base and join rule as SendNotificationToIOS, differing only in the action
                // name.
                return GallaVikPreferences.GetNotifyBaseUrl() + "api/smile/SendBulkNotificationToANDROID";
            }
        }

        public static string DashboardSetting
        {
            get
            {
                // Unlike most paths here, this already includes the community base URL.
                // string.Format inserts the community name as the siteName value as is, with no
                // URL encoding.
                return string.Format("{0}SmileApi/Smile/GetDashboardSettingsV2?siteName={1}",
                                        GallaVikPreferences.GetBaseUrl(),
                                        GallaVikPreferences.GetCommunityName());
            }
        }

        public static string GetRandomImageFromMMorGallery
        {
            get
            {
                // Fixed relative path with no Sunrise or role branch.
                return "SmileApi/Smile/GetRandomImageFromMMorGallery";
            }
        }
    }
}
