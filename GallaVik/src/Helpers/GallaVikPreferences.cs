/*
 * Persists the app's session, role, feature-flag and server settings as key-value pairs through
 * CrossSettings, and keeps the password in SecureStorage instead. Each setter writes one key, and
 * its paired getter reads the same key with a default for when nothing is stored, so the key
 * strings on both sides must match exactly. The login model, the message modules and the
 * configuration are stored as JSON text and rebuilt on read, with an empty fallback object when
 * the key is absent. GetLoginDetails combines the stored login JSON with the separately stored
 * login name and resident-or-division id to pick the active division.
 */
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Plugin.Settings;
using GallaVik.ResponseModel;

namespace GallaVik.Helpers
{
    public static class GallaVikPreferences
    {
        /// <summary>
        /// Read back by GetIsSunrise, which defaults to false when unset.
        /// </summary>
        public static void SetIsSunrise(bool isSunrise)
        {
            CrossSettings.Current.AddOrUpdateValue("IsSunrise", isSunrise);
        }

        public static void SetSubDomain(string subdomain)
        {
            CrossSettings.Current.AddOrUpdateValue("SubDomain", subdomain);
        }

        public static void SetCommunityName(string name)
        {
            CrossSettings.Current.AddOrUpdateValue("CommunityName", name);
        }

        /// <summary>
        /// The role flags written here and below all read back as false when unset.
        /// </summary>
        public static void SetIsStaff(bool isStaff)
        {
            CrossSettings.Current.AddOrUpdateValue("IsStaff", isStaff);
        }

        public static void SetIsAdmin(bool isAdmin)
        {
            CrossSettings.Current.AddOrUpdateValue("IsAdmin", isAdmin);
        }

        public static void SetIsFamilyUser(bool isFamilyUser)
        {
            CrossSettings.Current.AddOrUpdateValue("IsFamilyUser", isFamilyUser);
        }
        public static void SetIsResident(bool isResident)
        {
            CrossSettings.Current.AddOrUpdateValue("IsResident", isResident);
        }

        /// <summary>
        /// Stores the given string under the UserCredentials key, which GetUserNamePassword reads
        /// with an empty default.
        /// </summary>
        public static void SetUserNamePassword(string username)
        {
            CrossSettings.Current.AddOrUpdateValue("UserCredentials", username);
        }

        public static void SetPassword(string password)
        {
            // A null or empty password deletes the secure entry instead of storing an empty value.
            if (string.IsNullOrEmpty(password))
            {
                SecureStorage.Default.Remove("Password");
            }
            else
            {
                // Blocks on the async SecureStorage write so the method stays synchronous, and any
                // exception from SetAsync is rethrown here to the caller.
                SecureStorage.Default.SetAsync("Password", password).GetAwaiter().GetResult();
            }
            // Clears any password left in plain settings on every call, so afterwards
            // SecureStorage holds the only copy; GetPassword relies on this to move a stored value
            // only once.
            CrossSettings.Current.Remove("Password");
        }

        /// <summary>
        /// GetLoginDetails reads this value into ResidentId, defaulting to 0.
        /// </summary>
        public static void SetResidentOrDivisionId(int id)
        {
            CrossSettings.Current.AddOrUpdateValue("ResidentOrDivisionId", id);
        }

        /// <summary>
        /// GetLoginDetails matches this name against each mapped item's ResidentName to choose a
        /// division.
        /// </summary>
        public static void SetLoginName(string name)
        {
            CrossSettings.Current.AddOrUpdateValue("LoginName", name);
        }

        /// <summary>
        /// The Show* flags written here and below read back as true when unset.
        /// </summary>
        public static void SetShowRsvp(bool showRsvp)
        {
            CrossSettings.Current.AddOrUpdateValue("ShowRsvp", showRsvp);
        }

        public static void SetShowMaintenance(bool showMaintenance)
        {
            CrossSettings.Current.AddOrUpdateValue("ShowMaintenance", showMaintenance);
        }

        public static void SetShowFamilyChat(bool showFamilyChat)
        {
            CrossSettings.Current.AddOrUpdateValue("ShowFamilyChat", showFamilyChat);
        }

