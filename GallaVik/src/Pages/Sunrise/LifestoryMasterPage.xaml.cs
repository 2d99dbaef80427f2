/*
 * Shows a flyout page whose flyout lists residents fetched from the server and whose detail shows
 * the bio of a resident in its own navigation page. The constructor resets the static selection
 * state and starts the asynchronous load. It also adds three toolbar items: help, dashboard, and a
 * menu that opens a popup with profile, password and logout choices. LoadData fills the shared
 * static ResidentList and the instance response, and the search handler filters the response by
 * name. Popup choices are matched against both English and French labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GallaVik.ApiHandler;
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;
using MaskType = Controls.UserDialogs.Maui.MaskType;

namespace GallaVik.Pages.Sunrise;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LifestoryMasterPage : FlyoutPage
{

	/// <summary>
	/// Static and shared beyond this page; replaced only when a load returns a non-empty list.
	/// </summary>
	public static List<ResidentByCommunication> ResidentList = new List<ResidentByCommunication>();
	private string _baseUrl;
	private LogOutModel _objLogOutModel;
	/// <summary>
	/// Set by LoadData; the search handler reads its Result as the unfiltered source.
	/// </summary>
	GenericWrapper<List<ResidentByCommunication>> response;
	public static int SelectedResidentId;

	public static View oldItem = null;
	public static bool InitialLoad = true;

	public LifestoryMasterPage()
	{
		// -1 means no resident is selected until LoadData picks one.
		SelectedResidentId = -1;
		InitialLoad = true;

		InitializeComponent();

		_baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.AdminResidentDirectory;
		// The constructor does not wait for LoadData, so the page is built before the residents
		// arrive and Detail is set later.
		LoadData();

		ToolbarItem dashboard = new ToolbarItem();
		dashboard.IconImageSource = "dashboard.png";
		
		ToolbarItem HelpIcon = new ToolbarItem();
		HelpIcon.IconImageSource = Constant.GetHelpIcon;
		
		ToolbarItem menuItem2 = new ToolbarItem();
		menuItem2.IconImageSource = "nav.png";
		
		ToolbarItems.Add(HelpIcon);
		ToolbarItems.Add(dashboard);
		ToolbarItems.Add(menuItem2);


		List<string> Filters2 = new List<string>();
		Filters2.Add(AppResource.Profile);
		Filters2.Add(AppResource.Password);
		Filters2.Add(AppResource.Logout);

		PopupMenu Popup = new PopupMenu
		{
			ItemsSource = Filters2
		};

		menuItem2.Clicked += (sender, e) =>
		{
				try
				{
					// Walks a fixed layout in the detail page: ContentView, then Grid, then the
					// first StackLayout, then its first child, which anchors the popup. If the
					// layout is different, the cast throws, the exception is swallowed and no
					// popup appears.
					var button =
						((StackLayout)((Grid)((ContentView)((ContentPage)((NavigationPage)Detail).RootPage).Content)
							.Content).Children[0]).Children[0] as View;
					Popup?.ShowPopup(button);
				}
				catch (Exception exception)
				{
					
				}
				
		};

		Popup.OnItemSelected += Popup_OnItemSelected;
		
		dashboard.Clicked += Dashboard_Clicked;
		
		HelpIcon.Clicked += HelpIcon_Clicked;

		defaultNavPage.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
	}

	void HelpIcon_Clicked(object sender, EventArgs e)
	{
		Utility.OpenGuide();
	}

	#region Overrides

	/// <summary>
	/// Pops the app's main navigation stack instead of the flyout's default handling; returning
	/// true marks the press as handled.
	/// </summary>
	protected override bool OnBackButtonPressed()
	{
		try
		{
			((NavigationPage)Application.Current.MainPage).PopAsync();
		}
		catch
		{
		}
		return true;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		if (Utility.IsIOS())
		{
			DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
		}
	}

	#endregion

	#region Methods

	private async void LoadData()
	{
		UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);

		var header = GenricHeaderSetting.SetHeader();
		response = new GenericWrapper<List<ResidentByCommunication>>();
		response = await RestApi.Instance.GetWithGenericWrapper(new Get_API_Url().GetAdminResidentsForMessaging(_baseUrl, GallaVikPreferences.GetResidentOrDivisionId()), true, header, response);
		// The loader is hidden before any alert so it cannot cover the dialog.
		UserDialogs.Instance.HideHud();
		if (response.StatusCode == GenericCodes.Success)
		{
			if (response.Result.Any())
			{
				ResidentList = response.Result;
				// The first item is taken in server order, but the list is sorted by name. For
				// example, if the server returns [Zoe, Adam], Zoe's bio is shown while Adam is at
				// the top of the list.
				SelectedResidentId = response.Result[0].Id;
				residentDirectoryListView.ItemsSource = response.Result.OrderBy(x=>x.Name);
				var page = new NavigationPage(new ResidentBio(response.Result[0].Name,SelectedResidentId));
				page.BarBackgroundColor = Color.FromArgb(Constant.BaseColor);
				// App.Navigation now points into this detail page, so later navigation through App
				// goes there.
				App.Navigation = page.Navigation;
				Detail = page;
				IsPresented = false;
			}
			else
			{
				// With no residents, this page is popped off the stack before the alert is shown.
				await App.Navigation.PopAsync();
				await DisplayAlert(AppResource.Alert, GenericCodes.NoResidentToMessage,
					GenericCodes.OkText);
			}
		}
		else
		{
			await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
		}
	}
	#endregion
	
	void Resident_TextChangedEvent(object sender, TextChangedEventArgs e)
		{
			try
			{
				// The match is a case-insensitive substring test, so "an" matches both "Anna" and
				// "Jordan". If nothing matches, the list is left empty.
				if (e.NewTextValue.Length > 0)
				{
					var filtered = response.Result.Where(x => x.Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

					if (filtered.Count > 0)
					{
						residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
						residentDirectoryListView.ItemsSource = filtered;
					}
					else
						residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
				}
				else
				{
					residentDirectoryListView.ClearValue(ListView.ItemsSourceProperty);
					// Cleared text restores the server order, not the name-sorted order of the
					// first load.
					residentDirectoryListView.ItemsSource = response.Result;
				}
			}
			catch (Exception exception)
			{
			}
			
		}

		#region Popup Methods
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
					RestApi webservice = new RestApi();
					UserDialogs.Instance.ShowLoading();
					_baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.LogOut;

					//Getting Header.
					var header = GenricHeaderSetting.SetHeader();
					_objLogOutModel = await webservice.GetAsyncData_GetApi<LogOutModel>(new Get_API_Url().LogOut(_baseUrl), true, header, _objLogOutModel);
					// Accepts either the literal "Success" or the localized success text.
					if (_objLogOutModel.Status == "Success" || _objLogOutModel.Status == AppResource.Success)
					{
						App.IsLoggedIn = false;
						// Replacing the whole main page with a new login stack means back
						// navigation cannot return to this page.
						Application.Current.MainPage = new NavigationPage(new Login());
					}
					else
					{
						// Any other status is shown as a toast and the user stays logged in.
						DependencyService.Get<IToast>().ShowToast(_objLogOutModel.Status);
					}

					UserDialogs.Instance.HideHud();
				}
				catch (Exception e)
				{
					UserDialogs.Instance.HideHud();
				}
				break;
		}
	}

	#endregion
	
	private void Dashboard_Clicked(object sender, EventArgs e)
	{
		try
		{
			// Replaces the main page with a LeftMenu built from the stored original login details.
			Application.Current.MainPage = new LeftMenu(GallaVikPreferences.GetOriginalLoginDetails());
		}
		catch
		{
		}
	}
}
