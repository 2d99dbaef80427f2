/*
 * Shows a popup that lets the signed-in resident leave one of their groups. Each time it appears
 * it loads the user's groups, sorted by name, into GroupList. Tapping exit asks for confirmation.
 * A non-owner then leaves at once, using the original login's user id. An owner is first shown the
 * other group members who have user accounts, and tapping one of them calls OwnerExit with that
 * member's id. SelectedGroup carries the tapped group from OnExitTapped to the later steps, and
 * LoginDetails from LoadData is reused by GetAllResidentsUsers.
 */
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace GallaVik.Pages.Resident
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExitGroup : PopupPage
    {
        #region Local Veriables
        /// <summary>
        /// Filled by LoadData; GetAllResidentsUsers reads its DivisionId and ResidentId, so the
        /// groups must have loaded before the owner path runs.
        /// </summary>
        private LoginDetailsModel LoginDetails;
        GenericWrapper<List<ResidentUserGroups>> response;
        GenericWrapper<List<Residents>> residentsResponse;
        /// <summary>
        /// Set in OnExitTapped after confirmation and read by GetAllResidentsUsers and OwnerExit.
        /// OnClose replaces it with an empty instance.
        /// </summary>
        ResidentUserGroups SelectedGroup;
        private ObservableCollection<ResidentUserGroups> _groups;
        private ObservableCollection<Residents> _residents;
        #endregion
        #region Public Veriables
        public new event PropertyChangedEventHandler PropertyChanged;
      
        public ObservableCollection<ResidentUserGroups> Groups
        {
            get { return _groups; }
            set
            {
                _groups = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Groups)));
            }
        }
        public ObservableCollection<Residents> Residents
        {
            get { return _residents; }
            set
            {
                _residents = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Residents)));
            }
        }
        #endregion
        /// <summary>
        /// Shared by both exit paths and overwritten by each exit request.
        /// </summary>
        GenericWrapper<object> exitResponse = new GenericWrapper<object>();
        public ExitGroup()
        {
            InitializeComponent();
        }
        #region Base Life Cycle Method
        /// <summary>
        /// Returning true marks the back press as handled, so the popup's own pop is the only
        /// navigation. The pop is started without awaiting, and any exception it throws at once is
        /// ignored.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                _ = MopupService.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }
            return true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadData is async void, so OnAppearing returns before the groups arrive, and the
            // groups are fetched again on every appearance.
            LoadData();
        }
        #endregion

        #region Api Calls
        private async void LoadData()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                #region Set Post List
                var head = GenricHeaderSetting.SetHeader();
                LoginDetails = GallaVikPreferences.GetLoginDetails();
                string Url = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentUserGroups;
                // The base URL plus the endpoint path is completed by Get_API_Url with the user id
                // and facility id from the stored login.
                response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ResidentUserGroups>>>(new Get_API_Url().GetResidentUserGroups(Url, LoginDetails.UserId, LoginDetails.FacilityId), true, head, response);
                if (response.StatusCode == GenericCodes.Success)
                {
                    // Ordering by Name gives an alphabetical list, for example "Book Club" before
                    // "Gardening".
                    Groups= new ObservableCollection<ResidentUserGroups>(response.Result.OrderBy(x=>x.Name));
                    GroupList.BindingContext= this; // Sets the page as the BindingContext for the list
                    // Groups is assigned before the binding is set, so the list reads the finished
                    // collection when the binding is made.
                    GroupList.SetBinding(ListView.ItemsSourceProperty, nameof(Groups));
                    UserDialogs.Instance.HideHud();
                }
                else
                {
                    UserDialogs.Instance.HideHud();
                    await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
                }
                #endregion
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, ex.Message, GenericCodes.OkText);
            }
        }
        #region Tap Events
        private async void OnExitTapped(object sender, EventArgs e)
        {
            var confirmation = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
            {
                Message = AppResource.LeaveGroupWarning,
                OkText = AppResource.Leave,
                CancelText=AppResource.Cancel
            });

            // If the user confirmed, proceed with exiting the group
            if (confirmation)
            {
                // The tap gesture's parameter is the tapped row's group. The cast throws if it is
                // anything else. Cancelling the dialog leaves SelectedGroup unchanged.
                SelectedGroup = (ResidentUserGroups)((TappedEventArgs)e).Parameter;
                if (!SelectedGroup.IsOwner)
                {
                    UserDialogs.Instance.ShowLoading();

                    #region Set Post List
                    var head = GenricHeaderSetting.SetHeader();

                    string Url = GallaVikPreferences.GetBaseUrl() + Domain.ExitResidentUserGroups;
                    // IsOwner is false here, and the id comes from the original login details
                    // rather than from LoginDetails.
                    exitResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<object>>
                                                        (new Get_API_Url().ExitResidentUserGroups(Url, SelectedGroup.Id, SelectedGroup.IsOwner, GallaVikPreferences.GetOriginalLoginDetails().UserId), true, head, exitResponse);
                    if (exitResponse.StatusCode == GenericCodes.Success)
                    {
                        UserDialogs.Instance.HideHud();
                        await DisplayAlert(AppResource.Alert, AppResource.GroupLeftSuccessfully, GenericCodes.OkText);
                        await MopupService.Instance.PopAsync(true);
                        // GroupUpdated is sent only on success, after the popup has closed, so
                        // listeners can refresh their group lists.
                        MessagingCenter.Send<App>(((App)(Application.Current)), "GroupUpdated");
                    }
                    else
                    {
                        UserDialogs.Instance.HideHud();
                        await DisplayAlert(AppResource.Alert, exitResponse.DisplayMessage, GenericCodes.OkText);
                        // A failed exit still closes the popup, but it sends no GroupUpdated
                        // message.
                        await MopupService.Instance.PopAsync(true);
                    }
                    #endregion
                }
                else
                {
                    // For an owner nothing is sent yet. The member list is loaded, and the exit
                    // section is swapped for the chooser section.
                    await GetAllResidentsUsers();
                    exitSection.IsVisible = false;
                    chooseSection.IsVisible=true;
                }
            }
        }
        private async void OwnerExit(object sender, EventArgs e)
        {
            // The parameter is the int id of the member tapped in ResidentList. Only the owner
            // path in OnExitTapped shows that list, so SelectedGroup is already set by then.
            var selectedId = (int)((TappedEventArgs)e).Parameter;
            UserDialogs.Instance.ShowLoading();
            #region Set Post List
            var head = GenricHeaderSetting.SetHeader();
            string Url = GallaVikPreferences.GetBaseUrl() + Domain.ExitResidentUserGroups;
            exitResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<object>>
                                                (new Get_API_Url().ExitResidentUserGroups(Url, SelectedGroup.Id, SelectedGroup.IsOwner, selectedId), true, head, exitResponse);
            if (exitResponse.StatusCode == GenericCodes.Success)
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, AppResource.GroupLeftSuccessfully, GenericCodes.OkText);
                await MopupService.Instance.PopAsync(true);
                MessagingCenter.Send<App>(((App)(Application.Current)), "GroupUpdated");
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, exitResponse.DisplayMessage, GenericCodes.OkText);
                await MopupService.Instance.PopAsync(true);
            }
            #endregion
        }
        private async Task GetAllResidentsUsers()
        {
            UserDialogs.Instance.ShowLoading();
            #region Set Post List
            var head = GenricHeaderSetting.SetHeader();
            string Url = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentsDirectory;
            residentsResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<Residents>>>
                                                (new Get_API_Url().GetResidentDirectory(Url, LoginDetails.DivisionId), true, head, residentsResponse);
            if (residentsResponse.StatusCode == GenericCodes.Success)
            {
                // Keeps only directory entries whose Id is in the group's member list. For
                // example, members {3, 7, 9} and a directory with 3, 5 and 7 give 3 and 7.
                Residents = new ObservableCollection<Residents>(residentsResponse.Result.Where(x=>SelectedGroup.Residents.Contains(x.Id)));
                // Removes the signed-in resident. If that resident is absent, FirstOrDefault
                // yields null and Remove simply returns false.
                Residents.Remove(Residents.ToList().Where(x => x.Id == LoginDetails.ResidentId).FirstOrDefault());
                // Only members with an existing resident user are bound. For example, if 3 has one
                // and 7 does not, only 3 is listed. If none has one, no ItemsSource binding is set
                // here.
                if (Residents.Where(x => x.IsResidentUserExists == true).Count() > 0)
                {
                    ResidentList.BindingContext = this; // Sets the page as the BindingContext for the list
                    // The Residents setter replaces the filtered collection with a name-sorted
                    // copy before the binding is made, so the list reads the final collection.
                    Residents = new ObservableCollection<Residents>(Residents.Where(x => x.IsResidentUserExists == true).OrderBy(x => x.Name));
                    ResidentList.SetBinding(ListView.ItemsSourceProperty, nameof(Residents));
                }
                UserDialogs.Instance.HideHud();
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, residentsResponse.DisplayMessage, GenericCodes.OkText);
            }
            #endregion
        }
        private async void OnClose(object sender, EventArgs e)
        {
            // Clears the tapped group before closing, so a later OwnerExit cannot reuse it.
            SelectedGroup =new ResidentUserGroups();
            await MopupService.Instance.PopAsync(true);
        }
        #endregion
        #endregion
    }
}