        public static void SetShowResidentChat(bool showResidentChat)
        {
            CrossSettings.Current.AddOrUpdateValue("ShowResidentChat", showResidentChat);
        }

        public static void SetShowMessage(bool showMessage)
        {
            CrossSettings.Current.AddOrUpdateValue("ShowMessage", showMessage);
        }

        /// <summary>
        /// Stored under the DefaultRememberMe key, which GetRememberMe reads with a default of
        /// false.
        /// </summary>
        public static void SetRememberMe(bool rememberMe)
        {
            CrossSettings.Current.AddOrUpdateValue("DefaultRememberMe", rememberMe);
        }

        public static void SetCommunitySelectionPageDisplayStatus(bool status) //this is to check user already open community selection page or not
        {
            CrossSettings.Current.AddOrUpdateValue("CommunitySelectionPageDisplayStatus", status);
        }

        public static void SetBaseUrl(string url)
        {
            CrossSettings.Current.AddOrUpdateValue("BaseUrl", url);
        }

        /// <summary>
        /// The key is the lowercase oldBaseUrl, and GetOldBaseUrl must use the same spelling.
        /// </summary>
        public static void SetOldBaseUrl(string url)
        {
            CrossSettings.Current.AddOrUpdateValue("oldBaseUrl", url);
        }

        /// <summary>
        /// The whole model is serialized to JSON, and both GetLoginDetails and
        /// GetOriginalLoginDetails read this key.
        /// </summary>
        public static void SetLoginDetails(LoginModel model) // This is original login detail in case of multiple division or resident
        {
            CrossSettings.Current.AddOrUpdateValue("LoginDetails", JsonConvert.SerializeObject(model));
        }

        public static void SetDefaultLanguage(string language)
        {
            CrossSettings.Current.AddOrUpdateValue("DefaultLanguage", language);
        }

        /// <summary>
        /// Stored as JSON text; GetMessageModules turns it back into a list.
        /// </summary>
        public static void SetMessageModules(List<MessageModules> modules)
        {
            CrossSettings.Current.AddOrUpdateValue("MessageModules", JsonConvert.SerializeObject(modules));
        }

        /// <summary>
        /// Stored as JSON text; GetConfiguration rebuilds the model.
        /// </summary>
        public static void SetConfiguration(SunriseConfigurationResponseModel model)
        {
            CrossSettings.Current.AddOrUpdateValue("SunriseConfiguration", JsonConvert.SerializeObject(model));
        }

        public static void SetDeviceId(string deviceId)
        {
            CrossSettings.Current.AddOrUpdateValue("DeviceId", deviceId);
        }
        /// <summary>
        /// Stored under DeviceToken, which GetDeviceToken reads with an empty default.
        /// </summary>
        public static void SetDeviceTokend(string deviceToken)
        {
            CrossSettings.Current.AddOrUpdateValue("DeviceToken", deviceToken);
        }
        public static void SetFromNotificationStatus(bool status)
        {
            CrossSettings.Current.AddOrUpdateValue("FromNotificationStatus", status);
        }

        public static void SetNotificationPreference(bool status)
        {
            CrossSettings.Current.AddOrUpdateValue("NotificationPreference", status);
        }

        public static void SetBiometricPreference(bool status)
        {
            CrossSettings.Current.AddOrUpdateValue("BiometricPreference", status);
        }
                
        public static void SetHighScore(int highScore)
        {
            CrossSettings.Current.AddOrUpdateValue("HighScore", highScore);
        }
                
        /// <summary>
        /// Read back by IsVersionSupported under the same VersionExits key.
        /// </summary>
        public static void SetVersionExits(bool VersionExits)
        {
            CrossSettings.Current.AddOrUpdateValue("VersionExits", VersionExits);
        }
        
        /// <summary>
        /// Read back by IsUpdateVersionAvailable under the VersionAvailable key.
        /// </summary>
        public static void SetUpdateVersionAvailable(bool versionExit)
        {
            CrossSettings.Current.AddOrUpdateValue("VersionAvailable", versionExit); //This is to check update version is available or not
        }

        public static void SetCDNUrl(string url)
        {
            CrossSettings.Current.AddOrUpdateValue("CDNURL", url);
        }

