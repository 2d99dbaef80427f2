/*
 * Fetches the list of tour places from the server, numbers the entries and binds them to the list
 * view. Tapping an entry opens SmileVirtualTour with that entry's coordinates and name. The load
 * is started from the constructor and not awaited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages;

public partial class SmileVirtualTourList : ContentPage
{
    /// <summary>
    /// Because this list is static, every instance shares the most recently fetched list, and each
    /// load replaces it.
    /// </summary>
    public static List<VirtualtourResponce> virtualList = new List<VirtualtourResponce>();

    /// <summary>
    /// This per-instance list is the one that is bound and searched on tap. Entries are only ever
    /// added to it.
    /// </summary>
    public List<VirtualtourResponce> virtualAddList = new List<VirtualtourResponce>();

    public SmileVirtualTourList()
    {
        base.Title = AppResource.VirtualTour;
        InitializeComponent();
        SetVirtualTourAsync();
    }

    protected override bool OnBackButtonPressed()
    {
        // The cast assumes the page sits two levels below a FlyoutPage. Back swaps the flyout
        // detail for a new Home page rather than popping.
        FlyoutPage flyoutPage = (FlyoutPage)base.Parent.Parent;
        NavigationPage navigationPage = new NavigationPage(new Home());
        navigationPage.BarBackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.BaseColor);
        navigationPage.HeightRequest = 50.0;
        flyoutPage.Detail = navigationPage;
        return true;
    }

    private async Task SetVirtualTourAsync()
    {
        try
        {
            string _baseUrl = GallaVikPreferences.GetGame_PlaceBaseUrl() + Domain.Getplaces;
            // Yielding lets the constructor return before the indicator is shown and the fetch
            // begins.
            await Task.Yield();
            global::Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading(AppResource.Loading, global::Controls.UserDialogs.Maui.MaskType.None);
            virtualList = await RestApi.Instance.GetAsyncData_GetApi(new Get_API_Url().Place_Gamejson(_baseUrl), false, null, virtualList);
            if (virtualList.Count > 0)
            {
                // Each Id is the item's 1-based position in the fetch, so the third item gets Id
                // 3. The tap handler looks items up by these Ids.
                int num = 0;
                foreach (VirtualtourResponce virtualItem in virtualList)
                {
                    num++;
                    virtualItem.Id = num;
                    virtualAddList.Add(virtualItem);
                }
                lstviewVirtualtour.ItemsSource = virtualAddList;
            }
            global::Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
        }
        catch (Exception)
        {
            global::Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
        }
    }

    private void imageClickevnt(object sender, EventArgs e)
    {
        try
        {
            // Parameter must be a boxed int. If no item has that Id, SingleOrDefault returns null,
            // the resulting exception is swallowed and the tap does nothing.
            int _id = (int)(e as TappedEventArgs).Parameter;
            VirtualtourResponce virtualtourResponce = virtualAddList.Where((VirtualtourResponce x) => x.Id == _id).SingleOrDefault();
            Navigation.PushAsync(new SmileVirtualTour(virtualtourResponce.lat, virtualtourResponce.lng, virtualtourResponce.name));
        }
        catch (Exception)
        {
        }
    }
}
