/*
 * Loads the user's activities from a start date (today, or yesterday for admins) to thirty days
 * ahead and shows them grouped by date. The constructor picks the admin or resident endpoint and
 * which sections are visible, then calls GetCalender, which fetches the list, sets display flags,
 * colors and location on each ActivityModel, builds the spoken summary in speechEvent and collects
 * one legend entry per color. OnAppearing fetches again from ReloadDate. Tap handlers open popups
 * for an item or the legends, or push admin check-in and RSVP pages, and the speech icons start
 * and stop reading speechEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using GallaVik.ApiHandler;
using GallaVik.Converters;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages.Admin;
using GallaVik.ResponseModel;
using Mopups.Services;
namespace GallaVik.Pages
{
    public partial class Calender : ContentPage
    {
        bool IsAdmin = false;
        /// <summary>
        /// True only when the user is both a Sunrise user and an admin; copied onto every item so
        /// the item template can use it.
        /// </summary>
        bool IsSunriseAdmin = false;
        List<ActivityModel> calendarList;
        /// <summary>
        /// Kept between loads and passed back into GetWithGenericWrapper as its last argument on
        /// each call.
        /// </summary>
        GenericWrapper<List<ActivityModel>> response;
        private string _baseUrl;
        LoginDetailsModel _loginDetails;
        /// <summary>
        /// Rebuilt on each successful non-empty load; if it already has text, speech may still be
        /// running, so GetCalender stops it first.
        /// </summary>
        string speechEvent;
        /// <summary>
        /// Set to the requested start date before GetCalender's first await, so it is already
        /// filled when OnAppearing first runs.
        /// </summary>
        string ReloadDate;
        /// <summary>
        /// Stays null until a load returns at least one activity, and Legend_Tapped passes it on
        /// unchanged.
        /// </summary>
        List<Legend> Legends;

        #region events
        public Calender()
        {
            if (Constant.IsSunriseFamilyOrAdmin)
            {
                Title = AppResource.Calendar;
            }
            else
            {
                Title = AppResource.SmileCalendar;
            }
            calendarList = new List<ActivityModel>();
            IsAdmin = GallaVikPreferences.GetIsAdmin();
            IsSunriseAdmin = GallaVikPreferences.GetIsSunrise() && IsAdmin;
            // Admins and residents call different calendar endpoints under the same base URL.
            _baseUrl = GallaVikPreferences.GetBaseUrl() + (IsAdmin ? Domain.AdminCalendar : Domain.Calendar);
            _loginDetails = GallaVikPreferences.GetLoginDetails();
            InitializeComponent();

            // Admins and Sunrise family/admin users never see the legend; the division section
            // shows only for Sunrise users who are not admins.
            if (Constant.IsSunriseFamilyOrAdmin)
            {
                legendsSection.IsVisible = false;
            }

            if (IsAdmin)
            {
                legendsSection.IsVisible = false;
                divisionSection.IsVisible = false;
            }

            if (!GallaVikPreferences.GetIsSunrise())
            {
                divisionSection.IsVisible = false;
            }

            // GetCalender is async void, so the constructor does not wait for the data; the
            // controls below are set right away.
            GetCalender(string.Empty);
            SpeechSection.IsVisible = false;
            imgSpech.IsVisible = GallaVikPreferences.GetIsResident();
            imgPaush.IsVisible = false;
            calendarLegendTitle.Text = GallaVikPreferences.GetIsSunrise() ? AppResource.ClickForProgramTypes : AppResource.ClickForActivityTypes;
            calendarLegendTitle.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);
            divisionTitle.Text = _loginDetails.DivisionName;
            divisionTitle.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor);//gallavik base color
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Expects this page to sit in a NavigationPage that is the Detail of a FlyoutPage;
                // any other layout throws, and the exception is swallowed.
                var temp = (FlyoutPage)Parent.Parent;
                temp.Detail = new NavigationPage(new Home { })
                {
                    BarBackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.BaseColor),
                    HeightRequest = 50 //appbar height is too much returning back to original setting
                };
            }
            catch (Exception ex)
            {
            }
            // Returning true stops the default back navigation, so Back always leads to Home
            // instead of popping.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!string.IsNullOrEmpty(ReloadDate))
            {
                GetCalender(ReloadDate);
            }
        }

        private async void Event_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tap parameter is the bound ActivityModel, and the popup shows its details.
                var model = (e as TappedEventArgs).Parameter as ActivityModel;

                await MopupService.Instance.PushAsync(new CalendarItemDescriptionPage(model), true);

            }
            catch (Exception ex)
            {

            }
        }

        private async void Legend_Tapped(object sender, EventArgs e)
        {
            // need to Navigate to the LegendDescriptionpage
            CalendarLegendDescriptionPage calendartPopUp = new CalendarLegendDescriptionPage(Legends);
            await MopupService.Instance.PushAsync(calendartPopUp, true);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var model = (e as TappedEventArgs).Parameter as ActivityModel;

            // These three handlers differ only in the target page and the final flag; the date is
            // passed as MM/dd/yyyy.
            await Navigation.PushAsync(new AdminCheckinPage(model.Id, model.ActivityDate.ToString("MM/dd/yyyy"), model.FromTime, false));
        }
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var model = (e as TappedEventArgs).Parameter as ActivityModel;

            await Navigation.PushAsync(new AdminCheckinPage(model.Id, model.ActivityDate.ToString("MM/dd/yyyy"), model.FromTime, true));
        }
        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            var model = (e as TappedEventArgs).Parameter as ActivityModel;

            await Navigation.PushAsync(new AdminRsvpPage(model.Id, model.ActivityDate.ToString("MM/dd/yyyy"), model.FromTime, true));
        }

        private void TextTospeechEvent(object sender, EventArgs e)
        {
            // The pause icon shows only while speech has been started.
            imgPaush.IsVisible = true;
            DependencyService.Get<DependancyService.ITextToSpeech>().Speak(speechEvent);
        }

        private void pauseIconEvent(object sender, EventArgs e)
        {
            imgPaush.IsVisible = false;
            DependencyService.Get<DependancyService.ITextToSpeech>().Stop();
        }
        #endregion

        #region common calendar code
        public async void GetCalender(string date)
        {
            try
            {
                if (string.IsNullOrEmpty(date))
                {
                    if (GallaVikPreferences.GetIsAdmin())
                    {
                        // Admins start one day earlier, so yesterday's activities are still
                        // listed.
                        date = DateTime.Now.AddDays(-1).ToString("dd-MMM-yyyy");
                    }
                    else
                    {
                        date = DateTime.Now.ToString("dd-MMM-yyyy");
                    }
                }

                var endDate1 = DateTime.Now.AddDays(30).ToString("dd-MMM-yyyy");
                // Splitting on '-' and joining again gives back the same string, for example
                // "15-Mar-2025" becomes "15-Mar-2025".
                var endDate = endDate1.Split('-')[0] + "-" + endDate1.Split('-')[1] + "-" + endDate1.Split('-')[2];// added to get passed date calender list

                ReloadDate = date;
                // The result is discarded; an unparseable date throws here, the catch skips the
                // fetch, and the final HideHud still runs.
                DateTime.Parse(date);//must for parsing this date
                HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();
                // Yielding lets the constructor return before the loading overlay appears.
                await Task.Yield();
                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);


                if (IsAdmin)
                {
                    response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ActivityModel>>>(new Get_API_Url().GetCalenderForAdmin(_baseUrl, date, endDate, GallaVikPreferences.GetResidentOrDivisionId()), true, objHeaderModel, response);
                }
                else
                {
                    response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ActivityModel>>>(new Get_API_Url().GetCalender(_baseUrl, date, endDate, _loginDetails.ResidentId), true, objHeaderModel, response);
                }

                if (response.StatusCode == GenericCodes.Success)
                {
                    calendarList = response.Result;
                    if (calendarList.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(speechEvent))
                        {
                            DependencyService.Get<DependancyService.ITextToSpeech>().Stop();
                        }
                        speechEvent = "";
                        // The spoken heading uses the date part of the first item's ActivityDate,
                        // the text before its first space.
                        speechEvent = AppResource.ListOfEvents + " " + calendarList[0].ActivityDate.ToString().Split(' ')[0];
                        foreach (var c in calendarList)
                        {
                            // Family users get a Span of 3; all other users get 1.
                            if (GallaVikPreferences.GetIsFamilyUser()) { c.Span = 3; }
                            else
                                c.Span = 1;
                            // Canceled takes precedence over checked in, and only items with
                            // neither show the check-in text.
                            if (c.IsCheckinCanceled) { c.ShowCanceledIcon = true; }
                            else if (c.IsCheckedIn) { c.ShowCheckedinIcon = true; }
                            else c.ShowCheckinText = true;
                            if (string.IsNullOrEmpty(c.Description))
                            {
                                c.Description = AppResource.NoDescriptionAvailable;
                            }
                            // Residents get their activity type color with a '#' prefix, while
                            // admins get the base color on every item, so an admin legend has at
                            // most one entry.
                            c.PrimaryActivityTypeColorCode = !IsAdmin ? "#" + c.PrimaryActivityTypeColorCode : Constant.BaseColor;
                            c.CustomColor = "#ffffff";
                            c.TextColor = "#ffffff";
                            c.CustomLocation = string.IsNullOrEmpty(c.LocationName) ? c.Location : c.LocationName;
                            c.ShowLocation = !string.IsNullOrEmpty(c.CustomLocation);
                            c.IsAdmin = IsAdmin;
                            c.IsSunriseAdmin = IsSunriseAdmin;
                            speechEvent = speechEvent + AppResource.At + " " + c.ScheduleTime + AppResource.YouHave + " " + c.Name + " " + AppResource.Event + " ";
                        }
                        // Sorting by FromTime before GroupBy keeps each date's items in time
                        // order, because GroupBy keeps the order in which items first appear. The
                        // string key is parsed back to a DateTime to format the group heading.
                        var orederdet = calendarList.OrderBy(x => x.FromTime).GroupBy(item => item.ActivityDate.ToString()).Select(itemgroup => new Grouping<string, ActivityModel>(Utility.FormattedDate(DateTime.Parse(itemgroup.Key)), GetModelWithChangedColors(itemgroup)));
                        ActivitiesList.ItemsSource = orederdet;
                        Legends = new List<Legend>();
                        foreach (var item in calendarList)
                        {
                            // Legends are deduplicated by color, so the first type name seen for a
                            // color is the one shown.
                            if (!Legends.Select(x => x.Color).Contains(item.PrimaryActivityTypeColorCode))
                                Legends.Add(new Legend { Color = item.PrimaryActivityTypeColorCode, Description = item.PrimaryActivityTypeName });
                        }
                    }
                    else
                    {
                        // With no results, the list is cleared, but Legends and speechEvent keep
                        // the values from the previous load.
                        ActivitiesList.ItemsSource = calendarList;
                    }
                }
                else
                {
                    // The overlay is hidden before the alert so it does not cover it; the HideHud
                    // after the try block hides it again.
                    UserDialogs.Instance.HideHud();
                    await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
                }
            }
            catch (Exception ex)
            {

            }
            UserDialogs.Instance.HideHud();
        }

        /// <summary>
        /// For Sunrise family/admin users, items alternate background colors within each date and
        /// use black text. The counter restarts for each group, so the first, third and later odd
        /// items get #e4e3de and even items get #ffffff. Items are changed in place, and the same
        /// group is returned.
        /// </summary>
        private IGrouping<string, ActivityModel> GetModelWithChangedColors(IGrouping<string, ActivityModel> group)
        {
            if (Constant.IsSunriseFamilyOrAdmin)
            {
                var colorPatternIdentifier = 0;
                foreach (var activity in group)
                {
                    colorPatternIdentifier++;
                    if (colorPatternIdentifier % 2 == 0)
                    {
                        activity.PrimaryActivityTypeColorCode = "#ffffff";
                        activity.CustomColor = "#ffffff";
                    }
                    else
                    {
                        activity.PrimaryActivityTypeColorCode = "#e4e3de";
                        activity.CustomColor = "#e4e3de";
                    }

                    activity.TextColor = "#000000";
                }
            }

            return group;
        }

        #endregion
    }
}