        #region Getter Methods
        public static string GetCDNUrl()
        {
            return CrossSettings.Current.GetValueOrDefault("CDNURL", string.Empty);
        }

        public static bool GetIsSunrise()
        {
            return CrossSettings.Current.GetValueOrDefault("IsSunrise", false);
        }

        public static string GetSubDomain()
        {
            return CrossSettings.Current.GetValueOrDefault("SubDomain", string.Empty);
        }

        public static bool GetIsAlleria()
        {
            // string.Equals here is an ordinal, case-sensitive comparison of the stored subdomain
            // with Constant.AlleriaSubDomain.
            return GetSubDomain().Equals(Constant.AlleriaSubDomain);
        }

        public static bool GetIsAdmin()
        {
            return CrossSettings.Current.GetValueOrDefault("IsAdmin", false);
        }

        public static bool GetIsStaff()
        {
            return CrossSettings.Current.GetValueOrDefault("IsStaff", false);
        }

        public static bool GetIsFamilyUser()
        {
            return CrossSettings.Current.GetValueOrDefault("IsFamilyUser", false);
        }

        public static bool GetIsResident()
        {
            return CrossSettings.Current.GetValueOrDefault("IsResident", false);
        }

        public static string GetUserNamePassword()
        {
            return CrossSettings.Current.GetValueOrDefault("UserCredentials", "");
        }

        public static string GetPassword()
        {
            // Looks first in the plain settings store for a password saved under the same key.
            var storedPassword = CrossSettings.Current.GetValueOrDefault("Password", "");
            if (!string.IsNullOrEmpty(storedPassword))
            {
                // Moves the value into SecureStorage and deletes the settings copy, so later calls
                // take the SecureStorage path; this call still returns the value.
                SetPassword(storedPassword);
                return storedPassword;
            }
            try
            {
                // A null result from SecureStorage becomes an empty string.
                return SecureStorage.Default.GetAsync("Password").GetAwaiter().GetResult() ?? "";
            }
            catch (Exception)
            {
                // Any exception while reading is swallowed, and the caller gets an empty string as
                // if no password were stored.
                return "";
            }
        }
        public static bool GetRememberMe()
        {
            return CrossSettings.Current.GetValueOrDefault("DefaultRememberMe", false);
        }

        public static bool GetCommunitySelectionPageDisplayStatus() //this is to check user already open community selection page or not
        {
            try
            {
                // Defaults to true, so the selection page counts as not yet shown until false is
                // stored.
                return CrossSettings.Current.GetValueOrDefault("CommunitySelectionPageDisplayStatus", true);
            }
            catch (Exception)
            {
                // A failed read also gives true, the same as an unset value.
                return true;
            }
        }

        public static string GetBaseUrl()
        {
            // Falls back to a fixed default address when no base URL was saved.
            return CrossSettings.Current.GetValueOrDefault("BaseUrl", "https://smile.example/");
        }

        public static string GetOldBaseUrl()
        {
            return CrossSettings.Current.GetValueOrDefault("oldBaseUrl", "");
        }

        /// <summary>
        /// This class has no setter for this key or for the next three URL keys, so each getter
        /// returns that key's stored value or its fixed default.
        /// </summary>
        public static string GetGame_PlaceBaseUrl()
        {
            return CrossSettings.Current.GetValueOrDefault("Game_place_BaseUrl", "https://smilesites.example/");
        }

        public static string GetSitesBaseUrl()
        {
            return CrossSettings.Current.GetValueOrDefault("SitesBaseUrl", "https://sites.example/");
        }

        public static string GetNotifyBaseUrl()
        {
            return CrossSettings.Current.GetValueOrDefault("NotifyBaseUrl", "https://notify.example/");
        }

        public static string GetGameUrl()
        {
            return CrossSettings.Current.GetValueOrDefault("GameUrl", "https://smilesites.example");
        }

        public static string GetLoginName()
        {
            return CrossSettings.Current.GetValueOrDefault("LoginName", "");
        }

