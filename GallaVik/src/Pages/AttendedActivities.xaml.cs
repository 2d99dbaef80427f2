/*
 * Loads the signed-in resident's attended activities for the last seven days from a REST endpoint
 * and shows them in a grouped list, or shows a tappable empty-state view when none come back. The
 * constructor fixes the date window, the endpoint URL and the login details, sets the title,
 * builds the UI and starts the first load. LoadData adds date parts, time visibility and
 * alternating colours to each item, groups the items by formatted date and binds the groups to
 * ListViewAttended. Pull-to-refresh and tapping the empty-state view reload the same window, and
 * tapping an item opens a detail popup through Mopups.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Mopups.Services;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.ResponseModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.Collections.ObjectModel;


namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AttendedActivities : ContentPage
{
    /// <summary>
    /// Built once from the stored base URL plus the attended-activities path, and passed to
    /// Get_API_Url in LoadData together with the resident id and both dates.
    /// </summary>
    string BaseUsrl;
    LoginDetailsModel LoginDetails;

    /// <summary>
    /// Both dates are dd-MMM-yyyy strings fixed at construction, so every refresh queries the same
    /// window even if the page stays open across midnight.
    /// </summary>
    string ToDate;
    string FromeDate;

    /// <summary>
    /// Passed into the API call as its last argument and replaced by the result, and its list is
    /// cleared before a pull-to-refresh.
    /// </summary>
    AttendedActivitiesModel objResponse = new AttendedActivitiesModel();
    StackLayout noRecordLayout;

    private ObservableCollection<Grouping<string, AttendedActivity>> _dategrouped;
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// The setter raises this class's own PropertyChanged event, and LoadData also assigns
    /// ListViewAttended.ItemsSource directly after setting it.
    /// </summary>
    public ObservableCollection<Grouping<string, AttendedActivity>> dategrouped
    {
        get => _dategrouped;
        set
        {
            _dategrouped = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(dategrouped)));
        }
    }

    public AttendedActivities()
    {
        var selectedDate = DateTime.Now.Date;
        ToDate = selectedDate.ToString("dd-MMM-yyyy");

        // The time of day from DateTime.Now is kept here, but the format string drops it, so
        // FromeDate is simply the calendar day seven days back.
        selectedDate = DateTime.Now.AddDays(-7);
        FromeDate = selectedDate.ToString("dd-MMM-yyyy");
        BaseUsrl = GallaVikPreferences.GetBaseUrl() + Domain.AttendedActivitiesApiConstant;
        LoginDetails = GallaVikPreferences.GetLoginDetails();        
        if (GallaVikPreferences.GetIsSunrise())
        {
            Title = AppResource.Activities;
        }
        else
        {
            Title = AppResource.SmileActivities;
        }
        // Must run before LoadData, which reads ListViewAttended and the other named controls.
        InitializeComponent();
        // LoadData awaits Task.Yield before touching any control, so the rest of this constructor,
        // including creation of noRecordLayout, finishes before the loaded data is applied.
        LoadData(FromeDate, ToDate);       

        // Any exception here is swallowed, which can leave the empty-state view unbuilt or the
        // refresh handler unattached.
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
            ListViewAttended.Refreshing += ListViewAttended_Refreshing;

            noRecordLayout = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };

            Label label = new Label()
            {
                Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };

            // Tapping the empty-state view reruns LoadData over the same fixed window.
            noRecordLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => LoadData(FromeDate, ToDate)),
                NumberOfTapsRequired = 1
            });

            Image noImage = new Image
            {
                Source = "norecordfound.png"
            };
            noRecordLayout.Children.Add(noImage);
            noRecordLayout.Children.Add(label);
            mainLayout.Children.Add(noRecordLayout);
            lblPageHeader.Text = AppResource.ClickActivityForDetails;
        }       
        catch (Exception ex)
        {
        }
    }

    public async void LoadData(string Fromdate, string ToDate)
    {

        try
        {
            var objHeaderModel = GenricHeaderSetting.SetHeader();
            await Task.Yield();
            objResponse = await RestApi.Instance.GetAsyncData_GetApi<AttendedActivitiesModel>(new Get_API_Url().UpCommingEventApi(BaseUsrl, LoginDetails.ResidentId, Fromdate, ToDate), true, objHeaderModel, objResponse);
            // Accepts either the literal "Success" or the localized success text as the server
            // status.
            if (objResponse.Status == "Success" || objResponse.Status == AppResource.Success)
            {

                foreach (var attendedActivity in objResponse.AttendedActivities)
                {

                    // Goes through ToString and DateTime.Parse, so the result depends on the
                    // current culture's date format.
                    DateTime dateValue = DateTime.Parse(attendedActivity.ActivityDate.ToString());
                    attendedActivity.Day = dateValue.Day.ToString();
                    attendedActivity.Month = dateValue.Month.ToString();
                    attendedActivity.Year = dateValue.Year.ToString();

                    attendedActivity.HeaderDateFormat = dateValue.FormattedDate();
                    // Without the sunrise flag, time is always shown and TimeWidth is 100. With
                    // it, the server's ShowTime is kept and TimeWidth is 100 or 0 to match.
                    attendedActivity.ShowTime = GallaVikPreferences.GetIsSunrise() == true ? attendedActivity.ShowTime : true;
                    attendedActivity.TimeWidth = GallaVikPreferences.GetIsSunrise() == true ? attendedActivity.ShowTime == true ? 100 : 0 : 100;
                }

                // The descending sort by ActivityDate becomes the main order. Because LINQ
                // ordering is stable, items on the same date keep the ScheduleFromTime order from
                // the first sort, and GroupBy keeps groups in order of first appearance, newest
                // date first.
                var grouped = objResponse.AttendedActivities.OrderBy(x => x.ScheduleFromTime).OrderByDescending(objAttendedActivitiesModel => objAttendedActivitiesModel.ActivityDate).GroupBy(objAttendedActivitiesModel => objAttendedActivitiesModel.HeaderDateFormat).Select(datedatagroup => new Grouping<string, AttendedActivity>(datedatagroup.Key.ToString(), datedatagroup));
                dategrouped = new ObservableCollection<Grouping<string, AttendedActivity>>(grouped);                

                // In each branch the colour pattern restarts at the first item of every date
                // group.
                if (Constant.IsSunriseFamilyOrAdmin)
                {
                    // Family or admin view: TimeColor alternates Color1, Color2, Color1 for three
                    // items while NameColor stays fixed.
                    foreach (var objNotificationGroup in dategrouped)
                    {
                        bool colorToggle = true;
                        foreach (var objNotificationModel in objNotificationGroup)
                        {
                            if (colorToggle)
                            {
                                objNotificationModel.TimeColor = Constant.SunriseUpcomingColor1;
                            }
                            else
                            {
                                objNotificationModel.TimeColor = Constant.SunriseUpcomingColor2;
                            }
                            objNotificationModel.NameColor = Constant.SunriseResidentUpcomingColor2;
                            colorToggle = !colorToggle;
                        }
                    }
                }
                else if (GallaVikPreferences.GetIsSunrise())
                {                    
                    // Resident sunrise view: NameColor alternates between two colours and
                    // TimeColor copies it.
                    foreach (var objNotificationGroup in dategrouped)
                    {
                        bool colorToggle = true;
                        foreach (var objNotificationModel in objNotificationGroup)
                        {
                            if (colorToggle)
                            {
                                objNotificationModel.NameColor = Constant.SunriseResidentUpcomingColor1;
                            }
                            else
                            {
                                objNotificationModel.NameColor = Constant.SunriseResidentUpcomingColor2;
                            }
                            objNotificationModel.TimeColor = objNotificationModel.NameColor;
                            colorToggle = !colorToggle;
                        }
                    }
                }
                else
                {                    
                    foreach (var objNotificationGroup in dategrouped)
                    {                        
                        // The colour is chosen from the previous item's NameColor in the same
                        // group, so four items get colours 1, 2, 3, 1.
                        var Index = 0;                        
                        foreach (var objNotificationModel in objNotificationGroup)
                        {
                            if (Index != 0)
                            {
                                var colorCode = objNotificationGroup[Index - 1].NameColor;
                                if (colorCode == Constant.SmileUpcomingColor1)
                                {
                                    objNotificationModel.NameColor = Constant.SmileUpcomingColor2;
                                }
                                else if (colorCode == Constant.SmileUpcomingColor2)
                                {
                                    objNotificationModel.NameColor = Constant.SmileUpcomingColor3;
                                }
                                else
                                {
                                    objNotificationModel.NameColor = Constant.SmileUpcomingColor1;
                                }
                            }
                            else
                            {
                                objNotificationModel.NameColor = Constant.SmileUpcomingColor1;
                            }
                            objNotificationModel.TimeColor = objNotificationModel.NameColor;
                            Index = Index + 1;
                        }
                    }
                }

                // dategrouped has just been assigned, so in practice this only checks whether any
                // group exists.
                if (dategrouped != null && dategrouped.Count > 0)
                {
                    ListViewAttended.IsVisible = true;
                    noRecordLayout.IsVisible = false;
                }
                else
                {
                    ListViewAttended.IsVisible = false;
                    noRecordLayout.IsVisible = true;
                }


                ListViewAttended.ItemsSource = dategrouped;

            }            
            else
            {
                // Statuses containing "not found", in any letter case, are treated as a quiet
                // empty result. Any other failure status is shown as a toast, and list visibility
                // is left unchanged.
                if (!objResponse.Status.ToLower().Contains("not found"))
                {                   
                    DependencyService.Get<IToast>().ShowToast(objResponse.Status);
                }
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// The tapped StackLayout's BindingContext is the AttendedActivity handed to the popup. If the
    /// sender is not a StackLayout, the resulting exception is swallowed and no popup opens.
    /// </summary>
    private async void OpenDetailedPopUp(object sender, EventArgs args)
    {
        try
        {
            
            AttendedActivitiesDetails popupPage = new AttendedActivitiesDetails((sender as StackLayout).BindingContext as AttendedActivity);
            await MopupService.Instance.PushAsync(popupPage);            
        }        
        catch (Exception ex)
        {
        }
    }

    private void ListViewAttended_Refreshing(object sender, EventArgs e)
    {
        // Clears the current list before reloading.
        objResponse.AttendedActivities.Clear();
        LoadData(FromeDate, ToDate);
        // LoadData is async void and returns at its first await, so the refresh indicator is
        // turned off before the new data arrives.
        ListViewAttended.IsRefreshing = false;
    }
}
