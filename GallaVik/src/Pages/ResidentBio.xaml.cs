/*
 * Shows a resident's life story and lets non-staff users post it back. The constructor picks the
 * resident: either the one named by the caller or the logged-in resident. It then starts LoadData
 * without awaiting it. LoadData fetches the stories into _objLifeStoryModel and rebuilds
 * mainLayout with a list of BioTemplate rows bound to them, plus an Update button. Update sends
 * that same LifeStories collection back and reloads on success. The hardware back button swaps the
 * flyout detail for Home.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using GallaVik.ApiHandler;

using GallaVik.CustomeLayout;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Pages;
using GallaVik.ResponseModel;
using static Microsoft.Maui.Controls.Button;
using static Microsoft.Maui.Controls.ListView;
using LifeStoryModel = GallaVik.ResponseModel.LifeStoryModel;

namespace GallaVik.Pages
{
    public partial class ResidentBio : Microsoft.Maui.Controls.ContentPage
    {
        /// <summary>
        /// Shared state: LoadData replaces it with each response, the list binds to its
        /// LifeStories, and Update posts those same objects.
        /// </summary>
        private LifeStoryModel _objLifeStoryModel = new LifeStoryModel();
        LoginDetailsModel _loginDetails;
        int residentId;
        int userId;
        public ResidentBio(string residentName = "", int _residentId = 0)
        {
            try
            {
                _loginDetails = GallaVikPreferences.GetLoginDetails();

                // A non-empty name selects the caller's resident; without an explicit id,
                // residentId falls back to the default 0.
                if (!string.IsNullOrEmpty(residentName))
                {
                    Title = residentName;
                    residentId = _residentId;
                    // userId is the logged-in user in both branches; only the resident differs.
                    userId = _loginDetails.UserId;
                }
                else
                {
                    Title = AppResource.LifeStory;
                    residentId = _loginDetails.ResidentId;
                    userId = _loginDetails.UserId;
                }

                // Must run before _contentView and mainLayout are used, since the XAML creates
                // them.
                InitializeComponent();

                

                if (Constant.IsSunriseFamilyOrAdmin)
                {
                    _contentView.BackgroundColor = Colors.White;
                }
                else
                {
                    _contentView.BackgroundColor = Color.FromArgb("#e4e3de");
                }

                // LoadData is async void, so the constructor returns before any data arrives.
                LoadData();
            }
            catch (Exception ex)
            {

                return;
            }

        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Assumes the page sits in a NavigationPage inside a FlyoutPage; if the cast
                // fails, the catch still returns true.
                FlyoutPage flyoutPage = (FlyoutPage)Parent.Parent;
                NavigationPage navigationPage = new NavigationPage(new Home());
                navigationPage.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
                navigationPage.HeightRequest = 50;
                flyoutPage.Detail = navigationPage;
            }
            catch (Exception ex)
            {

                return true;
            }


            // Returning true consumes the back press, so the Home swap replaces the default pop.
            return true;

        }

        public async void LoadData()
        {
            try
            {


                string baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetResidentBio;
                var objHeaderModel = GenricHeaderSetting.SetHeader();
                // Yields first so the loading dialog is shown after the caller (the constructor or
                // Update) has resumed.
                await Task.Yield();
                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);

                _objLifeStoryModel = await RestApi.Instance.GetAsyncData_GetApi<LifeStoryModel>(new Get_API_Url().GetResidentBio(baseUrl, residentId), true, objHeaderModel, _objLifeStoryModel);

                // Accepts either the literal "Success" or the localized success text.
                if (_objLifeStoryModel.Status == "Success" || _objLifeStoryModel.Status == AppResource.Success)
                {

                    ListView listView = new ListView()
                    {
                        BackgroundColor = Colors.Transparent,
                        ItemsSource = _objLifeStoryModel.LifeStories,
                        HasUnevenRows = true,
                        SelectionMode = ListViewSelectionMode.None,
                        SeparatorVisibility = SeparatorVisibility.None,
                        ItemTemplate = new DataTemplate(() => new BioTemplate()),
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };

                    Button ClassicButton = new Button
                    {
                        Text = AppResource.Update,
                        BackgroundColor = Color.FromArgb(Constant.BaseColor),
                        TextColor = Colors.White,

                    };

                    #region Remove Controls IF null or 0
                    // Clears the old list and button so a reload after Update does not stack
                    // duplicates.
                    if (mainLayout.Children.Count > 0)
                    {
                        mainLayout.Children.Clear();
                    }
                    #endregion
                    

                    mainLayout.Children.Add(listView);

                    // Staff see the stories read-only; only other users get the Update button.
                    if (!GallaVikPreferences.GetIsStaff())
                    {
                        mainLayout.Children.Add(ClassicButton);
                    }

                    // Each load creates a new button, so handlers do not pile up on one instance.
                    ClassicButton.Clicked += (s, e) =>
                    {
                        Update();
                    };
                    UserDialogs.Instance.HideHud();
                }
                else
                {
                    // On failure the server's Status text is shown as the toast.
                    DependencyService.Get<IToast>().ShowToast(_objLifeStoryModel.Status);
                    UserDialogs.Instance.HideHud();
                }

            }
            catch (Exception)
            {
                UserDialogs.Instance.HideHud();
                return;
            }
        }

        /// <summary>
        /// Posts the current LifeStories with the resident and user ids, then shows an alert and
        /// reloads when the call returns true.
        /// </summary>
        public async void Update()
        {

            string baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.UpdateBio;
            var objHeaderModel = GenricHeaderSetting.SetHeader();

            BioPostModel _objBioPostModel = new BioPostModel()
            {
                LifeStories = _objLifeStoryModel.LifeStories,
                ResidentId = residentId,
                UserId = userId
            };
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);

            bool Result = await RestApi.Instance.UpdateBio(new Get_API_Url().UpdateBio(baseUrl), true, objHeaderModel, _objBioPostModel);
            if (Result == true)
            {
                UserDialogs.Instance.Alert(AppResource.LifeStoryUpdated, AppResource.Update, AppResource.OK);


                // LoadData runs only up to its Task.Yield here, so the HideHud below runs first
                // and LoadData then shows its own loading dialog.
                LoadData();
            }
            UserDialogs.Instance.HideHud();

        }

    }
}