        public static LoginDetailsModel GetLoginDetails()
        {
            // Reads the JSON written by SetLoginDetails; an unset key gives an empty string.
            var loginDetails = CrossSettings.Current.GetValueOrDefault("LoginDetails", "");

            if (!string.IsNullOrEmpty(loginDetails))
            {
                // MappedItems is counted below without a null check, so the stored JSON must
                // contain that list.
                var deserializedObject = JsonConvert.DeserializeObject<LoginModel>(loginDetails);

                // Starts from the single-mapping case: with exactly one mapped item, that item's
                // division is used; otherwise DivisionId is 0 and DivisionName is empty until
                // changed below. ResidentId comes from the separately stored ResidentOrDivisionId,
                // not from the JSON.
                var user = new LoginDetailsModel()
                {
                    RoleId = deserializedObject.RoleId,
                    UserId = deserializedObject.UserId,
                    TokenId = deserializedObject.TokenId,
                    FacilityId = deserializedObject.FacilityId,
                    DivisionId = (deserializedObject.MappedItems.Count == 1) ? deserializedObject.MappedItems[0].DivisionId : 0,
                    DivisionName = (deserializedObject.MappedItems.Count == 1) ? deserializedObject.MappedItems[0].DivisionName : "",
                    ResidentId = GetResidentOrDivisionId(),
                    UserRole = deserializedObject.RoleName,
                    UserPermission = deserializedObject.UserPermission
                };
                // A division is chosen here only when there is more than one mapped item; with
                // zero items the values 0 and empty remain.
                if (deserializedObject.MappedItems.Count > 1) //Case Multiple Division or Resident
                {
                    // Counts as multiple divisions only when every mapped item has a ResidentName.
                    // If any item's name is null or empty, DivisionId stays 0 and DivisionName
                    // stays empty.
                    if (deserializedObject.MappedItems.Where(x => string.IsNullOrEmpty(x.ResidentName)).Count() == 0) // multiple division
                    {
                        if (!string.IsNullOrEmpty(GetLoginName()))
                        {
                            // Matches the stored login name exactly; the check above makes sure no
                            // ResidentName is null here, and SingleOrDefault throws
                            // InvalidOperationException if two items share that name.
                            var selectedItem = deserializedObject.MappedItems.SingleOrDefault(x => x.ResidentName.Equals(GetLoginName()));
                            // Example: with items A, B and C and a login name equal to B's
                            // ResidentName, B's division is used; a name that matches none falls
                            // to A below.
                            if (selectedItem != null)
                            {
                                user.DivisionId = selectedItem.DivisionId;
                                user.DivisionName = selectedItem.DivisionName;
                            }
                            else
                            {
                                user.DivisionId = deserializedObject.MappedItems[0].DivisionId;
                                user.DivisionName = deserializedObject.MappedItems[0].DivisionName;
                            }
                        }
                        else
                        {
                            // With no saved login name, the first mapped item's division is used.
                            user.DivisionId = deserializedObject.MappedItems[0].DivisionId;
                            user.DivisionName = deserializedObject.MappedItems[0].DivisionName;
                        }
                    }
                }
                return user;
            }
            else
            {
                // With nothing stored, returns a model with zero ids and an empty token, and every
                // other field keeps its type default.
                return new LoginDetailsModel()
                {
                    UserId = 0,
                    TokenId = string.Empty,
                    FacilityId = 0,
                    DivisionId = 0,
                    ResidentId = 0
                };
            }
        }

        public static string GetDefaultLanguage()
        {
            // Defaults to en when no language is stored.
            return CrossSettings.Current.GetValueOrDefault("DefaultLanguage", "en");
        }

        public static string GetDeviceId()
        {
            return CrossSettings.Current.GetValueOrDefault("DeviceId", string.Empty);
        }

        public static bool GetFromNotificationStatus()
        {
            var status = CrossSettings.Current.GetValueOrDefault("FromNotificationStatus", false);
            return status;
        }

        public static List<MessageModules> GetMessageModules()
        {
            var modules = CrossSettings.Current.GetValueOrDefault("MessageModules", "");
            if (!string.IsNullOrEmpty(modules))
            {
                // Rebuilds the list from the JSON written by SetMessageModules.
                return JsonConvert.DeserializeObject<List<MessageModules>>(modules);
            }
            else
            {
                // An unset key gives an empty list, not null.
                return new List<MessageModules>();
            }
        }

