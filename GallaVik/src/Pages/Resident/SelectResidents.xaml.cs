/*
 * Shows a popup where the signed-in resident ticks other residents from the division directory and
 * then names a group made from them. On appearing, it loads the directory, removes the signed-in
 * resident, keeps only entries that have a resident user, sorts them by name and binds them to the
 * list. Each tap adds or removes an id in SelectedResidents and swaps the checkbox image. OnNext
 * requires at least two ids before it shows the naming section, and OnCreate posts the name with
 * those ids. The selection is cleared on appearing, after a successful create and on close.
 */
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Devices;
using Controls.UserDialogs.Maui;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace GallaVik.Pages.Resident;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectResidents : PopupPage
{
    LoginDetailsModel LoginDetails;
    GenericWrapper<List<Residents>> response;
    /// <summary>
    /// Ids in the order they were ticked; this same list instance is sent as the group's members.
    /// </summary>
    List<int> SelectedResidents = new List<int>();
    GenericWrapper<CreateGroupResponseModel> createGroupResponse;
    private ObservableCollection<Residents> _residents;
    public ObservableCollection<Residents> Residents
    {
        get => _residents;
        set
        {
            _residents = value;
            // Raises the event declared below only when the whole collection is replaced, not when
            // items inside it change.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Residents"));
        }
    }
    public event PropertyChangedEventHandler PropertyChanged;
    public SelectResidents()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        try
        {
            // The pop is not awaited; returning true in both paths marks the back press as
            // handled, so only the popup service closes the page.
            Mopups.Services.MopupService.Instance.PopAsync(true);
            return true;
        }
        catch (Exception ex)
        {
            return true;
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Drops ticks from an earlier showing, which matches LoadData resetting every image to
        // unchecked.
        SelectedResidents = new List<int>();
        LoadData();
    }
    private async void LoadData()
    {
        try
        {
            UserDialogs.Instance.ShowLoading();
            var headers = GenricHeaderSetting.SetHeader();
            LoginDetails = GallaVikPreferences.GetLoginDetails();
            var path = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentsDirectory;
            response = await RestApi.Instance.GetWithGenericWrapper(new Get_API_Url().GetResidentDirectory(path, LoginDetails.DivisionId), true, headers, response);
            if (response.StatusCode == GenericCodes.Success)
            {
                Residents = new ObservableCollection<Residents>(response.Result);
                // If the signed-in resident is not in the result, FirstOrDefault yields null and
                // Remove leaves the collection unchanged.
                Residents.Remove(Residents.ToList().Where(x => x.Id == LoginDetails.ResidentId).FirstOrDefault());
                foreach (var x in Residents)
                {
                    x.URL = "orange_unchecked.png";
                }
                // The list is bound only when at least one entry has a resident user. For example,
                // a directory of A with a user, B without one and the signed-in resident becomes
                // just A.
                if (Residents.Where(x => x.IsResidentUserExists).Count() > 0)
                {
                    ResidentList.BindingContext = this;
                    Residents = new ObservableCollection<Residents>(Residents.Where(x => x.IsResidentUserExists == true).OrderBy(x => x.Name));
                    ResidentList.SetBinding(ListView.ItemsSourceProperty, "Residents");
                }

                UserDialogs.Instance.HideHud();
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
            }
        }
        catch (Exception ex)
        {
            UserDialogs.Instance.HideHud();
            await DisplayAlert(AppResource.Alert, ex.Message, GenericCodes.OkText);
        }
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // Climbs three parents from the tapped image to its ViewCell, then takes the first child's
        // first child as the checkbox image. This depends on the exact nesting in the XAML item
        // template.
        var StackLayout = (((sender as Image).Parent.Parent.Parent as ViewCell).View as StackLayout).Children[0] as StackLayout;
        Image img = StackLayout.Children[0] as Image;
        // The gesture's CommandParameter must be the resident's int Id, or the cast throws.
        var Id = (int)((e as TappedEventArgs).Parameter);
        if (SelectedResidents.Contains(Id))
        {
            SelectedResidents.Remove(Id);
            img.Source = "orange_unchecked.png";
            // Keeps the model's URL in step with the image, so a cell that is bound again shows
            // the same state.
            Residents.Where(x => x.Id == Id).FirstOrDefault().URL = "orange_unchecked.png";
        }
        else
        {
            SelectedResidents.Add(Id);
            img.Source = "orange_checked.png";
            Residents.Where(x => x.Id == Id).FirstOrDefault().URL = "orange_checked.png";

        }
    }

    private async void OnNext(System.Object sender, System.EventArgs e)
    {
        // One tick shows the error; two or more switch from the choosing section to the naming
        // section.
        if (SelectedResidents.Count >= 2)
        {
            chooseSection.IsVisible = false;
            nameGroupSection.IsVisible = true;
        }
        else
        {
            await DisplayAlert(AppResource.Error, AppResource.SelectResidentToCreateGroup, GenericCodes.OkText);
        }
    }

    private async void OnCreate(System.Object sender, System.EventArgs e)
    {
        if (!string.IsNullOrEmpty(grpName.Text))
        {
            UserDialogs.Instance.ShowLoading();
            var path = GallaVikPreferences.GetBaseUrl() + Domain.AddResidentUserGroup;
            CreateGroupPostRequestModel groupPostModel = new CreateGroupPostRequestModel() { Name = grpName.Text, Residents = SelectedResidents };
            // Newtonsoft serializes the name and the current ids into the request body.
            createGroupResponse = await RestApi.Instance.PostWithGenericWrapper(path, true, GenricHeaderSetting.SetHeader(), JsonConvert.SerializeObject(groupPostModel), createGroupResponse);
            if (createGroupResponse.StatusCode == GenericCodes.Success)
            {
                SelectedResidents = new List<int>();
                await DisplayAlert(AppResource.Alert, AppResource.GroupCreatedSuccessfully, GenericCodes.OkText);
                await MopupService.Instance.PopAsync();
                UserDialogs.Instance.HideHud();
                // Sent after the popup has closed, so other pages that listen for "GroupUpdated"
                // can reload their groups.
                MessagingCenter.Send((App)Microsoft.Maui.Controls.Application.Current, "GroupUpdated");
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, createGroupResponse.DisplayMessage, GenericCodes.OkText);
            }
        }
        else
        {
            await DisplayAlert(AppResource.Error, AppResource.EnterGroupName, GenericCodes.OkText);
        }
    }

    private async void OnClose(System.Object sender, System.EventArgs e)
    {
        // Discards the ticks so a later showing starts empty.
        SelectedResidents = new List<int>();
        await MopupService.Instance.PopAsync();
    }
}
