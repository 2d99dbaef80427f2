/*
 * Shows the groups the logged-in resident owns and lets the user rename one of them inside a
 * popup. Each time the popup appears it resets the selection and fetches the resident's groups for
 * the stored user and facility. Tapping a group records its id and switches from the list section
 * to the rename section. Submitting sends the selected id and the new name, then closes the popup.
 * Only after a successful rename is "GroupUpdated" broadcast to listeners on the current App.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using GallaVik.ApiHandler;
using GallaVik.Helpers;

namespace GallaVik.Pages.Resident;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RenameGroup : Mopups.Pages.PopupPage
{
    ResponseModel.LoginDetailsModel LoginDetails;
    Model.GenericWrapper<List<ResponseModel.ResidentUserGroups>> response;
    Model.GenericWrapper<object> renameResponse = new Model.GenericWrapper<object>();
    /// <summary>
    /// Id of the group chosen for renaming; -1 means none is chosen yet.
    /// </summary>
    int SelectedGroup;
    private ObservableCollection<ResponseModel.ResidentUserGroups> _groups;
    /// <summary>
    /// Raised by the Groups setter so that the list's binding to "Groups" picks up a newly assigned
    /// collection.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection<ResponseModel.ResidentUserGroups> Groups
    {
        get => _groups;
        set
        {
            _groups = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Groups)));
        }
    }



    public RenameGroup()
    {
        InitializeComponent();
    }
    /// <summary>
    /// Returning true tells MAUI the back press is handled, so only this popup is dismissed. The
    /// pop is not awaited, so the catch sees only exceptions thrown before the task is returned.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        try
        {
            Mopups.Services.MopupService.Instance.PopAsync(true);
        }
        catch (Exception ex)
        {

        }
        return true;
    }

    /// <summary>
    /// Runs on every appearance, so the list is fetched again and any earlier selection is dropped.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        SelectedGroup = -1;
        LoadData();
    }
    async void LoadData()
    {
        try
        {
            Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading();

            ResponseModel.HeaderModel Header = GenricHeaderSetting.SetHeader();
            LoginDetails = GallaVikPreferences.GetLoginDetails();
            string AddGroup = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentUserGroups;
            response = await RestApi.Instance.GetWithGenericWrapper(new Get_API_Url().GetResidentUserGroups(AddGroup, LoginDetails.UserId, LoginDetails.FacilityId), true, Header, response);
            if (response.StatusCode == GenericCodes.Success)
            {
                // Only groups the user owns are kept, sorted by name; for example owned "B" and
                // "A" plus an unowned "C" give the list A, B.
                Groups = new ObservableCollection<ResponseModel.ResidentUserGroups>(
                response.Result.Where(x => x.IsOwner).OrderBy(x => x.Name));
                // The binding is attached after Groups is filled, so the list reads the current
                // collection right away.
                GroupList.BindingContext = this;
                GroupList.SetBinding(ListView.ItemsSourceProperty, "Groups");
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
            else
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);

            }
        }
        catch (Exception ex)
        {
            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            await DisplayAlert(AppResource.Alert, ex.Message, GenericCodes.OkText);
        }
    }


    private void OnRenameTapped(object sender, EventArgs e)
    {
        var tappedEventArgs = e as TappedEventArgs;
        // The tap gesture's parameter is cast directly to the group whose row was tapped.
        var group = (ResponseModel.ResidentUserGroups)tappedEventArgs.Parameter;
        SelectedGroup = group.Id;
        grpName.Text = group.Name;
        chooseSection.IsVisible = false;
        renameGroupSection.IsVisible = true;
    }
    private async void OnRename(object sender, EventArgs e)
    {
        // Only null or empty text is rejected; a name made only of spaces passes this check and is
        // sent.
        if (!string.IsNullOrEmpty(grpName.Text))
        {
            Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading();

            ResponseModel.HeaderModel Header = GenricHeaderSetting.SetHeader();
            string AddGroup = GallaVikPreferences.GetBaseUrl() + Domain.RenameResidentUserGroups;
            renameResponse = await RestApi.Instance.GetWithGenericWrapper(new Get_API_Url().RenameResidentUserGroups(AddGroup, SelectedGroup, grpName.Text), true, Header, renameResponse);
            if (renameResponse.StatusCode == GenericCodes.Success)
            {
                grpName.Text = string.Empty;
                SelectedGroup = -1;
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, AppResource.GroupRenamedSuccessfully, GenericCodes.OkText);
                // The popup closes before the message is sent, so handlers run after this page is
                // gone.
                await Mopups.Services.MopupService.Instance.PopAsync(true);
                MessagingCenter.Send((Microsoft.Maui.Controls.Application.Current as App), "GroupUpdated");
            }
            else
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, renameResponse.DisplayMessage, GenericCodes.OkText);
                // A failed rename also closes the popup, but no "GroupUpdated" message is sent.
                await Mopups.Services.MopupService.Instance.PopAsync(true);
            }

        }
        else
        {
            await DisplayAlert(AppResource.Error, AppResource.EnterGroupName, GenericCodes.OkText);
        }
    }
    private async void OnClose(object sender, EventArgs e)
    {
        SelectedGroup = -1;
        await Mopups.Services.MopupService.Instance.PopAsync(true);
    }
}