        public static SunriseConfigurationResponseModel GetConfiguration()
        {
            var model = CrossSettings.Current.GetValueOrDefault("SunriseConfiguration", "");
            if (!string.IsNullOrEmpty(model))
            {
                return JsonConvert.DeserializeObject<SunriseConfigurationResponseModel>(model);
            }
            else
            {
                // IsEmpty lets callers tell an unset configuration from a stored one.
                return new SunriseConfigurationResponseModel()
                {
                    IsEmpty = true
                };
            }
        }

        public static bool GetNotificationPreference()
        {
            // Notifications default to on when unset, and biometrics (below) default to off.
            return CrossSettings.Current.GetValueOrDefault("NotificationPreference", true);
        }

        public static bool GetBiometricPreference()
        {
            return CrossSettings.Current.GetValueOrDefault("BiometricPreference", false);
        }

        public static LoginModel GetOriginalLoginDetails()   // Get the Login details as it is.
        {
            var loginDetails = CrossSettings.Current.GetValueOrDefault("LoginDetails", "");

            if (!string.IsNullOrEmpty(loginDetails))
            {
                // Returns the stored LoginModel as deserialized, without the division choice that
                // GetLoginDetails makes.
                return JsonConvert.DeserializeObject<LoginModel>(loginDetails);
            }
            else
            {
                // With nothing stored, returns a model with zero ids and an empty token.
                return new LoginModel()
                {
                    UserId = 0,
                    TokenId = string.Empty,
                    FacilityId = 0
                };
            }
        }
        public static string GetDeviceToken()
        {
            return CrossSettings.Current.GetValueOrDefault("DeviceToken", string.Empty);
        }

        public static int GetResidentOrDivisionId()
        {
            // Defaults to 0 when unset.
            return CrossSettings.Current.GetValueOrDefault("ResidentOrDivisionId", 0);
        }
        /// <summary>
        /// SetHighScore writes an int under this key; it is read as an int and returned as text,
        /// or empty when unset.
        /// </summary>
        public static string GetHighScore()
        {
            return CrossSettings.Current.Contains("HighScore") ? CrossSettings.Current.GetValueOrDefault("HighScore", 0).ToString() : string.Empty;
        }

        public static bool IsVersionSupported()
        {
            // Defaults to false, so without a stored VersionExits flag the version is reported as
            // unsupported.
            return CrossSettings.Current.GetValueOrDefault("VersionExits", false);
        }

        public static bool IsUpdateVersionAvailable()
        {
            return CrossSettings.Current.GetValueOrDefault("VersionAvailable", false); //This is to check update version is available or not
        }

        public static string GetCommunityName()
        {
            // Defaults to smile when no community name is stored.
            return CrossSettings.Current.GetValueOrDefault("CommunityName", "smile");
        }

        public static bool GetIsCommonWealthOrPSL()
        {
            // Lowercases the stored name so the two substring checks ignore case. A name that
            // contains either substring in any casing returns true, while the default smile
            // returns false.
            var commnutyOrCompanyName = CrossSettings.Current.GetValueOrDefault("CommunityName", "smile").ToLower();
            return commnutyOrCompanyName.Contains("zenvabex") || commnutyOrCompanyName.Contains("melbebex");
        }

        public static bool GetShowRsvp()
        {
            // Defaults to true, like every Show* getter, so each feature stays visible until false
            // is stored.
            return CrossSettings.Current.GetValueOrDefault("ShowRsvp", true);
        }

        public static bool GetShowMaintenance()
        {
            return CrossSettings.Current.GetValueOrDefault("ShowMaintenance", true);
        }

        public static bool GetShowMessage()
        {
            return CrossSettings.Current.GetValueOrDefault("ShowMessage", true);
        }

        public static bool GetShowFamilyChat()
        {
            return CrossSettings.Current.GetValueOrDefault("ShowFamilyChat", true);
        }

        public static bool GetShowResidentChat()
        {
            return CrossSettings.Current.GetValueOrDefault("ShowResidentChat", true);
        }
        #endregion

    }

}
