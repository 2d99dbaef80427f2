using GallaVik.ApiHandler;
using GallaVik.CustomeLayout;
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using static GallaVik.App;

namespace GallaVik.Pages.Sunrise;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SunriseAdminResidentMessageMasterPage : FlyoutPage
{
	public static View oldItem = null;
	public static bool IsAllChecked = false;
	public static List<int> SelectedResidents;
	public static List<SunriseResidentDirectoryForAdminViewCell> CellList;
	public static List<int> ItemList;
	public static List<int> AllResidents;
	public static int SelectedResidentId = -1;
	public static bool InitialLoad = true;
	public static int LoadedItemCount = 1;
	public static string FirstResidentName;
	public static Button? SendMessageToMulipleButton;
	public List<ResidentByCommunication>? ResidentList;
	private bool showMessage = true;
	private string? _baseUrl;
	private LogOutModel? _objLogOutModel;

	private GenericWrapper<List<ResidentByCommunication>>? response;
	private GenericWrapper<List<Groups>>? groupResponse;

	public SunriseAdminResidentMessageMasterPage(bool checkHomepageorLeftMenu)
    {
        NavigationPage.SetHasNavigationBar(this, false);
        InitializeComponent();
        Detail = new NavigationPage(new Home()) { BarBackgroundColor = Color.FromArgb(Constant.BaseColor) };
		LoadedItemCount = 1;
		SendMessageToMulipleButton = sendMessageToMulipleButton;
		CellList = new List<SunriseResidentDirectoryForAdminViewCell>();
		ItemList = new List<int>();
		SelectedResidents = new List<int>();
		LoadData();
		if (checkHomepageorLeftMenu)
		{
			var profile = new ToolbarItem
			{
				IconImageSource = Constant.GetHelpIcon
			};
			var dashboard = new ToolbarItem
			{
				IconImageSource = "dashboard.png"
			};

			var message = new ToolbarItem
			{
				IconImageSource = "nav.png"
			};

			ToolbarItems.Add(profile);
			ToolbarItems.Add(dashboard);
			ToolbarItems.Add(message);

			List<string> MenuList = new List<string>();

			MenuList.Add(AppResource.Profile);
			MenuList.Add(AppResource.Password);
			MenuList.Add(AppResource.Logout);
			var Popup = new PopupMenu { ItemsSource = MenuList };


			message.Clicked += (sender, e) =>
			{
				try
				{
					var _view = ((StackLayout)((ContentView)((AdminMessagingPage)((NavigationPage)Detail).RootPage).Content).Content).Children[0] as View;
					Popup?.ShowPopup(_view);
				}
				catch (Exception ex) { }
				};
			// Register callbacks
			Popup.OnItemSelected += Popup_OnItemSelected;

			dashboard.Clicked += Dashboard_Clicked;
			profile.Clicked += HelpIcon_Clicked;
		}
		IsPresentedChanged += ResidentDirectoryMasterPageForAdmin_IsPresentedChanged;
	}

    protected override bool OnBackButtonPressed()
    {
        try
        {
            (Application.Current.MainPage as NavigationPage).PopAsync();

        }
        catch
        {
        }

        return true;
    }

    private async void LoadData()
    {
        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.SunriseAdminDirectory;

        int roleId = GallaVikPreferences.GetLoginDetails().RoleId;
        UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
        var header = GenricHeaderSetting.SetHeader();
        response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<ResidentByCommunication>>>
                                (new Get_API_Url().GetSunriseDirectoryForResident(
                                    _baseUrl, GallaVikPreferences.GetResidentOrDivisionId(),
                                    0, roleId), true, header, response);

        UserDialogs.Instance.HideHud();

        if (response.StatusCode == GenericCodes.Success)
        {
            #region Residents
            if (response.Result.Any())
            {
				foreach (var resident in response.Result)
				{
					resident.IsResidentUserExists = true;
					if (resident.UnReadMessages > 0)
					{
						resident.Name = resident.Name + " (" + resident.UnReadMessages.ToString() + ")";
					}
					resident.FontAttribute = resident.UnReadMessages > 0 ? FontAttributes.Bold : FontAttributes.None;

					if (resident.ResidentId > 0)
					{
						resident.Id = resident.ResidentId;
					}
				}
				ResidentList = response.Result;

				AllResidents = response.Result.Select(x => x.Id).ToList();
				FirstResidentName = response.Result.FirstOrDefault().Name;
				response.Result.Insert(0, new ResidentByCommunication { Id = -1, Name = AppResource.All });
				SelectedResidentId = response.Result[1].Id;
				residentDirectoryListView.ItemsSource = response.Result;

		
				var navPage = new NavigationPage(new AdminMessagingPage(new Users
				{
					Id = response.Result[1].Id,
					Name = response.Result[1].Name,
					IsResidentUserExists = response.Result[1].IsResidentUserExists
				}, false, true, response.Result[1].MobileTokens, response.Result[1].Region))
				{ BarBackgroundColor = Color.FromArgb(Constant.BaseColor) };

				App.Navigation = navPage.Navigation;
				Detail = navPage;
				IsPresented = true;
			}
            #endregion
            else
            {
                if (showMessage)
                {
                    showMessage = false;
                    await DisplayAlert(AppResource.Alert, GenericCodes.NoResidentToMessage, GenericCodes.OkText);
                    App.Current.MainPage = new LeftMenu(GallaVikPreferences.GetOriginalLoginDetails());
                }
            }

        }
        else
        {
            await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
        }
    }


