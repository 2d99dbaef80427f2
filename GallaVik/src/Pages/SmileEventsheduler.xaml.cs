/*
 * Collects an event title, description and expiry date and time, then passes them as one event
 * object to a platform calendar service. A static CalenderEvent flag changes iOS behaviour: the
 * constructor hides the description, and each time the page appears the form resets and a creation
 * alert shows.
 */
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SmileEventsheduler : ContentPage
{
    /// <summary>
    /// Static, so one value is shared by every instance of this page; this class only reads it.
    /// </summary>
    public static bool CalenderEvent = false;

    public SmileEventsheduler()
    {
        Title = AppResource.CalendarEvent;
        InitializeComponent();

        try
        {
            txt_EndDate.Date = DateTime.Now;
            txt_EndTime.Time = DateTime.Now.TimeOfDay;
            if (Utility.IsIOS() && CalenderEvent)
            {
                lbl_desc.IsVisible=false;
                txt_descr.IsVisible=false;
            }
        }
        catch (Exception)
        { }

    }

    void btn_SaveEvent(System.Object sender, System.EventArgs e)
    {

        // The description is required only while visible, so the hidden iOS field does not block
        // saving.
        if (!string.IsNullOrEmpty(txt_title.Text) && (!string.IsNullOrEmpty(txt_descr.Text) || !txt_descr.IsVisible))
        {
            var date = this.txt_EndDate.Date;
            var time = this.txt_EndTime.Time;

            SELTETECPortal_Events _events = new SELTETECPortal_Events();
            _events.Id = 1;
            _events.Title = this.txt_title.Text;
            _events.Description = this.txt_descr.Text;
            // A null picker value falls back to the type's default.
            _events.ExpireDate = this.txt_EndDate.Date ?? default;
            _events.ExpireTime = this.txt_EndTime.Time ?? default;

            DependencyService.Get<IEventScheduler>().AddAppointment(_events);


        }
        else
        {
            DisplayAlert(AppResource.Error, AppResource.AllFieldsRequired, AppResource.OK);
        }

    }

    protected override void OnAppearing()
    {
       if (Utility.IsIOS() && CalenderEvent)
        {
            DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
            txt_title.Text=null;
            txt_descr.Text=null;
            txt_EndDate.Date = DateTime.Now;
            txt_EndTime.Time = DateTime.Now.TimeOfDay;
            // This shows on every appearance while the flag stays true.
            UserDialogs.Instance.Alert(AppResource.EventCreatedSuccessfully, AppResource.EventCreated, AppResource.OK);
        }
    }

}
