/*
 * Shows upcoming activities for the logged-in resident as a list grouped by date, fetched from an
 * API for a window that starts today. The constructor sets a seven-day window and starts the first
 * load, then builds the empty-state view. The list's load-more command widens the window a week at
 * a time up to thirty days, and pull-to-refresh or tapping the empty view resets it. Each load
 * sorts, groups and colors the results before replacing the list source. Tapping an activity opens
 * a detail popup, and the RSVP button picks a popup by user type, with an API limit and deadline
 * check for some Sunrise users.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Mopups.Pages;

using Mopups.Services;
using GallaVik.ApiHandler;
using GallaVik.CustomeLayout;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UpComingEventsPage : ContentPage, INotifyPropertyChanged
{
    #region Local Variables
    /// <summary>
    /// Full endpoint for the activities call, built once in the constructor from the stored base
    /// URL and the activities path.
    /// </summary>
    private string BaseUrl;
    private LoginDetailsModel LoginDetails;
    /// <summary>
    /// Window bounds sent to the API as dd-MMM-yyyy strings; FromeDate stays at today, while ToDate
    /// moves forward in seven-day steps on load-more.
    /// </summary>
    private string FromeDate, ToDate;
    /// <summary>
    /// Last activities response; it is passed into the next fetch call, and its list is cleared on
    /// pull-to-refresh.
    /// </summary>
    UpcomingActivitiesResponse objResponse;
    private ObservableCollection<Grouping<string, UpcomingActivitiesResponse>> _dategrouped;
    /// <summary>
    /// Empty-state view built in code by InitWithValueSet and shown instead of the list when no
    /// groups come back or the call fails.
    /// </summary>
    StackLayout noRecordLayout;
    /// <summary>
    /// Upper limit for load-more: ToDate may only advance while ToDate plus seven days is not later
    /// than this value.
    /// </summary>
    DateTime MaxDate;
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Activities grouped by their formatted header date; this is the collection handed to the list
    /// as its items source.
    /// </summary>
    public ObservableCollection<Grouping<string, UpcomingActivitiesResponse>> dategrouped
    {
        get
        {
            return _dategrouped;
        }
        set
        {
            _dategrouped = value;
            if (PropertyChanged != null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("dategrouped"));
            }
        }
    }
    Command loadMoreCommand;
    /// <summary>
    /// Created on first access and then reused; each run calls LoadData(false) to extend the window
    /// by a week. InitWithValueSet assigns it to the list's load-more command.
    /// </summary>
    public System.Windows.Input.ICommand LoadMoreCommand
    {
        get
        {
            if (loadMoreCommand == null)
                loadMoreCommand = new Command(() => { LoadData(false); });
            return loadMoreCommand;
        }
    }
    #endregion  Local Variables

    #region Constructor
    public UpComingEventsPage()
    {
        FromeDate = DateTime.Now.Date.ToString("dd-MMM-yyyy");
        ToDate = DateTime.Now.AddDays(7).ToString("dd-MMM-yyyy");
        objResponse = new UpcomingActivitiesResponse();
        // Keeps the time of day, so with today as day 0 the window can grow to day 28 but not to
        // day 35.
        MaxDate = DateTime.Now.AddDays(30);
        BaseUrl = GallaVikPreferences.GetBaseUrl() + Domain.UpcommingEventApiConstant;
        LoginDetails = GallaVikPreferences.GetLoginDetails();
        if (GallaVikPreferences.GetIsSunrise())
            this.Title = AppResource.Activities;
        else
            this.Title = AppResource.SmileActivities;
        InitializeComponent();
        // LoadData is async void and awaits Task.Yield before touching the page, so control comes
        // back here and InitWithValueSet creates noRecordLayout and wires the list before the rest
        // of the load runs.
        LoadData(true);
        InitWithValueSet();
    }

    #endregion Constructor

    #region Methods
    /// <summary>
    /// With isInitialLoad the window resets to today plus seven days; otherwise ToDate grows by
    /// seven days if that stays within MaxDate, and if it would not, the method does nothing and
    /// shows no loading overlay.
    /// </summary>
    public async void LoadData(bool isInitialLoad = false)
    {
        try
        {
            bool isValid = false;
            if (isInitialLoad)
            {
                FromeDate = DateTime.Now.Date.ToString("dd-MMM-yyyy");
                ToDate = DateTime.Now.AddDays(7).ToString("dd-MMM-yyyy");
                isValid = true;
            }
            else
            {
                // Example: a ToDate 14 days ahead becomes 21 days ahead; from 28 days ahead, 35
                // would exceed MaxDate (now plus 30), so no request is made.
                var toDate = Convert.ToDateTime(ToDate);
                if (toDate.AddDays(7) <= MaxDate)
                {
                    // Only ToDate moves, so each load-more requests the whole range from today
                    // again and the list is rebuilt from the full result rather than appended to.
                    ToDate = toDate.AddDays(7).ToString("dd-MMM-yyyy");
                    isValid = true;
                }

            }
            if (isValid)
            {
                var objHeaderModel = GenricHeaderSetting.SetHeader();

                await Task.Yield();
                // The overlay stays open until HideHud at the end of this block, or in the catch,
                // which closes it if any step throws.
                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
                objResponse = await RestApi.Instance.GetAsyncData_GetApi<UpcomingActivitiesResponse>(new Get_API_Url().UpCommingEventApi(BaseUrl, LoginDetails.ResidentId, FromeDate, ToDate), true, objHeaderModel, objResponse);
                // Sorted by start time first; the later OrderBy on ActivityDate is stable, so
                // activities on the same date keep this time order inside their group.
                ObservableCollection<UpcomingActivitiesResponse> objActivities = new ObservableCollection<UpcomingActivitiesResponse>(objResponse.UpcomingActivities.OrderBy(x => x.ScheduleFromTime));
                if (GallaVikPreferences.GetIsResident() || GallaVikPreferences.GetIsFamilyUser())
                {
                    // ToList copies only the references, so ForEach sets IsRsvp on the same
                    // activity objects that stay in the response.
                    objActivities.ToList().ForEach(x => x.IsRsvp = true);
                }
                objResponse.UpcomingActivities = ObservableExtension.ToObservableCollection(objActivities);
                // Either the literal text or the localized success text counts as success; any
                // other status is shown as a toast.
                if (objResponse.Status == "Success" || objResponse.Status == AppResource.Success)
                {
                    foreach (UpcomingActivitiesResponse item in objResponse.UpcomingActivities)
                    {
                        var date = item.ActivityDate;
                        // Day and Month are unpadded numbers, e.g. 5 and 3 for 5 March;
                        // HeaderDateFormat becomes the grouping key below.
                        DateTime date2 = DateTime.Parse(date.ToString());
                        item.Day = (date2.Day).ToString();
                        item.Month = (date2.Month).ToString();
                        item.HeaderDateFormat = Utility.FormattedDate(date2);
                        item.Year = date2.Year.ToString();
                        item.ShowRsvp = GallaVikPreferences.GetShowRsvp();
                    }

                    // LINQ grouping keeps the order in which each key first appears, so groups
                    // come out in the order of their earliest date.
                    var datedatagroup = from UpcomingActivitiesResponse in objResponse.UpcomingActivities.OrderBy(UpcomingActivitiesResponse => UpcomingActivitiesResponse.ActivityDate)
                                        group UpcomingActivitiesResponse by UpcomingActivitiesResponse.HeaderDateFormat into dateGroup
                                        select dateGroup;
                    dategrouped = new ObservableCollection<Grouping<string, UpcomingActivitiesResponse>>
                        (from datedata in datedatagroup
                         select new Grouping<string, UpcomingActivitiesResponse>(datedata.Key, datedata));
                    // Sunrise family or admin users get two colors that alternate within each date
                    // group, restarting with the first color in each new group.
                    if (Constant.IsSunriseFamilyOrAdmin)
                    {
                        foreach (var eventList in dategrouped)
                        {
                            bool isAlternate = true;
                            foreach (var eventData in eventList)
                            {
                                if (isAlternate)
                                {
                                    eventData.NameColor = Constant.SunriseUpcomingColor1;
                                }
                                else
                                {
                                    eventData.NameColor = Constant.SunriseUpcomingColor2;
                                }

                                isAlternate = !isAlternate;
                            }
                        }
                    }
                    else if (GallaVikPreferences.GetIsSunrise())
                    {
                        // Sunrise residents get the same alternation with their own pair of
                        // colors.
                        foreach (var eventList in dategrouped)
                        {
                            bool isAlternate = true;
                            foreach (var eventData in eventList)
                            {
                                if (isAlternate)
                                {
                                    eventData.NameColor = Constant.SunriseResidentUpcomingColor1;
                                }
                                else
                                {
                                    eventData.NameColor = Constant.SunriseResidentUpcomingColor2;
                                }

                                isAlternate = !isAlternate;
                            }
                        }
                    }
                    else
                    {
                        // Other users cycle through three colors within each group, each chosen
                        // from the previous item's color: the first item gets color 1, then 1
                        // leads to 2, 2 to 3 and 3 back to 1, so four items get 1, 2, 3, 1.
                        foreach (var item in dategrouped)
                        {
                            int indexNum = 0;
                            foreach (var item2 in item)
                            {
                                if (indexNum != 0)
                                {
                                    string indexColor = item[indexNum - 1].NameColor;

                                    if (indexColor == Constant.SmileUpcomingColor1)
                                    {
                                        item2.NameColor = Constant.SmileUpcomingColor2;
                                    }
                                    else if (indexColor == Constant.SmileUpcomingColor2)
                                    {
                                        item2.NameColor = Constant.SmileUpcomingColor3;
                                    }
                                    else
                                    {
                                        item2.NameColor = Constant.SmileUpcomingColor1;
                                    }
                                }
                                else
                                {
                                    item2.NameColor = Constant.SmileUpcomingColor1;
                                }

                                indexNum++;
                            }
                        }
                    }

                    if (dategrouped != null && dategrouped.Count > 0)
                    {
                        ListViewUpcoming.IsVisible = true;
                        noRecordLayout.IsVisible = false;
                    }
                    else
                    {
                        ListViewUpcoming.IsVisible = false;
                        noRecordLayout.IsVisible = true;
                    }
                    ListViewUpcoming.ItemsSource = dategrouped;
                }
                else
                {
                    ListViewUpcoming.IsVisible = false;
                    noRecordLayout.IsVisible = true;
                    DependencyService.Get<IToast>().ShowToast(objResponse.Status);
                }
                UserDialogs.Instance.HideHud();
            }
        }
        catch (Exception)
        {
            UserDialogs.Instance.HideHud();
        }


    }
    private async void OpenActivityDetail(object sender, EventArgs args)
    {
        try 
        {
            // The tapped layout's binding context is the activity it displays; any failure here or
            // while opening the popup is swallowed.
            var objUpcomingActivities = (sender as StackLayout).BindingContext as UpcomingActivitiesResponse;

            await MopupService.Instance.PushAsync(new UpcomingActivityDetail(objUpcomingActivities), true);
        }
        catch (Exception) 
        {
        }

    }
    /// <summary>
    /// Sunrise residents open the resident popup directly, other Sunrise users must first pass the
    /// limit and deadline check, and all remaining users open the generic RSVP popup.
    /// </summary>
    private async void BtnRsvp_Clicked(object sender, EventArgs args)
    {
        try
        {
            var objUpcomingActivity = (sender as Button).BindingContext as UpcomingActivitiesResponse;
            if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsResident())
            {
                await MopupService.Instance.PushAsync(new Pages.Sunrise.ResidentRSVPPopup(objUpcomingActivity), true);
            }
            else if (GallaVikPreferences.GetIsSunrise())
            {
                try
                {
                    // App-wide flag blocks a second check while one is running; it is cleared when
                    // the check fails or throws, but left set once the detail popup is opened.
                    if (!App.IsRSVPInProcess)
                    {
                        App.IsRSVPInProcess = true;
                        progressBar.IsVisible = true;
                        if (await CheckRsvpLimitAndDeadline(objUpcomingActivity.Id, objUpcomingActivity.ActivityDate.ToString("MM/dd/yyyy")))
                        {
                            progressBar.IsVisible = false;
                            await MopupService.Instance.PushAsync(new SunriseRsvpDetailPopup(objUpcomingActivity), true);
                        }
                        else
                        {
                            progressBar.IsVisible = false;
                            App.IsRSVPInProcess = false;
                        }
                    }
                }
                catch (Exception)
                {
                    progressBar.IsVisible = false;
                    App.IsRSVPInProcess = false;
                }
            }
            else
            {
                await MopupService.Instance.PushAsync(new RsvpDetailPopup(objUpcomingActivity), true);
            }
        }
        catch (Exception) 
        {
        }
    }

    /// <summary>
    /// LoadData is not awaited, so the refresh spinner is stopped as soon as the request begins and
    /// the loading overlay takes over.
    /// </summary>
    private void ListViewUpcoming_Refreshing(object sender, EventArgs e)
    {
        try
        {
            objResponse.UpcomingActivities.Clear();
            LoadData(true);
            ListViewUpcoming.IsRefreshing = false;
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Returns true only when the call reports success and the result is valid. An invalid result
    /// or a failed status shows an alert with the server's message before returning false; an
    /// exception returns false with no alert.
    /// </summary>
    private async Task<bool> CheckRsvpLimitAndDeadline(int activityId, string activityDate)
    {
        try
        {
            var ApiConstant = GallaVikPreferences.GetBaseUrl() + Domain.CheckRsvpLimitAndDeadline;

            HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();

            // This local shadows the page's objResponse field, so the activities data is left
            // untouched.
            GenericWrapper<RsvpLimitAndValidityCheckResponseModel> objResponse = new GenericWrapper<RsvpLimitAndValidityCheckResponseModel>();

            objResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<RsvpLimitAndValidityCheckResponseModel>>(new Get_API_Url().CheckRsvpLimitAndDeadline(ApiConstant, activityId, activityDate), true, objHeaderModel, objResponse);

            if (objResponse.StatusCode == GenericCodes.Success)
            {
                if (!objResponse.Result.IsValid)
                {
                    await DisplayAlert(AppResource.Alert, objResponse.Result.Message, GenericCodes.OkText);
                }
                return (objResponse.Result.IsValid);
            }    
            else
            {
                await DisplayAlert(AppResource.Alert, objResponse.DisplayMessage, GenericCodes.OkText);
                return false;
            }
           
        }
        catch (Exception)
        {
            return false;
        }
    }
    #endregion Methods

    #region Custome Layout
    /// <summary>
    /// Switches between the Sunrise and non-Sunrise controls, builds the empty-state view and adds
    /// it to mainLayout, connects refresh and load-more to the list, and sets the header text.
    /// </summary>
    private void InitWithValueSet()
    {
        try
        {
            if (GallaVikPreferences.GetIsSunrise())
            {
                ControlForSunrise.IsVisible = true;
                ControlForNonSunrise.IsVisible = false;
            }
            else
            {
                ControlForSunrise.IsVisible = false;
                ControlForNonSunrise.IsVisible = true;
                ControlForNonSunrise.TextColor = Color.FromArgb(Constant.BaseColor);
            }
            noRecordLayout = new StackLayout { IsVisible = false, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Vertical };
            Image emptyIcon = new Image
            {
                Source = "norecordfound.png"

            };
            var emptyText = new Label()
            {
                Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            emptyText.FontSize = Device.GetNamedSize(NamedSize.Medium, emptyText);
            ListViewUpcoming.Refreshing += ListViewUpcoming_Refreshing;
            ListViewUpcoming.LoadMoreCommand = LoadMoreCommand;
            // Tapping the empty state runs a fresh load from today, matching the tap-to-refresh
            // hint in its label.
            noRecordLayout.GestureRecognizers.Add(
                new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                        LoadData(true);
                    }),
                    NumberOfTapsRequired = 1
                });

            noRecordLayout.Children.Add(emptyIcon);
            noRecordLayout.Children.Add(emptyText);
            mainLayout.Children.Add(noRecordLayout);

            // Sunrise family users see their division name on a line above the instruction text.
            if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsFamilyUser())
                lblPageHeader.Text = GallaVikPreferences.GetLoginDetails().DivisionName + "\n" + AppResource.ClickActivityForDetails;
            else
                lblPageHeader.Text = AppResource.ClickActivityForDetails;
        }
        catch (Exception)
        {
        }
    }
    #endregion Custome Layout
}