    private void HelpIcon_Clicked(object sender, EventArgs e)
    {
        Utility.OpenGuide();
    }

    #region Search Logic
    void Resident_TextChangedEvent(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            if (e.NewTextValue.Length > 0)
            {
                var searchCriteria = response.Result.Where(x => x.Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();
                if (searchCriteria.Count > 0)
                {
                    residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                    residentDirectoryListView.ItemsSource = searchCriteria;
                }
                else
                {
                    residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                }
            }
            else
            {
                residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
                residentDirectoryListView.ItemsSource = response.Result;
            }
        }
        catch (Exception ex)
        {
        }
    }
    #endregion

    #region Left Menu item Click
    private async void Popup_OnItemSelected(string item)
    {
        switch (item)
        {
            case "Profil":
            case "Profile":
                Utility.PageNavigator(new UserProfile());
                break;
            case "Mot de passe":
            case "Password":
                Utility.PageNavigator(new UpdatePassword());
                break;
            case "Se déconnecter":
            case "Logout":
                try
                {
                    RestApi restApi = new();
                    UserDialogs.Instance.ShowLoading();

                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LogOut;
                    var header = GenricHeaderSetting.SetHeader();
                    _objLogOutModel = await restApi.GetAsyncData_GetApi<LogOutModel>(new Get_API_Url().LogOut(_baseUrl), true, header, _objLogOutModel);
                    if (_objLogOutModel.Status == "Success" || (_objLogOutModel.Status == AppResource.Success))

                    {

                        App.IsLoggedIn = false;
                        App.Current.MainPage = new NavigationPage(new Login());
                    }
                    else
                    {

                        DependencyService.Get<IToast>().ShowToast(_objLogOutModel.Status);

                    }
                    UserDialogs.Instance.HideHud();
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideHud();
                }

                break;


        }
    }

    private void Dashboard_Clicked(object sender, EventArgs e)
    {
        try
        {
            Application.Current.MainPage = new LeftMenu(GallaVikPreferences.GetOriginalLoginDetails());
        }
        catch
        {
        }
    }
	#endregion

	private void ResidentDirectoryMasterPageForAdmin_IsPresentedChanged(object sender, EventArgs e)
	{
		var _resident = response.Result.Where(x => x.Id == SelectedResidentId).FirstOrDefault();
		if (_resident != null && _resident.UnReadMessages > 0)
		{
			var _resident1 = response.Result.Where(x => x.Id == SelectedResidentId).FirstOrDefault();
			_resident1.Name = _resident1.Name.Replace(" (" + _resident.UnReadMessages.ToString() + ")", " ");
			_resident1.UnReadMessages = 0;
			_resident1.FontAttribute = FontAttributes.None;
			residentDirectoryListView.ItemsSource = null;
			residentDirectoryListView.ItemsSource = response.Result;
		}
		if (SelectedResidentId == -1 && !SelectedResidents.Any() && !IsPresented)
		{
			var users = ResidentList.Where(x => x.Id == AllResidents.FirstOrDefault()).FirstOrDefault();
			var navPage = new NavigationPage(new AdminMessagingPage(new Users
			{
				Id = AllResidents.FirstOrDefault(),
				Name = FirstResidentName,
				IsResidentUserExists = users.IsResidentUserExists
			}, false, true, users.MobileTokens, users.Region))
			{ BarBackgroundColor = Color.FromArgb(Constant.BaseColor) };
			App.Navigation = navPage.Navigation;
			Detail = navPage;

			if (CellList.Any())
			{
				CellList[1].View.BackgroundColor = Color.FromArgb(Constant.BaseColor);
				SelectedResidentId = AllResidents[0];
			}
		}

	}
	private void Button_Clicked(object sender, EventArgs e)
	{
		string region = string.Empty;
		List<GetMobileTokens> mobileTokens = new List<GetMobileTokens>();
		foreach (var item in SelectedResidents) 
		{
			var users = ResidentList.Where(x => x.ResidentId == item || x.Id == item).FirstOrDefault();
			if (users != null)
			{
				mobileTokens.AddRange(users.MobileTokens);
				region = users.Region;
			}
		}
		var navPage = new NavigationPage(new AdminMessagingPage(new Users { IsResidentUserExists = true }, true, true, mobileTokens, region))
		{ BarBackgroundColor = Color.FromArgb(Constant.BaseColor) };
		App.Navigation = navPage.Navigation;
		Detail = navPage;
		IsPresented = false;
	}

}
