/*
 * Lets the user pick a community before logging in. The constructor records the device id, checks
 * the app version and either prompts for an update or builds the language menu; LoadData then
 * fills _objCommunitiesList from the API. The search box, the select button and the tap handler
 * all read that list, so they have nothing to show until LoadData has finished. Tapping a
 * community saves its settings in GallaVikPreferences and pushes Login, and picking a language
 * rebuilds this page with the new culture.
 */
using Controls.UserDialogs.Maui;
using Newtonsoft.Json;
using PanCardView;
using GallaVik.Helpers;
using GallaVik.CustomeRenders;
using GallaVik.ApiHandler;
using GallaVik.ResponseModel;
using GallaVik.DependancyService;
using System.Globalization;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CommunitiesSelection
{
    /// <summary>
    /// Null until LoadData deserializes the response; handlers that enumerate it throw inside their
    /// try blocks before then.
    /// </summary>
    private List<CommunitiesModel> _objCommunitiesList;
    /// <summary>
    /// Tracks whether btnSelect_Clicked last opened or closed the list, so each click toggles it.
    /// </summary>
    private bool isListDisplayed;
    /// <summary>
    /// Only created on the branch without the update prompt, which is why LanguageSelector_Tapped
    /// calls it with ?.
    /// </summary>
    private PopupMenu LanguagePopup;

    public CommunitiesSelection()
    {
        try
        {
        
            GallaVikPreferences.SetDeviceId(DependencyService.Get<IDevice>().GetIdentifier());
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The update prompt is shown when either check returns false; otherwise the language
            // menu is built and data loads at once.
            if (!GallaVikPreferences.IsVersionSupported() || !GallaVikPreferences.IsUpdateVersionAvailable())
            {
                MainThread.BeginInvokeOnMainThread(async() =>
                {
                    if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                        {
                            Message = "Please update to the latest version of Smile before proceeding. Thank you!",
                            OkText = "Yes",
                            CancelText = "Cancel"
                        }))
                    {
                        if (Utility.IsAndroid())
                            Browser.Default.OpenAsync(
                                new Uri("https://play.google.com/store/apps/details?id=com.pelroro.gallavik"));
                        else
                            Browser.Default.OpenAsync(
                                new Uri("https://itunes.apple.com/us/app/smile-pelroro/id1249933842?ls=1&mt=8"));
                    }

                    // After the dialog, whatever the answer, an unsupported version closes the
                    // app, while a supported one goes on to load the communities.
                    if (!GallaVikPreferences.IsVersionSupported())
                        DependencyService.Get<ICloseApplication>().closeApplication();
                    else
                        LoadData();
                });
            }
            else
            {
                var _optionsList = new List<string> { "English", "French" };
                LanguagePopup = new PopupMenu
                {
                    ItemsSource = _optionsList
                };
                LanguagePopup.OnItemSelected += LanguagePopup_OnItemSelected;
                LoadData();
            }

        }
        catch (Exception e)
        {
        }

    }

    /// <summary>
    /// Being async void, callers cannot await it, and any failure of the request or the JSON parse
    /// ends in the catch below rather than reaching the caller.
    /// </summary>
    public async void LoadData()
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(() => {

                try
                {
                    UserDialogs.Instance.ShowLoading("Loading...");
                }
                catch
                {

                }

            });
            // The second and third arguments are passed as false and null; the raw response string
            // is parsed only after the loading indicator is queued to hide.
            var strResponse = await RestApi.Instance.GetAsyncData(new Get_API_Url().GetCommunities(
                Domain.CommunitiesListUrl), false, null);
            MainThread.BeginInvokeOnMainThread(() => {

                try
                {
                    UserDialogs.Instance.HideHud();
                }
                catch
                {

                }

            });
            _objCommunitiesList = JsonConvert.DeserializeObject<List<CommunitiesModel>>(strResponse);
        }
        catch (Exception e)
        {
            MainThread.BeginInvokeOnMainThread(() => {

                try
                {
                    UserDialogs.Instance.HideHud();
                    UserDialogs.Instance.Alert(AppResource.NetConnectionCheck);
                }
                catch
                {

                }

            });
        }
    }

    /// <summary>
    /// The sender is expected to be a StackLayout whose second child is the Label with the
    /// community name; any other layout makes the cast or index throw and nothing is saved.
    /// </summary>
    private async void GetCommunityUrlLabel(object sender, EventArgs args)
    {
        try
        {
            var lblName = (Label)((StackLayout)sender).Children[1];
            var strCname = lblName.Text;
            var _nameList = new List<string>();
            foreach (var item in _objCommunitiesList) _nameList.Add(item.Name);

            // IndexOf returns the first entry with that name, and -1 when none matches, which
            // throws on the next line and is caught below.
            var index = _nameList.IndexOf(strCname);
            var strUrl = _objCommunitiesList[index].Url + "/";

            // The comparison includes the appended slash; when the community changes, the previous
            // URL is kept and the saved resident or division id is reset to 0.
            if (strUrl != GallaVikPreferences.GetBaseUrl())
            {
                GallaVikPreferences.SetOldBaseUrl(GallaVikPreferences.GetBaseUrl());
                GallaVikPreferences.SetResidentOrDivisionId(0);
            }

            GallaVikPreferences.SetBaseUrl(strUrl);
            // The source code is compared lowercase against a fixed value to set the flag.
            if (_objCommunitiesList[index].SourceCode.ToLower().Equals("sunrise"))
                GallaVikPreferences.SetIsSunrise(true);
            else
                GallaVikPreferences.SetIsSunrise(false);
            GallaVikPreferences.SetSubDomain(_objCommunitiesList[index].SubDomain.ToLower());
            // RemoveSpaces compacts the array in place, so the name is cut to the returned length;
            // for "Green Park" the array becomes "GreenParkk", 9 is returned and "GreenPark" is
            // stored.
            var charArray = strCname.ToCharArray();
            int length = RemoveSpaces(charArray);
            GallaVikPreferences.SetCommunityName(string.Join("", charArray).Substring(0, length));

            await Navigation.PushAsync(new Login());
        }
        catch (Exception e)
        {
        }
    }

    private void Communtites_TextChangedEvent(object sender, EventArgs e)
    {
        try
        {
            // Filtering starts from three typed characters, and matching is a case-insensitive
            // prefix on the name.
            if ((e as TextChangedEventArgs).NewTextValue.Length > 2)
            {
                var l = _objCommunitiesList
                    .Where(x => x.Name.ToLower().StartsWith((e as TextChangedEventArgs).NewTextValue.ToLower()))
                    .ToList();

                if (l.Count > 0)
                {
                    CommuntiesListView.IsVisible = true;

                    // Only the first match is shown.
                    CommuntiesListView.ItemsSource = l.Take(1).ToList();
                }
                else
                {
                    CommuntiesListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
                }
            }
            else
            {
                CommuntiesListView.ClearValue(ItemsView<Cell>.ItemsSourceProperty);
            }
        }
        catch (Exception exp) { }
    }

    /// <summary>
    /// Copies each non-space character toward the front of the same array and returns how many were
    /// kept; characters after that count are leftovers.
    /// </summary>
    private int RemoveSpaces(char[] str)
    {
        int count = 0;
        for (int i = 0; i < str.Length; i++)
            if (str[i] != ' ')
                str[count++] = str[i];
        return count;
    }

    private void btnSelect_Clicked(object sender, EventArgs e)
    {
        try
        {
            if (isListDisplayed)
            {
                isListDisplayed = false;
                CommuntiesListView.IsVisible = false;
                if (Utility.IsIOS())
                    listWrapper.VerticalOptions = LayoutOptions.Center;


            }
            else
            {
                if (Utility.IsIOS())
                    listWrapper.VerticalOptions = LayoutOptions.FillAndExpand;

                // Unless the toggle from TapGestureRecognizer_Tapped is on, names starting with
                // "test" or "smile" in any case are left out.
                if (App.ShowAllProvider)
                {
                    CommuntiesListView.ItemsSource = _objCommunitiesList;
                }
                else
                {
                    var l = _objCommunitiesList.Where(x => !x.Name.ToLower().StartsWith("test") && !x.Name.ToLower().StartsWith("smile"))
                        .ToList();
                    CommuntiesListView.ItemsSource = l;
                }

                isListDisplayed = true;

                CommuntiesListView.IsVisible = true;
                CommuntiesListView.IsVisible = false; 

                CommuntiesListView.IsVisible = true;



            }
        }
        catch (Exception ex) { }
    }

    /// <summary>
    /// Flips the static App.ShowAllProvider flag, which takes effect the next time the list is
    /// opened.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (App.ShowAllProvider)
        {
            App.ShowAllProvider = false; 

            DependencyService.Get<IToast>().ShowToast(AppResource.BackdoorEntryDisabled);
        }
        else
        {
            App.ShowAllProvider = true;
            DependencyService.Get<IToast>().ShowToast(AppResource.BackdoorEntryEnabled);
        }
    }

    private void LanguageSelector_Tapped(object sender, EventArgs e) {
        View anchor = imgLanguage;
		LanguagePopup?.ShowPopup(anchor);
    }


	private void LanguagePopup_OnItemSelected(string item) {
		switch (item) {
			case "English":
				GallaVikPreferences.SetDefaultLanguage("en");
				var CultureInfo = new CultureInfo("en");
				CultureInfo.DefaultThreadCurrentCulture = CultureInfo;
				CultureInfo.DefaultThreadCurrentUICulture = CultureInfo;
				break;
			case "French":
				GallaVikPreferences.SetDefaultLanguage("fr");
				var French = new CultureInfo("fr");
				CultureInfo.DefaultThreadCurrentCulture = French;
				CultureInfo.DefaultThreadCurrentUICulture = French;
				break;
		}

		// Replacing the main page with a new instance reruns the constructor, so the page and its
		// resources load under the new culture and the communities are fetched again.
		Application.Current.MainPage = new NavigationPage(new CommunitiesSelection()) { BarBackgroundColor = Color.FromArgb(Constant.BaseColor) };
	}
}
