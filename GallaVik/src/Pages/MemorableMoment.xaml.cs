/*
 * Shows a resident's memorable-moment images as a paged grid. Pages of fifteen come from a REST
 * endpoint and are appended to one observable collection that the flow list view binds to. The
 * constructor wires the list's load-more command, pull-to-refresh, item tap and a tap-to-reload
 * "no records" panel, then requests the first page. Each load advances or resets the shared page
 * index, and empty pages and thrown errors step it back. Tapping an item opens a gallery over the
 * loaded images, starting at the tapped one.
 */
namespace GallaVik.Pages;

using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Application = Microsoft.Maui.Controls.Application;
using IView = Microsoft.Maui.IView;
using TextAlignment = Microsoft.Maui.TextAlignment;

public partial class MemorableMoment : ContentPage
{
    /// <summary>
    /// Holds the latest API response, which is also passed back into the GET call as its last
    /// argument.
    /// </summary>
    MemorableMomentModel _itemsList;
    public static List<MemorableMomentModel> ImageList = new List<MemorableMomentModel>();
    public static List<int> EmptyImagesTapped = new List<int>();
    string BaseUrl;
    /// <summary>
    /// Starts at 0, so the constructor's first LoadMoreImages call raises it to 1 before the first
    /// request.
    /// </summary>
    long _pageIndex;
    string _itemType = "image";
    long _count = 15;
    LoginDetailsModel LoginDetails;

    /// <summary>
    /// Bound to the grid. Every loaded page is appended here; only refresh and the OnAppearing
    /// reload clear it.
    /// </summary>
    ObservableCollection<MemorableMomentModel> SmileyImageGridList = new();
    StackLayout noRecordLayout;
    public ICommand LoadMoreCommand
    {
        get
        {
            // Created on first access and then reused, so the list view always holds the same
            // command instance.
            return loadMoreCommand ?? (loadMoreCommand = new Command(async () =>
            {
                await LoadMoreImages();
            }));
        }
    }

    Command loadMoreCommand;


