/*
 * Shows one upcoming activity in a popup page and lets the user close it or add the activity to
 * the device calendar. The constructor stores the activity and fills the visible fields. It hides
 * each label whose value is empty, builds a time range whose format depends on the saved language,
 * and colours the buttons by user role. The stored activity is then read by AddToCalendar, which
 * builds start and end times from it and hands them to the platform calendar service.
 */
using GallaVik.DependancyService;
using GallaVik.Helpers;
using Controls.UserDialogs.Maui;

namespace GallaVik.Pages;

public partial class UpcomingActivityDetail
{
    /// <summary>
    /// Set once in the constructor; AddToCalendar reads the date, times, name, description and
    /// location from it.
    /// </summary>
    public ResponseModel.UpcomingActivitiesResponse objUpcomingActivity { get; set; }
    public UpcomingActivityDetail(ResponseModel.UpcomingActivitiesResponse objUpcomingActivities)
    {
        try
        {
            InitializeComponent();
            objUpcomingActivity = objUpcomingActivities;

            // The date label is shown only when the formatted date is non-empty.
            var formatedDate = Utility.FormattedDateWithDay(objUpcomingActivities.ActivityDate);
            lblActivitydate.IsVisible = !string.IsNullOrEmpty(formatedDate);
            txtActivitydate.Text = formatedDate;

            lblName.IsVisible = !string.IsNullOrEmpty(objUpcomingActivities.Name);

            if (objUpcomingActivities.ShowTime == true)
            {
                // English shows FromTime as stored, then the end time formatted as 12-hour "hh:mm
                // tt". For example, 14:05 gives "02:05 PM" under an English culture. Other
                // languages pass both parts through Utility.ToFrenchTime.
                if (GallaVikPreferences.GetDefaultLanguage().Equals("en"))
                {
                    txt_scheduleTime.Text = objUpcomingActivities.FromTime + " - " +
                                            objUpcomingActivities.ScheduleToTime.ToString("hh:mm tt");
                }
                else
                {
                    txt_scheduleTime.Text = Utility.ToFrenchTime(objUpcomingActivities.FromTime) + " - " +
                                            Utility.ToFrenchTime(
                                                objUpcomingActivities.ScheduleToTime.ToString("hh:mm tt"));

                }

                lblscheduleFromtime.IsVisible = !string.IsNullOrEmpty(txt_scheduleTime.Text);
            }

            else
            {
                // Clearing the text keeps an earlier value from showing when times are hidden.
                txt_scheduleTime.Text = string.Empty;
                lblscheduleFromtime.IsVisible = false;
            }

            lblLoaction.IsVisible = !string.IsNullOrEmpty(objUpcomingActivities.Location);
            txtLocation.Text = objUpcomingActivities.Location;

            lblDescription.IsVisible = !string.IsNullOrEmpty(objUpcomingActivities.Description);

            // Makes the activity the binding source for the page's XAML.
            BindingContext = objUpcomingActivities;

            // Only the Sunrise branch sets the title text colour; the other branch keeps its
            // default.
            if (GallaVik.Helpers.Constant.IsSunriseFamilyOrAdmin)
            {
                btnClose.BackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.SunriseBlue);
                btnTitle.BorderColor = Color.FromArgb(GallaVik.Helpers.Constant.SunriseOrange);
                btnTitle.TextColor = Color.FromArgb(GallaVik.Helpers.Constant.SunriseBlue);
            }
            else
            {
                btnClose.BackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.SmileBlue);
                btnTitle.BorderColor = Color.FromArgb(GallaVik.Helpers.Constant.SmileBlue);
            }
        }
        catch(Exception ex)
        {
        }
    }

    async void OnClose(object sender, EventArgs e)
    {
        // Removes this popup from the Mopups stack with animation.
        await Mopups.Services.MopupService.Instance.RemovePageAsync(this, true);
    }

    async void AddToCalendar(object sender, EventArgs e)
    {
        var dateTime = objUpcomingActivity.ActivityDate;
        // Joins the activity's calendar day with the time of day from the schedule. For example, a
        // 09:30:00 start becomes 09:30 on that day.
        var fromDateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day,
            objUpcomingActivity.ScheduleFromTime.Hour, objUpcomingActivity.ScheduleFromTime.Minute,
            objUpcomingActivity.ScheduleFromTime.Second);
        var toDateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day,
            objUpcomingActivity.ScheduleToTime.Hour, objUpcomingActivity.ScheduleToTime.Minute,
            objUpcomingActivity.ScheduleToTime.Second);

        // On iOS, the popup is closed before the calendar call, and a toast appears only if the
        // event was added. Elsewhere, a loading indicator covers the call and the result is not
        // used.
        if (Utility.IsIOS())
        {
            await Mopups.Services.MopupService.Instance.PopAsync(true);
            var result = await DependencyService.Get<ICalendarService>().AddEventToCalendar(
                fromDateTime,
                toDateTime,
                objUpcomingActivity.Name,
                objUpcomingActivity.Description,
                objUpcomingActivity.Location);

            if (result.isAdded)
            {
                DependencyService.Get<IToast>().ShowToast(result.message);
            }
        }
        else
        {
            UserDialogs.Instance.ShowLoading();
            var result = await DependencyService.Get<ICalendarService>().AddEventToCalendar(fromDateTime, toDateTime, objUpcomingActivity.Name,
           objUpcomingActivity.Description, objUpcomingActivity.Location);
            UserDialogs.Instance.HideHud();
        }


    }
}
