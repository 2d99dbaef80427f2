/*
 * Shows a resident's maintenance requests from a REST endpoint, opens SmileMaintenance to view one
 * or add a new one, and deletes one after confirmation. LoadData runs on every appearance: it
 * fetches the list using the stored resident id, sets display fields on each item and binds the
 * result to the list. Delete_Tapped chooses between a POST and a GET remove call based on a stored
 * flag, and reloads the list when the server reports the request removed. The back button replaces
 * the enclosing flyout's detail page with Home instead of popping this page.
 */
using GallaVik.ApiHandler;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Controls.UserDialogs.Maui;
using GallaVik.Helpers;
using System.Linq;    

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MaintainaceList : ContentPage, INotifyPropertyChanged
{
    /// <summary>
    /// Passed as the last argument of the list GET call and then replaced by the returned wrapper.
    /// </summary>
    GenericWrapper<List<MaintainanceModel>> response = new GenericWrapper<List<MaintainanceModel>>();
    private string _baseUrl;
    private LoginDetailsModel _loginDetails;
    public MaintainaceList()
    {
        // The URL and login details are read only here, so a page that already exists keeps the
        // values it was built with.
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMaintainanceList;
        _loginDetails = GallaVikPreferences.GetLoginDetails();
        InitializeComponent();
        lblAddRequest.TextColor = Color.FromArgb(Constant.BaseColor);
    }

    /// <summary>
    /// Runs on every appearance, including on return from a pushed SmileMaintenance page, so the
    /// list is fetched again each time.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        LoadData();
    }

    protected override bool OnBackButtonPressed()
    {
        try
        {
            // This cast expects the page's parent's parent to be a FlyoutPage; if it is not, the
            // cast throws and the catch below ignores it.
            FlyoutPage mainPage = (FlyoutPage)Parent.Parent;
            
            NavigationPage detailPage = new NavigationPage(new Home())
            {
                BarBackgroundColor = Color.FromArgb(Constant.BaseColor),
                HeightRequest = 50,
            };

            mainPage.Detail = detailPage;
        }
        catch (Exception ex)
        {
            ;
        }
        // Returning true consumes the back press, so the system never pops this page, whether or
        // not the swap succeeded.
        return true;
    }

    public async void LoadData()
    {
        try
        {
            var objHeaderModel = GenricHeaderSetting.SetHeader();
            // LoadData is async void and is not awaited, so Task.Yield lets the caller, such as
            // OnAppearing, finish before the loading overlay and request start.
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
            // The request URL is built from the base URL and the resident id.
            response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<MaintainanceModel>>>(new Get_API_Url().GetMaintenanceRequests(_baseUrl, _loginDetails.ResidentId),true, objHeaderModel, response);
            if (response.StatusCode == GenericCodes.Success)
            {
                // Sets display fields on each item; for example, IssueDescription "Leaking tap"
                // with Location "Kitchen" becomes "Leaking tap in Kitchen".
                response.Result.ForEach(x => x.Color = Constant.BaseColor);
                response.Result.ForEach(x => x.ImgSrc = Constant.ImgSrc);
                response.Result.ForEach(x => x.ShowComment = !string.IsNullOrEmpty(x.Comment));
                response.Result.ForEach(x => x.IssueDescriptionFormatted = x.IssueDescription + " in " + x.Location);
                response.Result.ForEach(x => x.ShowComment = !string.IsNullOrEmpty(x.Comment));
                // Items are bound in descending order of FormattedUpdatedDate.
                MaintainanceList.ItemsSource = response.Result.OrderByDescending(x => x.FormattedUpdatedDate);

            }
            else
            {
                // The overlay is hidden before the server's DisplayMessage alert is shown.
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
            }
        }
        catch (Exception ex)
        {
        }
        finally
        {
            // Runs on every path, including exceptions, which are swallowed, so any list bound
            // earlier stays on screen.
            UserDialogs.Instance.HideHud();
        }
    }

    async void AddRequest_Tapped(object sender, EventArgs e)
    {
        // Passing null starts a new request, while the item-tap handler below passes an existing
        // item.
        await this.Navigation.PushAsync(new SmileMaintenance(null), true);
    }

    async void MaintainanceList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        // Reads the ListView's SelectedItem rather than the item carried by the event args.
        var item = (sender as ListView).SelectedItem as MaintainanceModel;
        await this.Navigation.PushAsync(new SmileMaintenance(item), true);
    }

    async void Delete_Tapped(object sender, EventArgs e)
    {
        try
        {
            var isConfirmDelete = await
                  UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                  {
                      Message = AppResource.ConfirmDeleteRequest,
                      OkText = AppResource.Delete,
                      CancelText = AppResource.Cancel
                  });

            if (isConfirmDelete == true)
            {
                // The tap gesture's parameter carries the request id, which is converted to text
                // for both branches.
                var maintenanceId = (e as TappedEventArgs).Parameter.ToString();
                UserDialogs.Instance.ShowLoading();
                string baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.RemoveMaintenanceRequest;
                // This stored flag picks the endpoint style: a POST with a JSON body, or a GET
                // with the id in the URL.
                if (GallaVikPreferences.GetIsSunrise())
                {

                    #region Post
                    // The id becomes a one-element JSON array, so "42" is sent as [42]; a
                    // non-numeric id makes Convert.ToInt32 throw, and the catch below swallows it.
                    var id = new List<int>() { Convert.ToInt32(maintenanceId) }.ToArray();
                    
                    var deleteJson = Newtonsoft.Json.JsonConvert.SerializeObject(id);
                    GenericWrapper<DeleteMaintainenceResponseModel> response = new GenericWrapper<DeleteMaintainenceResponseModel>();
                                       
                    response = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<DeleteMaintainenceResponseModel>>(baseUrl,true, GenricHeaderSetting.SetHeader(), deleteJson, new GenericWrapper<DeleteMaintainenceResponseModel>());


                    #endregion
                    if (response.StatusCode == GenericCodes.Success)
                    {
                        // A success status with IsRemoved false means the server declined the
                        // delete, which is shown as a failure rather than an error message.
                        if (response.Result.IsRemoved)
                        {
                            await DisplayAlert(AppResource.Success, AppResource.RequestDeleteSuccess, GenericCodes.OkText);
                            // Reloading is not awaited, and LoadData shows and hides its own
                            // overlay.
                            LoadData();
                        }
                        else
                        {
                            await DisplayAlert(AppResource.Failure, AppResource.CannotDeleteRequest, GenericCodes.OkText);
                        }

                    }
                    else
                    {
                        UserDialogs.Instance.HideHud();
                        await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
                    }
                }
                else
                {

                    #region Get
                    
                    // In this variant the id stays a string and goes into the URL built by
                    // Get_API_Url.
                    var response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<DeleteMaintainenceResponseModel>>(new Get_API_Url().GetRemoveMaintainenceRequest(baseUrl, maintenanceId),true, GenricHeaderSetting.SetHeader(), new GenericWrapper<DeleteMaintainenceResponseModel>());

                    #endregion
                    if (response.StatusCode == GenericCodes.Success)
                    {
                        if (response.Result.IsRemoved)
                        {
                            await DisplayAlert(AppResource.Success, AppResource.RequestDeleteSuccess, GenericCodes.OkText);
                            LoadData();
                        }
                        else
                        {
                            await DisplayAlert(AppResource.Failure, AppResource.CannotDeleteRequest, GenericCodes.OkText);
                        }

                    }
                    else
                    {
                        UserDialogs.Instance.HideHud();
                        await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
                    }
                }
                // The overlay is hidden after either branch, and the finally block hides it again.
                UserDialogs.Instance.HideHud();
            }

        }
        catch (Exception ex)
        {
        }
        finally
        {
            UserDialogs.Instance.HideHud();
        }
    }
}
