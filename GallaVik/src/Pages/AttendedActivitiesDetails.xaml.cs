/*
 * Shows one attended activity in a popup page. The constructor formats the activity's date and its
 * time range, hides labels whose values are empty, sets the activity as the binding source, and
 * applies the Sunrise or Smile colors. OnClose takes the page off the Mopups popup stack.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Text;
using Mopups.Services;
using GallaVik.Helpers;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AttendedActivitiesDetails
{
    int index;
    public AttendedActivitiesDetails(ResponseModel.AttendedActivity objAttendedActivity)
    {
        InitializeComponent();
        var formatedDate = Utility.FormattedDateWithDay(objAttendedActivity.ActivityDate);
        lblActivitydate.IsVisible = !string.IsNullOrEmpty(formatedDate);
        txtActivitydate.Text = formatedDate;

        lblName.IsVisible = !string.IsNullOrEmpty(objAttendedActivity.Name);

        lblscheduleFromtime.IsVisible = !string.IsNullOrEmpty(objAttendedActivity.FromTime);

        lblLoaction.IsVisible = !string.IsNullOrEmpty(objAttendedActivity.Location);

        lblDescription.IsVisible = !string.IsNullOrEmpty(objAttendedActivity.Description);
        // Only the exact code "en" keeps the raw start time; any other language passes both times
        // through ToFrenchTime.
        if (GallaVikPreferences.GetDefaultLanguage().Equals("en"))
        {
            // The end time uses a 12-hour clock with AM/PM, so 14:30 becomes "02:30 PM".
            txt_scheduleTime.Text = objAttendedActivity.FromTime + " - " + objAttendedActivity.ScheduleToTime.ToString("hh:mm tt");
        }
        else
        {
            txt_scheduleTime.Text = Utility.ToFrenchTime(objAttendedActivity.FromTime) + " - " + Utility.ToFrenchTime(objAttendedActivity.ScheduleToTime.ToString("hh:mm tt"));
        }
        // This replaces the visibility set from FromTime alone, now that the full range text
        // exists.
        lblscheduleFromtime.IsVisible = !string.IsNullOrEmpty(txt_scheduleTime.Text);
        BindingContext = objAttendedActivity;
        if (GallaVikPreferences.GetIsSunrise())
        {
            btnClose.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
            btnTitle.BorderColor = Color.FromArgb(Constant.SunriseOrange);
            btnTitle.TextColor = Color.FromArgb(Constant.SunriseBlue);
            // Under Sunrise, ShowTime makes the final decision and overrides both earlier
            // visibility checks.
            lblscheduleFromtime.IsVisible = objAttendedActivity.ShowTime;
        }
        else
        {
            btnClose.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
            btnTitle.BorderColor = Color.FromArgb(Constant.SmileBlue);
        }

    }
    List<string> Names = new List<string>();
    private async void OnClose(object sender, EventArgs e)
    {
        // Removes this page from the popup stack when the close button fires.
        await MopupService.Instance.RemovePageAsync(this);
    }
}
