/*
 * Shows a page of brain games that open through server-supplied links. The constructor starts
 * SetGameUrl without awaiting it; that method fetches the game list into ListgamebaseUrl while a
 * loading dialog is shown. Game_Click maps the tapped tile's parameter to a server game name and
 * pushes a SmileGamePage with that entry's URL. Until the fetch has filled the list, every tap
 * shows the connection notice instead. The hardware back button replaces the flyout detail with
 * Home rather than popping this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GallaVik.DependancyService;
using Controls.UserDialogs.Maui;

using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.ResponseModel;
namespace GallaVik.Pages;

public partial class SmileGameLinkPage : ContentPage
{
    /// <summary>
    /// Starts empty and is replaced by the fetch result, so Game_Click's Count check fails until
    /// SetGameUrl has stored a list.
    /// </summary>
    List<GameBaseUrlResponce> ListgamebaseUrl = new List<GameBaseUrlResponce>();

    public SmileGameLinkPage()
    {

        Title = AppResource.BrainGames;
        InitializeComponent();
        lblPopBubbles.Text = AppResource.PopBubbles;
        // Not awaited, so the constructor returns while the fetch runs. SetGameUrl catches its own
        // exceptions.
        SetGameUrl();

    }
    public async Task SetGameUrl()
    {
        try
        {
            // The request address is the base URL saved in preferences with the game path
            // appended.
            string _baseUrl = GallaVik.Helpers.GallaVikPreferences.GetGame_PlaceBaseUrl() + Helpers.Domain.GetGame;

            // Yields first so the rest, including the loading dialog, runs after the caller has
            // resumed rather than inside the constructor.
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);

            if (Helpers.Utility.IsInternetConnected())
            {
                ListgamebaseUrl = await GallaVik.ApiHandler.RestApi.Instance.GetAsyncData_GetApi<List<GameBaseUrlResponce>>(new Get_API_Url().Place_Gamejson(_baseUrl), false, null, ListgamebaseUrl);

                // The crossword tile is hidden only when both preference flags are set, and only
                // on the online path.
                if (GallaVikPreferences.GetIsResident() && GallaVikPreferences.GetIsSunrise())
                {
                    crosswordPuzzle.IsVisible = false;
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
            }

            // The dialog is hidden after either branch. The catch also hides it, so a failed
            // request does not leave the loading mask up.
            UserDialogs.Instance.HideHud();
        }
        catch (Exception)
        {
            UserDialogs.Instance.HideHud();

        }

    }
    void Game_Click(System.Object sender, System.EventArgs args)
    {

        GameBaseUrlResponce Nickgamebaseurl = new GameBaseUrlResponce();
        // An empty list means the fetch has not finished or returned nothing, so the connection
        // notice is shown.
        if (ListgamebaseUrl.Count > 0)
        {
            // The tile name comes from the tap gesture's parameter. A parameter that is not a
            // string gives null, which matches no case.
            string GameStatus = ((TappedEventArgs)args).Parameter as string;

            switch (GameStatus)
            {
                case "puzzle":

                    // Names are lowercased before comparing. SingleOrDefault gives null when no
                    // entry matches, which leads to the toast, and throws if more than one entry
                    // matches.
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "puzzle").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null)
                    {
                        PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmilePuzzle));

                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    }

                    break;
                case "crossword":
                    // The server name for this game is "cross", not "crossword". The other cases
                    // also show the connection notice when their name is missing from the list.
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "cross").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmileCrossWord)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    break;
                case "bubble":
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "bubble").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmileBubble)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    break;
                case "sudoku":
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "sudoku").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmileSudoku)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    break;
                case "solitaire":
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "solitaire").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmileSolitaire)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    break;
                case "balloon":
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "balloon").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmileBalloonGame)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    break;
                // The tap parameter "2048Game" maps to the server name "2048".
                case "2048Game":
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "2048").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.Smile2048Game)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    break;
                case "tictactoe":
                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "tictactoe").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmileTictactoeGame)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);

                    break;
                case "card":

                    Nickgamebaseurl = ListgamebaseUrl.Where<GameBaseUrlResponce>(x => x.name.ToLower() == "card").SingleOrDefault<GameBaseUrlResponce>();
                    if (Nickgamebaseurl != null) PageNavigator(new SmileGamePage(Nickgamebaseurl.url, AppResource.SmileCardGame)); else DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
                    break;
                // Unrecognised tile parameters do nothing.
                default:
                    break;

            }
        }
        else
        {
            DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
        }
    }
    protected override bool OnBackButtonPressed()
    {
        // Assumes this page's parent is a NavigationPage that is itself the Detail of a
        // FlyoutPage.
        var parent = (FlyoutPage)Parent.Parent; //super DANGer cast
        parent.Detail = new NavigationPage(new Home())
        {
            BarBackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.BaseColor),
            HeightRequest = 50,
        };
        // Returning true marks the back press as handled, so the default pop of this page does not
        // also happen.
        return true;
    }
    /// <summary>
    /// Async void lets the synchronous click handler start navigation without awaiting it.
    /// </summary>
    private async void PageNavigator(Page page)
    {
        await Navigation.PushAsync(page);
    }
}
