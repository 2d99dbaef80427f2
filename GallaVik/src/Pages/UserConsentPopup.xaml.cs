/*
 * Shows a modal popup asking the user to accept the terms of service and, optionally, data
 * privacy. On accept, it posts both checkbox states for the logged-in user to the consent
 * endpoint. The popup closes itself through MopupService once the terms box is checked.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Controls.UserDialogs.Maui;
using GallaVik.Helpers;
using GallaVik.ApiHandler;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Newtonsoft.Json;
using Mopups.Services;

namespace GallaVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserConsentPopup : PopupPage
    {
        public UserConsentPopup()
        {
            InitializeComponent();
            pageTitle.TextColor = Color.FromArgb(GallaVik.Helpers.Constant.BaseColor);
            mediaConsentCheckbox.Color = Color.FromArgb(GallaVik.Helpers.Constant.BaseColor);
            smileTermsCheckbox.Color = Color.FromArgb(GallaVik.Helpers.Constant.BaseColor);
            // Background taps are ignored, so OnAccept's PopAsync is the popup's own way of
            // closing.
            CloseWhenBackgroundIsClicked = false;
        }

        private async void OnAccept(object sender, System.EventArgs e)
        {
            // The terms checkbox is required to proceed, while the data privacy box is optional
            // and is sent as checked or unchecked.
            if (smileTermsCheckbox.IsChecked != true)
            {
                await DisplayAlert(AppResource.Alert, AppResource.AcceptTermsToProceed, GenericCodes.OkText);
            }
            else
            {
                string apiUrl = GallaVikPreferences.GetBaseUrl() + Domain.SetUserConsent;
                UserConsent userConsent = new UserConsent();
                // The consent is recorded against the UserId from the stored original login
                // details.
                var loginDetails = GallaVikPreferences.GetOriginalLoginDetails();
                userConsent.UserId = loginDetails.UserId;
                userConsent.TermsOfServiceFlag = smileTermsCheckbox.IsChecked;
                userConsent.DataPrivacyFlag = mediaConsentCheckbox.IsChecked;

                HeaderModel header = new HeaderModel();
                header = GenricHeaderSetting.SetHeader();

                // The loading overlay covers the post and is hidden before the response is
                // inspected.
                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
                GenericWrapper<GenericMessageResponse> apiResponse = new GenericWrapper<GenericMessageResponse>();
                apiResponse = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<GenericMessageResponse>>(apiUrl, true, header, Newtonsoft.Json.JsonConvert.SerializeObject(userConsent), apiResponse);
                UserDialogs.Instance.HideHud();

                // The popup is popped whatever the result, but only IsUpdated true sets
                // App.IsUserConsentDone, so a failed update leaves that flag unchanged.
                if (apiResponse.Result.IsUpdated)
                {
                    App.IsUserConsentDone = true;
                }
                await MopupService.Instance.PopAsync();
            }
        }

        private void TermsAndConditions_Tapped(object sender, System.EventArgs e)
        {
            // OpenAsync is not awaited, so the handler returns at once.
            Browser.Default.OpenAsync(new Uri("http://www.google.com"));
        }

        private void DataPrivacy_Tapped(object sender, System.EventArgs e)
        {
            Browser.Default.OpenAsync(new Uri("http://www.google.com"));
        }
    }
}
