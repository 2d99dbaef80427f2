/*
 * Shows the members of one resident group in a popup. The constructor stores the group, sets the
 * header to its name and starts an asynchronous load. The load fetches the resident directory for
 * the logged-in user's division, keeps only residents whose ids are in the group, sorts them by
 * name and bolds the group owner. The result is exposed through Members, and the list view is
 * bound to it by name.
 */
using Controls.UserDialogs.Maui;

using Microsoft.Maui.Controls;

using Mopups.Pages;
using Mopups.Services;

using Newtonsoft.Json;

using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace GallaVik.Pages.Sunrise
{
    public partial class SunriseGroupDetail : PopupPage
    {
        Model.GenericWrapper<List<Residents>> response = null;

        public new event PropertyChangedEventHandler PropertyChanged;
        ResidentUserGroups Group;
        private ObservableCollection<Residents> _members;
        public ObservableCollection<Residents> Members
        {
            get => _members;
            set
            {
                _members = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Members)));
            }
        }

        public SunriseGroupDetail(ResidentUserGroups model)
        {
            InitializeComponent();
            Group = model;
            txtHeader.Text = model.Name;
            LoadData();
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                var _MainPage = Microsoft.Maui.Controls.Application.Current.MainPage as Microsoft.Maui.Controls.NavigationPage;
                _MainPage.PopAsync();

            }
            catch (Exception)
            {

            }

            // Returning true marks the back press as handled, so the default back behaviour does
            // not also run.
            return true;

        }

        /// <summary>
        /// A non-success status or any exception leaves the list unbound; the loading indicator is
        /// still hidden.
        /// </summary>
        async void LoadData()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();

                string url = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentsDirectory;

                LoginDetailsModel logindata = GallaVikPreferences.GetLoginDetails();

                response = await RestApi.Instance.GetWithGenericWrapper<Model.GenericWrapper<List<Residents>>>(new Get_API_Url().GetResidentDirectory(url, logindata.DivisionId), true, GenricHeaderSetting.SetHeader(), response);
                if (response.StatusCode == GenericCodes.Success)
                {
                    List<int> residentIds = Group.Residents;
                    // For example, Group.Residents [7, 3] against directory ids 3, 5 and 7 yields
                    // residents 3 and 7 sorted by Name; group ids missing from the directory are
                    // dropped.
                    List<Residents> resident = response.Result.Where(x => residentIds.Contains(x.Id)).OrderBy(x => x.Name).ToList();
                    foreach (var item in resident)
                    {
                        // Only the resident whose id equals the group's OwnerId is bold.
                        item.NameFontAttribute = Group.OwnerId == item.Id ? FontAttributes.Bold : FontAttributes.None;
                    }

                    // Members is filled before the binding is created, so the binding reads the
                    // finished collection.
                    Members = new ObservableCollection<Residents>(resident);
                    memberList.BindingContext = this;
                    memberList.SetBinding(Microsoft.Maui.Controls.ListView.ItemsSourceProperty, "Members");
                }

                UserDialogs.Instance.HideHud();
            }
            catch
            {
            }
            finally
            {
                // Runs even when the request throws, so on success the indicator is hidden twice.
                UserDialogs.Instance.HideHud();

            }
        }

       
        private async void OnClose(object sender, EventArgs e)
        {
            // Removes the top popup from the Mopups stack.
            await MopupService.Instance.PopAsync();
        }

    }
}