    public MemorableMoment()
    {
        try
        {
            LoginDetails = GallaVikPreferences.GetLoginDetails();
            InitializeComponent();
            Title = App.MMTitle;
            HintSection.IsVisible = Constant.IsSunriseFamilyOrAdmin;
            _contentView.BackgroundColor = Colors.White;
            MemorableMomentListView.BackgroundColor = Colors.White;

            // Not awaited. LoadItems runs up to its first await, and the rest of the constructor
            // then builds the empty-state panel and hooks up the list.
            LoadMoreImages();
            noRecordLayout = new StackLayout() { IsVisible = false, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Vertical };
            var Image = new Image() { Source = "norecordfound.png" };
            var Label = new Label() { Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh, TextColor = Colors.Gray, HorizontalTextAlignment = TextAlignment.Center };
            Label.FontSize = Device.GetNamedSize(NamedSize.Medium, Label);
            MemorableMomentListView.FlowItemsSource = SmileyImageGridList;
            MemorableMomentListView.LoadMoreCommand = LoadMoreCommand;
            MemorableMomentListView.Refreshing += MemorableMomentListView_Refreshing;
            MemorableMomentListView.FlowColumnMinWidth = App.ScreenWidth / 3;
            MemorableMomentListView.FlowItemTapped += MemorableMomentListView_FlowItemTapped;
            // Tapping the empty-state panel resets paging to page 1 and requests it again.
            noRecordLayout.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { _pageIndex = 1; LoadItems(1, _count); }), NumberOfTapsRequired = 1 });
            noRecordLayout.Children.Add(Image);
            noRecordLayout.Children.Add(Label);
            mainLayout.Children.Add(noRecordLayout);
        }
        catch (Exception ex)
        {
            string message = ex.Message;
            UserDialogs.Instance.Alert(message, AppResource.Error, AppResource.OK);
        }
    }

    /// <summary>
    /// Increments first, then requests. LoadItems is async void, so this returns before the data
    /// arrives.
    /// </summary>
    public async Task LoadMoreImages()
    {
        _pageIndex++;
        LoadItems(_pageIndex, _count);
    }

    public async void LoadItems(long pageIndex, long count)
    {
        try
        {
            BaseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMemorableMoments;
            var header = GenricHeaderSetting.SetHeader();
            UserDialogs.Instance.ShowLoading(AppResource.LoadingImages, MaskType.None);
            int ResidentId = LoginDetails.ResidentId;
            // Admins see the moments of the resident chosen in the admin menu instead of their
            // own.
            if (GallaVikPreferences.GetIsAdmin())
                ResidentId = AdminMemorableMomentsMenu.SelectedResidentId;
            _itemsList = await RestApi.Instance.GetAsyncData_GetApi<MemorableMomentModel>
            (
                new Get_API_Url().GetMemorableMoments(BaseUrl, ResidentId, _itemType, pageIndex, count), true, header, _itemsList
            );

            // Accepts either the literal "Success" or the localized success text.
            if (_itemsList.Status == "Success" || _itemsList.Status == AppResource.Success)
            {
                GallaVikPreferences.SetCDNUrl(_itemsList.BaseUrl);
                if (_itemsList.MemorableMoments.Count > 0)
                {
                    SetSmilyListGridItems(_itemsList.MemorableMoments);

                    if (SmileyImageGridList != null && SmileyImageGridList.Count > 0)
                    {
                        MemorableMomentListView.IsVisible = true;
                        noRecordLayout.IsVisible = false;
                    }
                }
                else
                {
                    // The empty panel appears only when nothing is loaded yet and this was page 1.
                    // An empty later page just stops the grid from growing.
                    if (SmileyImageGridList.Count == 0 && pageIndex == 1)
                    {
                        MemorableMomentListView.IsVisible = false;
                        noRecordLayout.IsVisible = true;
                    }
                    // Steps the index back so the same page is asked for next time. For example,
                    // if page 3 comes back empty, _pageIndex returns to 2 and the next load-more
                    // requests page 3 again.
                    _pageIndex--;
                }
            }
            else
            {
                if (SmileyImageGridList.Count == 0 && pageIndex == 1)
                {
                    MemorableMomentListView.IsVisible = false;
                    noRecordLayout.IsVisible = true;
                }
                // A non-success status is shown to the user as a toast. The page index is not
                // stepped back here.
                DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast(_itemsList.Status);
            }
            UserDialogs.Instance.HideHud();
        }
        catch (Exception e)
        {
            UserDialogs.Instance.HideHud();
            if (SmileyImageGridList.Count == 0 && pageIndex == 1 && noRecordLayout != null)
            {
                MemorableMomentListView.IsVisible = false;
                noRecordLayout.IsVisible = true;
            }
            // A thrown error also steps the index back, so the failed page is retried on the next
            // load-more.
            _pageIndex--;
            UserDialogs.Instance.Alert(e.Message, AppResource.Error, AppResource.OK);
        }
    }

    private void SetSmilyListGridItems(IList<MemorableMomentModel> BBSearchLists)
    {
        foreach (var item in BBSearchLists)
        {
            // Items are changed in place before being added: an empty title gets a placeholder.
            item.Title = string.IsNullOrEmpty(item.Title) ? AppResource.NoTitle : item.Title;
            // The grid thumbnail is the preview URL prefix followed by the item's file name.
            item.ImageFile = DomainUrl.PreviewImageUrl() + item.Name;
            SmileyImageGridList.Add(item);
        }
    }
    private void MemorableMomentListView_Refreshing(object sender, EventArgs e)
    {
        _pageIndex = 1;
        SmileyImageGridList.Clear();
        LoadItems(1, _count);
        // Cleared right away, while the reload is still running, because LoadItems is not awaited.
        MemorableMomentListView.IsRefreshing = false;
    }
    private void MemorableMomentListView_FlowItemTapped(object sender, ItemTappedEventArgs e)
    {
        var SelectedImage = e.Item as MemorableMomentModel;
        // Builds a separate list for the gallery with full attachment URLs, in the same order as
        // the grid.
        var SmilyListAttachments = SmileyImageGridList.Select(x => new MemorableMomentModel() { Attachment = DomainUrl.Attachment() + x.Name, Title = x.Title, Id = x.Id, ExpiryDate = x.ExpiryDate }).ToList();
        var SameAttachment = SmilyListAttachments.Where(x => x.Id == SelectedImage.Id).FirstOrDefault().Attachment;
        // The start index is found by matching the attachment URL. If two items share a file name,
        // the first match wins.
        var SelectedImageIndex = SmilyListAttachments.Select(x => x.Attachment).ToList().IndexOf(SameAttachment);
        var galleryTemplate = new GalleryTemplate(SmilyListAttachments, SelectedImageIndex, 0, true);
        App.Navigation.PushAsync(galleryTemplate);
    }
    protected override void OnAppearing()
    {
        // The static flag is cleared before reloading, so each time it is set the page reloads
        // exactly once from page 1.
        if (Constant.ReloadPage)
        {
            Constant.ReloadPage = false;
            SmileyImageGridList.Clear();
            _pageIndex = 1;
            LoadItems(1, _count);
        }
    }
}
