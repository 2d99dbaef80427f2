/*
 * Runs the sign-in screen, which supports three ways of logging in: typed user name and password,
 * saved credentials unlocked by biometrics, and a browser single sign-on that returns a code and
 * user id. The constructor clears the App-wide session flags, checks the app version, restores
 * remembered credentials and builds the language menu. BiometricLogin_Tapped and pccLoginClicked
 * only set App flags and then call OnLoginClicked, so those flags decide which endpoint and which
 * credentials it uses. After a successful login, OnLoginClicked stores role flags and settings in
 * GallaVikPreferences, then SetDashboard reads them back to fill the static DashboardData tile
 * list before the user is sent on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using GallaVik.ApiHandler;
using Font = Microsoft.Maui.Font;

namespace GallaVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : Microsoft.Maui.Controls.ContentPage
    {
        /// <summary>
        /// Shared scratch variable for request URLs. It is reassigned to the login, configuration,
        /// message-module and consent endpoints in turn, always just before the call that uses it.
        /// </summary>
        string baseUrl;
        ApiHandler.RestApi _restObj;
        /// <summary>
        /// Mirrors the remember-me switch through EnableSave. It is written to preferences only
        /// after a successful login, so toggling it alone saves nothing.
        /// </summary>
        private bool isRememberMeEnabled = false;
        /// <summary>
        /// Tiles for the dashboard after login. Being static, it is shared by every Login instance,
        /// including the new one built after a language change. OnLoginClicked clears it once a
        /// login response arrives, and SetDashboard appends to it.
        /// </summary>
        public static List<LoginModelRequest> DashboardData = new List<LoginModelRequest>();

        /// <summary>
        /// Each response field is passed into its API call as the last argument and then replaced
        /// by what the call returns. It keeps the last value across login attempts on this page.
        /// </summary>
        GenericWrapper<List<MessageModules>> messageModulesResponse;
        private GenericWrapper<SunriseConfigurationResponseModel> sunriseConfigurationResponseModel;
        private GenericWrapper<DashBoardSetting> dashboardSettingsResponse;
        private GenericWrapper<UserConsent> userConsentResponse;

        /// <summary>
        /// Stays null until the constructor reaches the language setup. On the update-prompt path
        /// that happens only after the dialog is answered, which is why LanguageSelector_Tapped
        /// checks it for null.
        /// </summary>
        PopupMenu LanguagePopup;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The top margin is 5% of the screen height; with App.ScreenHeight 800 the logo sits
            // 40 units down.
            logoHolder.Margin = new Thickness(0, (App.ScreenHeight * .05), 0, 0);

            // Hides the biometric button whenever the preference is off. Any exception here is
            // ignored, so the page still appears.
            try
            {
                if (!GallaVikPreferences.GetBiometricPreference())
                {
                    imgBiometricLogin.IsVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }

        public Login()
        {
            try
            {
                // Clears the state that OnLoginClicked branches on, so an earlier SSO or biometric
                // attempt cannot decide how the next login on this page is sent.
                App.IsSSOLogin = false;
                App.IsLoginByBiometric = false;
                App.Code = string.Empty;
                App.UserId = -1;
           
                baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LoginApiConstant;
                _restObj = new ApiHandler.RestApi();

                // Must run before any named control such as Password, UserName or
                // imgBiometricLogin is touched below.
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);


                // Enters the prompt path when either version check returns false. The rest of the
                // setup then waits inside the dialog callback, while the constructor itself
                // returns at once.
                if (!GallaVikPreferences.IsVersionSupported() || !GallaVikPreferences.IsUpdateVersionAvailable())
                {
                    // The confirm dialog is awaited on the main thread because a constructor
                    // cannot await it.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if (await Controls.UserDialogs.Maui.UserDialogs.Instance.ConfirmAsync(
                           new Controls.UserDialogs.Maui.ConfirmConfig
                           {
                               Message = AppResource.UpdateCheck,
                               OkText = AppResource.Update,
                               CancelText = AppResource.Cancel
                           }))
                        {
                            // Opens the store only when the user accepts. Either way, execution
                            // continues to the support check below.
                            await Launcher.TryOpenAsync(Constant.StoreURI);
                        }
                        // When the installed version is not supported, the app closes whatever the
                        // user answered; otherwise the normal page setup follows.
                        if (!GallaVikPreferences.IsVersionSupported())
                        {
                            DependencyService.Get<ICloseApplication>().closeApplication();
                        }
                        else
                        {
                            // Pressing the return key in the password field starts a login, just
                            // like the button.
                            Password.Completed += (s, e) => { OnLoginClicked(s, e); };
                            if (GallaVikPreferences.GetRememberMe())
                            {
                                IsRememberMe.IsToggled = true;
                                // The user name is restored only when biometrics are off, and the
                                // password only if GetIsSunrise also returns true. With biometrics
                                // on, the fields stay empty and the saved values are used only by
                                // a biometric login.
                                if (!GallaVikPreferences.GetBiometricPreference())
                                {
                                    UserName.Text = GallaVikPreferences.GetUserNamePassword();
                                    if (GallaVikPreferences.GetIsSunrise())
                                    {
                                        Password.Text = GallaVikPreferences.GetPassword();
                                    }
                                }
                            }

                            var languages = new List<string>();
                            languages.Add("English");
                            languages.Add("French");

                            // These two strings must match the case labels in
                            // LanguagePopup_OnItemSelected exactly; any other entry would change
                            // no language.
                            LanguagePopup = new PopupMenu { ItemsSource = languages };
                            LanguagePopup.OnItemSelected += LanguagePopup_OnItemSelected;
                        }
                    });
                }
                else
                {
                    Password.Completed += (s, e) => { OnLoginClicked(s, e); };
                    if (GallaVikPreferences.GetRememberMe())
                    {
                        IsRememberMe.IsToggled = true;
                        if (!GallaVikPreferences.GetBiometricPreference())
                        {
                            UserName.Text = GallaVikPreferences.GetUserNamePassword();
                            if (GallaVikPreferences.GetIsSunrise())
                            {
                                Password.Text = GallaVikPreferences.GetPassword();
                            }
                        }
                    }

                    var languages = new List<string>();
                    languages.Add("English");
                    languages.Add("French");

                    LanguagePopup = new PopupMenu { ItemsSource = languages };
                    LanguagePopup.OnItemSelected += LanguagePopup_OnItemSelected;
                    // Only this branch sets the biometric button from the preference; on the
                    // prompt path it keeps whatever OnAppearing left.
                    imgBiometricLogin.IsVisible = GallaVikPreferences.GetBiometricPreference();
                }
                var dependancy = DependencyService.Get<IGetVersion>();
                // Produces text such as "Version 3.2 (17)" when the resource reads "Version", the
                // version number is 3.2 and the build number is 17.
                lblVersion.Text = AppResource.Version + " " + dependancy.GetVersionNumber() + " (" + dependancy.GetBuildNumber() + ")";
            }
            catch (Exception)
            {
                // Any failure during setup is reported with the connection message, whatever its
                // real cause.
                DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
            }
        }


        /// <summary>
        /// Passed into each login call and replaced by its result. It is also kept between
        /// attempts, and later becomes the argument to SetDashboard and LeftMenu.
        /// </summary>
        LoginModel _objLoginModel = new LoginModel();

        /// <summary>
        /// Performs the login and everything that follows it. It picks an endpoint from
        /// App.IsSSOLogin, sends the request, and on success loads dashboard settings and
        /// configuration, records the role, builds the tiles, saves credentials, loads message
        /// modules and consent, and then navigates. It is async void, so callers such as
        /// BiometricLogin_Tapped and pccLoginClicked do not wait for it, and every failure is
        /// turned into a toast.
        /// </summary>
        public async void OnLoginClicked(object obj, EventArgs ev)
        {
            try
            {
                if (App.IsSSOLogin)
                {
                    baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LoginAfterSSO;
                }
                else
                {
                    baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LoginApiConstant;
                }

                // Only null is rejected here, so an empty but non-null entry still goes to the
                // server. Biometric and SSO logins skip the field check entirely.
                if ((UserName.Text != null && Password.Text != null) || App.IsLoginByBiometric || App.IsSSOLogin)
                {
                    // if login not by biometric and saved login is not same as new login, then disable biometric
                    if (!App.IsLoginByBiometric && GallaVikPreferences.GetBiometricPreference()
                        && !string.Equals(UserName.Text?.ToLower(), GallaVikPreferences.GetUserNamePassword()))
                    {
                        // Declining ends the attempt before any request is sent. Accepting turns
                        // biometric login off in preferences and hides its button before
                        // continuing.
                        if (await Controls.UserDialogs.Maui.UserDialogs.Instance.ConfirmAsync(
                           new Controls.UserDialogs.Maui.ConfirmConfig
                           {
                               Message = AppResource.BiometricDisableWarning,
                               OkText = AppResource.OK,
                               CancelText = AppResource.Cancel
                           }))
                        {
                            GallaVikPreferences.SetBiometricPreference(false);
                            App.IsLoginByBiometric = false;
                            imgBiometricLogin.IsVisible = false;
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Yields once, so the rest of the handler runs as a continuation rather than
                    // synchronously inside the calling event.
                    await Task.Yield();

                    // Every exit after this point hides the overlay: the success return, the
                    // failure toast path and the catch block.
                    Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading(AppResource.Loading,
                        Controls.UserDialogs.Maui.MaskType.Black);

                    if (App.IsSSOLogin)
                    {
                        // The SSO variant is a GET carrying the code and user id captured by
                        // pccLoginClicked, plus the device id.
                        _objLoginModel = await _restObj.GetApi<LoginModel>
                            (new Get_API_Url().SSOLoginApi(baseUrl, App.Code, App.UserId, GallaVikPreferences.GetDeviceId()), false, new HeaderModel(), _objLoginModel);
                    }
                    else
                    {
                        // A biometric login sends the saved user name and password instead of the
                        // text fields. Typed values are trimmed of surrounding spaces.
                        LoginRequest loginRequest = new LoginRequest()
                        {
                            Username = !App.IsLoginByBiometric ? UserName.Text.Trim() : GallaVikPreferences.GetUserNamePassword(),
                            Password = !App.IsLoginByBiometric ? Password.Text.Trim() : GallaVikPreferences.GetPassword(),
                            DeviceId = GallaVikPreferences.GetDeviceId()
                        };
                        _objLoginModel = await _restObj.PostApiForLogin<LoginModel>(baseUrl, false, new HeaderModel(), JsonConvert.SerializeObject(loginRequest), _objLoginModel);
                    }

                    // The list is cleared before the status check, so a failed login leaves it
                    // empty rather than holding tiles from an earlier user.
                    DashboardData.Clear();

                    // Success requires both the "Success" status and an empty or null error list.
                    // Anything else falls through to the error toast below.
                    if (_objLoginModel.Status == "Success")
                    {
                        if (_objLoginModel.ErrorMessages == null || _objLoginModel.ErrorMessages.Count <= 0)
                        {
                            var communityLogInfo = "Community: " + GallaVikPreferences.GetCommunityName() + ", User Id: " + _objLoginModel.UserId + ", Name: " + _objLoginModel.Name + ", User Name: " + UserName.Text;
                            // Sets the analytics user id and logs one login event that carries the
                            // community name, user id, name and typed user name in several
                            // combinations.
                            AppCenter.SetUserId(_objLoginModel.UserId.ToString());
                            Analytics.TrackEvent("Login", new Dictionary<string, string> {
                                                { "Community",  GallaVikPreferences.GetCommunityName() },
                                                { "Community : User Id",  GallaVikPreferences.GetCommunityName() + " : " + _objLoginModel.UserId},
                                                { "Community : Name",  GallaVikPreferences.GetCommunityName() + " : " + _objLoginModel.Name},
                                                { "Community : User Name",  GallaVikPreferences.GetCommunityName() + " : " + UserName.Text },
                                                { "Combined",  communityLogInfo }
                                            });
                            // For an admin, the chat switches are taken from the first mapped item
                            // only.
                            if (GallaVikPreferences.GetIsSunrise() && _objLoginModel.RoleName.ToLower().Equals("admin") && _objLoginModel.MappedItems.Any())
                            {
                                // for Admin We need to show chat enabled/disabled information
                                GallaVikPreferences.SetShowFamilyChat(_objLoginModel.MappedItems[0].ShowFamilyChat);
                                GallaVikPreferences.SetShowResidentChat(_objLoginModel.MappedItems[0].ShowResidentChat);
                            }
                            // These flags must be stored before SetDashboard runs, because it
                            // reads GetShowMessage and GetShowMaintenance to decide which tiles to
                            // add.
                            GallaVikPreferences.SetShowMaintenance(_objLoginModel.ShowMaintenenceFlag);
                            GallaVikPreferences.SetShowRsvp(_objLoginModel.ShowRsvpFlag);
                            GallaVikPreferences.SetShowMessage(_objLoginModel.IsMessageMenuSelected);

                            // Fetched without a header through the shared RestApi.Instance. Its
                            // RoleMenus supply the tile names for each role below.
                            dashboardSettingsResponse = await ApiHandler.RestApi.Instance.GetWithGenericWrapper<GenericWrapper<DashBoardSetting>>(Domain.DashboardSetting, false, null, dashboardSettingsResponse);
                            var dashboardSettings = dashboardSettingsResponse.Result;

                            // Header built from the fresh login token. A saved language of "fr"
                            // maps to "fr-FR"; any other value, including none, maps to "en-US".
                            var header = new HeaderModel()
                            {
                                AuthenticationToken = _objLoginModel.TokenId,
                                UserId = _objLoginModel.UserId,
                                DeviceId = GallaVikPreferences.GetDeviceId(),
                                Language = GallaVikPreferences.GetDefaultLanguage() == "fr" ? "fr-FR" : "en-US"
                            };
                            baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetConfiguration;

                            // Configuration is loaded for the user's FacilityId. When the call
                            // fails or returns a non-success code, a placeholder marked IsEmpty is
                            // stored, so the preference is set after every successful login.
                            sunriseConfigurationResponseModel = await _restObj.GetWithGenericWrapper<GenericWrapper<SunriseConfigurationResponseModel>>(new Get_API_Url().GetConfigurations(baseUrl, _objLoginModel.FacilityId), true, header, sunriseConfigurationResponseModel);
                            if (sunriseConfigurationResponseModel != null && sunriseConfigurationResponseModel.StatusCode == GenericCodes.Success)
                            {
                                GallaVikPreferences.SetConfiguration(sunriseConfigurationResponseModel.Result);
                            }
                            else
                            {
                                GallaVikPreferences.SetConfiguration(new SunriseConfigurationResponseModel { IsEmpty = true });
                            }

                            // Role mapping uses lowercase comparison. "residentuser" uses the
                            // "residentuser" menu, "admin" uses "adminuser", "staff" uses
                            // "staffuser", and any other role is treated as a family user with the
                            // "familyuser" menu. For example, RoleName "Staff" sets both IsAdmin
                            // and IsStaff to true. The flags are written before SetDashboard
                            // because it reads GetIsAdmin and GetIsFamilyUser.
                            if (_objLoginModel.RoleName.ToLower().Equals("residentuser"))
                            {
                                GallaVikPreferences.SetIsAdmin(false);
                                GallaVikPreferences.SetIsStaff(false);
                                GallaVikPreferences.SetIsFamilyUser(false);
                                GallaVikPreferences.SetIsResident(true);
                                if (_objLoginModel.MappedItems != null && _objLoginModel.MappedItems.Any())
                                {
                                    // Residents store the ResidentId of the first mapped item;
                                    // admins and family users store its DivisionId in the same
                                    // preference.
                                    GallaVikPreferences.SetResidentOrDivisionId(_objLoginModel.MappedItems.FirstOrDefault().ResidentId);
                                }
                                SetDashboard(dashboardSettings.RoleMenus.Where(x => x.RoleName.ToLower().Equals("residentuser")).FirstOrDefault().DashboardItems, _objLoginModel);
                            }
                            else if (_objLoginModel.RoleName.ToLower().Equals("admin"))
                            {
                                GallaVikPreferences.SetIsAdmin(true);
                                GallaVikPreferences.SetIsStaff(false);
                                GallaVikPreferences.SetIsFamilyUser(false);
                                GallaVikPreferences.SetIsResident(false);
                                if (_objLoginModel.MappedItems != null && _objLoginModel.MappedItems.Any())
                                {
                                    GallaVikPreferences.SetResidentOrDivisionId(_objLoginModel.MappedItems.FirstOrDefault().DivisionId);
                                }
                                SetDashboard(dashboardSettings.RoleMenus.Where(x => x.RoleName.ToLower().Equals("adminuser")).FirstOrDefault().DashboardItems, _objLoginModel);
                            }
                            else if (_objLoginModel.RoleName.ToLower().Equals("staff"))
                            {
                                GallaVikPreferences.SetIsAdmin(true);
                                GallaVikPreferences.SetIsStaff(true);
                                GallaVikPreferences.SetIsFamilyUser(false);
                                GallaVikPreferences.SetIsResident(false);

                                SetDashboard(dashboardSettings.RoleMenus.Where(x => x.RoleName.ToLower().Equals("staffuser")).FirstOrDefault().DashboardItems, _objLoginModel);
                            }
                            else
                            {
                                GallaVikPreferences.SetIsAdmin(false);
                                GallaVikPreferences.SetIsStaff(false);
                                GallaVikPreferences.SetIsFamilyUser(true);
                                GallaVikPreferences.SetIsResident(false);
                                if (_objLoginModel.MappedItems != null && _objLoginModel.MappedItems.Any())
                                {
                                    GallaVikPreferences.SetResidentOrDivisionId(_objLoginModel.MappedItems.FirstOrDefault().DivisionId);
                                }
                                SetDashboard(dashboardSettings.RoleMenus.Where(x => x.RoleName.ToLower().Equals("familyuser")).FirstOrDefault().DashboardItems, _objLoginModel);
                                // The role name is rewritten after the tiles are built but before
                                // SetLoginDetails and LeftMenu receive the model, so those later
                                // consumers see "FamilyUser".
                                _objLoginModel.RoleName = "FamilyUser";
                            }
                            GallaVikPreferences.SetCommunitySelectionPageDisplayStatus(false);
                            // Remember-me is saved as the switch currently stands. The typed
                            // credentials are saved only for a normal login, because biometric and
                            // SSO logins leave the fields unused.
                            GallaVikPreferences.SetRememberMe(isRememberMeEnabled);
                            if (!App.IsLoginByBiometric && !App.IsSSOLogin)
                            {
                                GallaVikPreferences.SetUserNamePassword(UserName.Text.Trim());
                                GallaVikPreferences.SetPassword(Password.Text.Trim());
                            }

                            // With biometrics enabled, the rest of the session is flagged as a
                            // biometric login, even after a typed login.
                            if (GallaVikPreferences.GetBiometricPreference())
                            {
                                App.IsLoginByBiometric = true;
                            }

                            // set to show expiration warning
                            if (_objLoginModel.MappedItems != null && _objLoginModel.MappedItems.Where(x => x.ShowExpirationWarning).Any())
                            {
                                App.ShowExpirationWarning = true;
                                var residents = string.Join(",", _objLoginModel.MappedItems.Where(x => x.ShowExpirationWarning).Select(x => x.ResidentName));
                                App.ExpirationWarning = App.ExpirationWarning.Replace("{NAME}", residents);
                            }

                            App.IsLoggedIn = true;
                            // The two requests that follow use GenricHeaderSetting.SetHeader()
                            // rather than the local header built above.
                            GallaVikPreferences.SetLoginDetails(_objLoginModel);

                            var apiHandler = new ApiHandler.RestApi();
                            baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessageModules;
                            // Message modules are stored only on a success code; on failure the
                            // previously stored modules stay as they were.
                            messageModulesResponse = await apiHandler.GetWithGenericWrapper<GenericWrapper<List<MessageModules>>>(baseUrl, true, GenricHeaderSetting.SetHeader(), messageModulesResponse);
                            if (messageModulesResponse != null && messageModulesResponse.StatusCode == GenericCodes.Success)
                            {
                                GallaVikPreferences.SetMessageModules(messageModulesResponse.Result);
                            }

                            // Consent is requested only when GetIsSunrise returns true. Otherwise
                            // userConsentResponse keeps the value from an earlier attempt on this
                            // page, or null, and the flag below is computed from that.
                            if (GallaVikPreferences.GetIsSunrise())
                            {
                                var apiHandlerUserConsent = new ApiHandler.RestApi();
                                baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetUserConsent;
                                userConsentResponse = await apiHandlerUserConsent.GetWithGenericWrapper<GenericWrapper<UserConsent>>(new Get_API_Url().GetUserConsent(baseUrl, _objLoginModel.UserId), true, GenricHeaderSetting.SetHeader(), userConsentResponse);
                            }
                            App.IsUserConsentDone = userConsentResponse != null && userConsentResponse.Result != null;
                            App.IsForcePasswordUpdate = _objLoginModel.IsForcePasswordUpdate;

                            // A forced password change pushes UpdatePassword on top of this page.
                            // Otherwise the root page is replaced by LeftMenu, built from the
                            // login model.
                            if (_objLoginModel.IsForcePasswordUpdate)
                            {
                                await Navigation.PushAsync(new UpdatePassword());
                            }
                            else
                            {
                                Application.Current.MainPage = new LeftMenu(_objLoginModel);
                            }

                            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                            return;
                        }
                    }

                    // A failed login shows the first server error message if there is one, and
                    // otherwise the raw status text.
                    if (_objLoginModel.ErrorMessages?.Count > 0)
                    {
                        DependencyService.Get<IToast>().ShowToast(_objLoginModel.ErrorMessages.FirstOrDefault().Value);
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToast(_objLoginModel.Status);
                    }
                    Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                }
                else
                {
                    // Shown only when a typed login has a null user name or password.
                    DependencyService.Get<IToast>().ShowToast(AppResource.UsernamePasswordValidation);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the flow, including a role with no matching menu entry, ends
                // here with its message shown as a toast.
                DependencyService.Get<IToast>().ShowToast(ex.Message);
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
        }

        /// <summary>
        /// Handler for the remember-me switch. The sender must be a Switch, or the cast throws.
        /// </summary>
        public void EnableSave(Object sender, EventArgs e)
        {
            Microsoft.Maui.Controls.Switch swt = (Microsoft.Maui.Controls.Switch)sender;
            isRememberMeEnabled = swt.IsToggled;
        }

        /// <summary>
        /// Moving to community selection requires turning biometric login off when it is enabled.
        /// Cancelling the warning keeps the user on this page.
        /// </summary>
        public async void GoTo_Communities(object o, EventArgs e)
        {
            if (GallaVikPreferences.GetBiometricPreference())
            {
                if (await Controls.UserDialogs.Maui.UserDialogs.Instance.ConfirmAsync(
                   new Controls.UserDialogs.Maui.ConfirmConfig
                   {
                       Message = AppResource.BiometricDisableWarning,
                       OkText = AppResource.OK,
                       CancelText = AppResource.Cancel
                   }))
                {
                    GallaVikPreferences.SetBiometricPreference(false);
                    App.IsLoginByBiometric = false;
                }
                else
                {
                    return;
                }
            }

            await Navigation.PushAsync(new CommunitiesSelection());
        }

        async void ForgotClick(object sender, EventArgs e)
        {
            try
            {
                // Shows the forgot-email popup; any failure to show it is ignored.
                await Mopups.Services.MopupService.Instance.PushAsync(new ForgotEmailPopUp());
            }
            catch (Exception ex)
            {
            }
        }

        private void LanguageSelector_Tapped(object sender, EventArgs e)
        {
            // The popup is anchored to the language image. Tapping does nothing until the
            // constructor has created the popup.
            View view = (View)imgLanguage;
            if (LanguagePopup != null)
            {
                LanguagePopup.ShowPopup(view);
            }
        }

        /// <summary>
        /// Saves the language code and sets the default culture for threads that have not set their
        /// own. An unrecognised item changes neither, but the page is still rebuilt.
        /// </summary>
        private void LanguagePopup_OnItemSelected(string item)
        {
            switch (item)
            {
                case "English":
                    GallaVikPreferences.SetDefaultLanguage("en");
                    CultureInfo ciEnglish = new CultureInfo("en");
                    CultureInfo.DefaultThreadCurrentCulture = ciEnglish;
                    CultureInfo.DefaultThreadCurrentUICulture = ciEnglish;
                    break;

                case "French":
                    GallaVikPreferences.SetDefaultLanguage("fr");
                    CultureInfo ciFrench = new CultureInfo("fr");
                    CultureInfo.DefaultThreadCurrentCulture = ciFrench;
                    CultureInfo.DefaultThreadCurrentUICulture = ciFrench;
                    break;
            }
            // Rebuilding the root page makes the new Login read its resources in the new culture.
            // Its constructor also resets the App session flags.
            Application.Current.MainPage = new NavigationPage(new Login()) { BarBackgroundColor = Color.FromArgb(Constant.BaseColor) };
        }



        /// <summary>
        /// Turns the server's tile names into dashboard entries. Names are matched
        /// case-insensitively, unknown names are skipped, the server's order is kept and a repeated
        /// name adds a repeated tile. The result depends on the preference flags written earlier in
        /// OnLoginClicked.
        /// </summary>
        private void SetDashboard(List<string> dashboardItems, LoginModel _objLoginModel)
        {
            foreach (string dashboardItem in dashboardItems)
            {
                switch (dashboardItem.ToLower())
                {
                    case "activities":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.Activities,
                            Image = Constant.GetIconName("activities", "activities.png")
                        });
                        break;
                    case "calendar":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.Calendar,
                            Image = Constant.GetIconName("calendar", "calender.png")
                        });
                        break;
                    case "mycalendar":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.MyCalendar,
                            Image = Constant.GetIconName("mycalendar", "calender.png")
                        });
                        break;
                    case "messages":
                        // When GetIsSunrise and GetIsAdmin are both true, this tile becomes the
                        // family chat. A family user without a UserPermission that allows reading
                        // gets no tile.
                        if (!GallaVikPreferences.GetShowMessage())
                            break;
                        if ((GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsAdmin()))
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.FamilyChat,
                                Image = Constant.GetIconName("messages", "messages.png"),
                                ShowNotification = true
                            });
                            break;
                        }
                        if (GallaVikPreferences.GetIsFamilyUser() && (_objLoginModel.UserPermission == null || !_objLoginModel.UserPermission.CanRead))
                            break;
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.Messages,
                            Image = Constant.GetIconName("messages", "messages.png"),
                            ShowNotification = true
                        });
                        break;

                    case "residentmessages":
                        if (!GallaVikPreferences.GetShowMessage())
                            break;
                        // Family users need read permission here too. Every other role gets the
                        // tile whenever messages are enabled.
                        if (GallaVikPreferences.GetIsFamilyUser() && (_objLoginModel.UserPermission == null || !_objLoginModel.UserPermission.CanRead))
                            break;
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.ResidentMessages,
                            Image = Constant.GetIconName("residentmessages", "messages.png"),
                            ShowResidentMessageNotification = true
                        });
                        break;

                    // The server name contains spaces, so it is matched literally after
                    // lowercasing.
                    case "m b s report":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.MBSReport,
                            Image = Constant.GetIconName("mbsreport", "mbsreport.png")
                        });
                        break;
                    case "lifestory":
                        // The same read-permission rule for family users applies to the life story
                        // tile and to the moments tile below.
                        if (GallaVikPreferences.GetIsFamilyUser() && (_objLoginModel.UserPermission == null || !_objLoginModel.UserPermission.CanRead))
                            break;
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.LifeStory,
                            Image = Constant.GetIconName("lifestory", "lifestory_icon.png")
                        });
                        break;
                    case "socialrecord":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.SocialRecord,
                            Image = Constant.GetIconName("socialrecord", "socialrecord.png")
                        });
                        break;
                    case "maintenance":
                        if (!GallaVikPreferences.GetShowMaintenance())
                            break;
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.Maintenance,
                            Image = Constant.GetIconName("maintenance", "maintenance_icon.png")
                        });
                        break;
                    case "memorablemoment":
                        if (GallaVikPreferences.GetIsFamilyUser() && (_objLoginModel.UserPermission == null || !_objLoginModel.UserPermission.CanRead))
                            break;
                        // Only the label changes with Constant.IsSunriseFamilyOrAdmin; the icon is
                        // the same in both cases.
                        if (Constant.IsSunriseFamilyOrAdmin)
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.OurMoments,
                                Image = Constant.GetIconName("memorablemoment", "memorablemoment.png")
                            });
                        }
                        else
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.MemorableMoments,
                                Image = Constant.GetIconName("memorablemoment", "memorablemoment.png")
                            });

                        }
                        break;
                    case "smilegallery":
                        if (GallaVikPreferences.GetIsSunrise())
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.OurCommunity,
                                Image = Constant.GetIconName("smilegallery", "gallary.png")
                            });
                        }
                        else
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.SmileGallery,
                                Image = Constant.GetIconName("smilegallery", "gallary.png")
                            });

                        }
                        break;
                    case "newsletters":
                        // Announcements replace the newsletter label when either GetIsSunrise or
                        // GetIsAlleria returns true.
                        if (GallaVikPreferences.GetIsSunrise() || GallaVikPreferences.GetIsAlleria())
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.Announcements,
                                Image = Constant.GetIconName("newsletters", "newsletter_icon.png")
                            });
                        }
                        else
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.Newsletter,
                                Image = Constant.GetIconName("newsletters", "newsletter_icon.png")
                            });

                        }
                        break;
                    case "menus":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.Menu,
                            Image = Constant.GetIconName("menus", "menu_icon.png")
                        });
                        break;
                    // The bulletin board reuses the newsletters icon key.
                    case "bulletin board":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.BulletinBoard,
                            Image = Constant.GetIconName("newsletters", "newsletter_icon.png")
                        });
                        break;
                    case "review":
                        if (Constant.IsSunriseFamilyOrAdmin)
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.Feedback,
                                Image = Constant.GetIconName("review", "reviewicon.png")
                            });
                        }
                        else
                        {
                            DashboardData.Add(new LoginModelRequest
                            {
                                Name = AppResource.Review,
                                Image = Constant.GetIconName("review", "reviewicon.png")
                            });
                        }
                        break;
                    case "games":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.BrainGames,
                            Image = Constant.GetIconName("games", "gamesicon.png")
                        });
                        break;
                    case "staffdirectory":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.StaffDirectory,
                            Image = Constant.GetIconName("staffdirectory", "staffdirectory.png")
                        });
                        break;
                    case "residentdirectory":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.Directory,
                            Image = Constant.GetIconName("residentdirectory", "residentdirectory.png")
                        });
                        break;
                    case "calendarevent":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.CalendarEvent,
                            Image = Constant.GetIconName("calendarevent", "calenderevent.png")
                        });
                        break;
                    case "virtualtour":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.VirtualTour,
                            Image = Constant.GetIconName("virtualtour", "virtualtour.png")
                        });
                        break;
                    case "club":
                        DashboardData.Add(new LoginModelRequest
                        {
                            Name = AppResource.Clubs,
                            Image = Constant.GetIconName("club", "clubicon.png")
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// After a successful biometric check, it runs the normal login with the saved credentials.
        /// The null arguments are fine because OnLoginClicked never reads them; a failed check only
        /// clears the flag.
        /// </summary>
        private async void BiometricLogin_Tapped(object sender, EventArgs e)
        {
            if (await DependencyService.Get<IAuthenticationService>().AuthenticationByBiometric())
            {
                App.IsLoginByBiometric = true;
                OnLoginClicked(null, null);
            }
            else
            {
                App.IsLoginByBiometric = false;
            }

        }

        private async void pccLoginClicked(object sender, EventArgs e)
        {
            try
            {
                // Opens the browser sign-in and waits for the callback address. Cancellation or
                // any other failure lands in the catch block without a message.
                WebAuthenticatorResult authResult = await WebAuthenticator.AuthenticateAsync(Constant.SSOUrl, Constant.CallBackUrl);

                if (authResult.Properties.Any())
                {
                    // A missing code leaves App.Code null. A missing userid becomes 0 through
                    // Convert.ToInt32, and a non-numeric one throws into the catch.
                    authResult.Properties.TryGetValue("code", out App.Code);

                    string userId;
                    authResult.Properties.TryGetValue("userid", out userId);
                    App.UserId = Convert.ToInt32(userId);
                    // Setting this flag makes OnLoginClicked call the post-SSO endpoint and skip
                    // the field check.
                    App.IsSSOLogin = true;

                    OnLoginClicked(null, null);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.GenericError);
                }
            }
            catch (Exception ex)
            {
                GC.Collect();
            }
        }
    }
}
