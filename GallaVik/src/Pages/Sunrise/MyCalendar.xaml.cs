/*
 * Shows the signed-in resident's activities from today through 100 days ahead, grouped under one
 * header per activity date. LoadData runs on every appearance: it fetches the list, fills in
 * missing descriptions, colour codes and a display location, then binds the grouped result to
 * ActivitiesList. Tapping an activity opens a description popup. Cancelling an RSVP asks for
 * confirmation, calls the delete endpoint and then reloads through LoadData. The response field is
 * shared: the last LoadData result also supplies the message shown when an RSVP delete fails.
 */
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace GallaVik.Pages.Sunrise;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MyCalendar : ContentPage
  {
    /// <summary>
    /// Starts empty and is replaced by each successful fetch.
    /// </summary>
    List<ActivityModel> calendarList;

    /// <summary>
    /// Null until LoadData first assigns it; it is passed into the fetch and read later by
    /// DeleteRsvp_Tapped.
    /// </summary>
    GenericWrapper<List<ActivityModel>> response;
    public MyCalendar()
    {
      calendarList = new List<ActivityModel>();
      InitializeComponent();
      Title = AppResource.MyCalendar;
      ActivitiesList.RowHeight = Utility.IsAndroid() ? 60 : 40;
    }
    protected override bool OnBackButtonPressed()
    {
      try
      {
        // Assumes the page sits inside a NavigationPage within a FlyoutPage; any other parent
        // makes the cast throw, which is swallowed.
        FlyoutPage fp = (FlyoutPage)Parent.Parent;
        fp.Detail =
            new NavigationPage(new Home())
            {
              BarBackgroundColor = Color.FromArgb(Constant.BaseColor),
              HeightRequest = 50
            };
      }
      catch (Exception)
      {
      }
      // Returning true consumes the back press, so the default pop never runs, even when the swap
      // above failed.
      return true;
    }
    protected override void OnAppearing()
    {
      base.OnAppearing();
      LoadData();
    }
    public async void LoadData()
    {
      try
      {
        // The "dd-MMM-yyyy" format drops the time, so the range runs from today's date to the date
        // 100 days later.
        var from = DateTime.Now;
        string fromDate = from.ToString("dd-MMM-yyyy");
        from = DateTime.Now;
        from = from.AddDays(100);
        string toDate = from.ToString("dd-MMM-yyyy");
        // Because the method is async void, the yield lets OnAppearing return before the loading
        // overlay is shown.
        await Task.Yield();
        UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
        string url = GallaVikPreferences.GetBaseUrl() + Domain.SunriseResidentCalendar;
        response = await RestApi.Instance.GetWithGenericWrapper(
                                                                new Get_API_Url()
                                                                .GetCalenderForSunriseResident(
                                                                                              url,
                                                                                              fromDate,
                                                                                              toDate,
                                                                                              GallaVikPreferences.GetLoginDetails().ResidentId),
                                                                true,
                                                                GenricHeaderSetting.SetHeader(),
                                                                response);
        // Only a success code binds data; any other code falls through to hide the overlay and
        // show the server message.
        if (response.StatusCode == GenericCodes.Success)
        {
          calendarList = response.Result.ToList();
          if (calendarList.Count > 0)
          {
            foreach (var item in calendarList)
            {
              if (string.IsNullOrEmpty(item.Description))
              {
                item.Description = AppResource.NoDescriptionAvailable;
              }
              // For Sunrise residents, deleted items are red and updated items are yellow, with
              // deleted taking priority; everyone else gets a single fixed colour.
              if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsResident())
              {
                    if (item.IsDeleted)
                {
                  item.PrimaryActivityTypeColorCode = "#ff0000";
                }
                else if (item.IsUpdated)
                {
                  item.PrimaryActivityTypeColorCode = "#ffff00";
                }
                else
                {
                  item.PrimaryActivityTypeColorCode = "#e4e3de";
                }
              }
              else
              {
                item.PrimaryActivityTypeColorCode = "#b770db";
              }
              // Prefers LocationName and falls back to Location when it is null or empty.
              item.CustomLocation = string.IsNullOrEmpty(item.LocationName) ? item.Location : item.LocationName;
            }

          // Items are sorted by FromTime and then grouped by the date's string form, so groups
          // appear in the order of their earliest start time. Each key is parsed back into a
          // DateTime and formatted by MyCustomDateProvider for the header.
          var m = from i in calendarList
                  orderby i.FromTime
                  group i by i.ActivityDate.ToString() into itemgroup

                  select new Grouping<string, ActivityModel>(string.Format(new MyCustomDateProvider(), "{0}", DateTime.Parse(itemgroup.Key)), itemgroup);
            ActivitiesList.ItemsSource = m;
            return;
          }
          // Binding the empty list clears any items left from an earlier load.
          ActivitiesList.ItemsSource = calendarList;
          return;
        }
        // The overlay is hidden before the alert so it does not cover the alert; the finally block
        // hides it again harmlessly.
        UserDialogs.Instance.HideHud();
        await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
        return;
      }
      catch
      {
        // Failures are silent; the finally block still removes the loading overlay.
        return;
      }
      finally
      {
        UserDialogs.Instance.HideHud();
      }
    }

   

    private async void Event_Tapped(object sender, EventArgs e)
    {
      try
      {
        // If the parameter is not an ActivityModel, the popup receives null.
        ActivityModel e1 = (e as TappedEventArgs).Parameter as ActivityModel;
        CalendarItemDescriptionPage popup = new CalendarItemDescriptionPage(e1);
        await MopupService.Instance.PushAsync(popup);
      }
      catch (Exception)
      {
      }
    }

    private async void DeleteRsvp_Tapped(object sender, EventArgs e)
    {
      try
      {
        if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
        {
          Message = AppResource.WantToCancelRSVP,
          OkText = AppResource.Yes,
          CancelText = AppResource.No,
        }))
        {
          UserDialogs.Instance.ShowLoading();
          // A parameter that is not a boxed int throws here; the catch below then only hides the
          // overlay.
          int rsvpId =  (int)(e as TappedEventArgs).Parameter;
          string url = GallaVikPreferences.GetBaseUrl() + Domain.DeleteRsvp;
          bool Result = false;
          Result = await RestApi.Instance.GetAsyncData_GetApi(
                                                                      new Get_API_Url().DeleteRsvp(
                                                                                                   url,rsvpId
                                                                                                  ),
                                                                      true,
                                                                      GenricHeaderSetting.SetHeader(),
                                                                      Result
                                                                    );
          if(Result)
          {
            DependencyService.Get<IToast>().ShowToast(AppResource.RSVPDeleted);
            // LoadData shows and hides its own overlay while refreshing the list.
            LoadData();
          }
          else
          {
            UserDialogs.Instance.HideHud();
            // The message comes from the last LoadData response, not from this delete call.
            await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
          }

          // Runs on both paths, so the overlay is always cleared after a confirmed attempt.
          UserDialogs.Instance.HideHud();
        }
      }
      catch (Exception ex)
      {
        UserDialogs.Instance.HideHud();
      }
    }
  }
