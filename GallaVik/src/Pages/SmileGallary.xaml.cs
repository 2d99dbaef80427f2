/*
 * Shows a paged image grid whose pages come from a web API, and opens a full-screen gallery when
 * an image is tapped. The constructor binds an observable collection to the grid and requests the
 * first page. LoadItems then picks one of three request shapes from the admin and Sunrise
 * preferences and appends the returned items through SetSmilyListGridItems. The shared _pageIndex
 * counter moves forward on each load-more, back again when a page comes back empty, and is reset
 * to 1 on pull-to-refresh or a flagged reappearance.
 */
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls.Xaml;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SmileGallary : ContentPage
{

    public static List<SmileGalleryModel> ImageList = new List<SmileGalleryModel>();
    public static List<int> EmptyimageTapped = new List<int>();
    string BaseUsrl;
    /// <summary>
    /// Last page number requested. It starts at 0, so the first LoadMoreImages call asks for page
    /// 1.
    /// </summary>
    private long _pageIndex;
    private GenericWrapper<SmileGalleryModel> response;
    private GenericWrapper<List<SmileGalleryModel>> smileResponse;
    private SmileGalleryModel _itemsList;
    private LoginDetailsModel LoginDetails;
    ObservableCollection<SmileGalleryModel> SmileyImageGridList;
    private StackLayout noRecordLayout;
    Command loadMoreCommand;
    private string _itemType = "image";
    /// <summary>
    /// Page size sent with every request.
    /// </summary>
    private long _count = 15;

    public ICommand LoadMoreCommand => loadMoreCommand ??= new Command(async () =>
    {
        await LoadMoreImages();
    });


    /// <summary>
    /// The isAdmin argument is not read here; admin behaviour is taken from GallaVikPreferences
    /// inside LoadItems instead.
    /// </summary>
    public SmileGallary(bool isAdmin = false)
    {
        Title = App.OurCommTitle;
        LoginDetails = GallaVikPreferences.GetLoginDetails();
        InitializeComponent();
        _contentView.BackgroundColor = Colors.White;
        SmileGallaryListView.BackgroundColor = Colors.White;

        // This must exist before LoadMoreImages runs, because SetSmilyListGridItems appends to it.
        SmileyImageGridList = new ObservableCollection<SmileGalleryModel>();

        LoadMoreImages();

        try
        {
            noRecordLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };

            Image imageview = new Image()
            {
                Source = "norecordfound.png"
            };

            Label NoRecordLabel = new Label
            {
                Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Center
            };
            NoRecordLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, NoRecordLabel);

            // Binding the observable collection means later Add and Clear calls update the grid
            // directly, with no rebinding.
            SmileGallaryListView.FlowItemsSource = SmileyImageGridList;

            SmileGallaryListView.LoadMoreCommand = LoadMoreCommand;

            SmileGallaryListView.Refreshing += SmileGallery_Refreshing;

            // The minimum column width is one third of the screen width, the same value
            // SetSmilyListGridItems gives each item as ImgHeight.
            SmileGallaryListView.FlowColumnMinWidth = App.ScreenWidth / 3;
            SmileGallaryListView.FlowItemTapped += SmileGallaryListView_FlowItemTapped;

            // Tapping the empty-state panel loads the next page again.
            noRecordLayout.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    await LoadMoreImages();
                }),
                NumberOfTapsRequired = 1
            });

            noRecordLayout.Children.Add(imageview);
            noRecordLayout.Children.Add(NoRecordLabel);
            mainLayout.Children.Add(noRecordLayout);
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Returning true consumes the back press, so the page navigates to Home instead of popping.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        try
        {
            Utility.PageNavigator(new Home());

        }
        catch (Exception ex)
        {

        }
        return true;
    }


    /// <summary>
    /// A reload happens only when Constant.ReloadPage is set. The flag is cleared first, so each
    /// request to reload is served once.
    /// </summary>
    protected override void OnAppearing()
    {
        if (Constant.ReloadPage)
        {
            Constant.ReloadPage = false;
            SmileyImageGridList.Clear();
            _pageIndex = 1;
            this.LoadItems(1, _count);
        }
    }

    /// <summary>
    /// LoadItems is async void, so this method returns before the fetch completes. _pageIndex is
    /// already advanced by then, and LoadItems undoes the step if the page turns out empty.
    /// </summary>
    public async Task LoadMoreImages()
    {
        _pageIndex = _pageIndex + 1;
        LoadItems(_pageIndex, _count);

    }

    public async void LoadItems(long pageIndex, long count)
    {
        try
        {
            // Rebuilt on every call, so a change to the admin preference picks the matching
            // endpoint on the next load.
            BaseUsrl = GallaVikPreferences.GetBaseUrl() + (GallaVikPreferences.GetIsAdmin() ? Domain.AdminSmileGallery : Domain.SmileGallay);
            var headers = GenricHeaderSetting.SetHeader();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);

            // Admins with the Sunrise flag get a wrapper whose Result carries both the list and a
            // CDN base URL. Other admins get a wrapper whose Result is the list itself. Non-admins
            // get a SmileGalleryModel filtered by facility, division and the "image" type.
            if (GallaVikPreferences.GetIsAdmin())
            {
                if (GallaVikPreferences.GetIsSunrise())
                {
                    response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<SmileGalleryModel>>(new Get_API_Url().GetSmileGallaryForAdmin(BaseUsrl, GallaVikPreferences.GetResidentOrDivisionId(), pageIndex, count), true, headers,
                        response);
                }
                else
                {
                    smileResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<SmileGalleryModel>>>(new Get_API_Url().GetSmileGallaryForAdmin(BaseUsrl, 
                        GallaVikPreferences.GetResidentOrDivisionId(), pageIndex, count), true, headers,
                          smileResponse);
                }
                
            }
            else
            {
                _itemsList = await RestApi.Instance.GetAsyncData_GetApi<SmileGalleryModel>
                (new Get_API_Url().GetSmileGallary(BaseUsrl, LoginDetails.FacilityId, _itemType, pageIndex, count, LoginDetails.DivisionId), true, headers, _itemsList);
            }


            if (GallaVikPreferences.GetIsAdmin())
            {
                if (response?.StatusCode == GenericCodes.Success || smileResponse?.StatusCode == GenericCodes.Success)
                {
                    // Both admin response shapes are put into one SmileGalleryModel so the rest of
                    // the code has a single shape to handle.
                    _itemsList = new SmileGalleryModel();
                    if (GallaVikPreferences.GetIsSunrise())
                    {
                        _itemsList.SmileGallery = response.Result.Result;
                        GallaVikPreferences.SetCDNUrl(response.Result.BaseUrl);
                    }
                    else
                    {
                        _itemsList.SmileGallery = smileResponse.Result;
                    }
                    
                    if (_itemsList != null && _itemsList.SmileGallery.Count > 0)
                    {
                        SetSmilyListGridItems(_itemsList.SmileGallery);
                        SmileGallaryListView.IsVisible = true;
                        noRecordLayout.IsVisible = false;
                    }
                    else
                    {
                        // An empty admin page steps the counter back, so the next load-more asks
                        // for the same page again instead of skipping ahead.
                        _pageIndex -= 1;
                    }
                }
                else
                {
                    await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
                }
            }
            else
            {
                if (_itemsList != null && _itemsList.SmileGallery.Any())
                {
                    if (GallaVikPreferences.GetIsSunrise())
                    {
                        GallaVikPreferences.SetCDNUrl(_itemsList.BaseUrl);
                    }
                    SetSmilyListGridItems(_itemsList.SmileGallery);
                    SmileGallaryListView.IsVisible = true;
                    noRecordLayout.IsVisible = false;
                }
                else if (_itemsList != null && !_itemsList.SmileGallery.Any() && pageIndex == 1)
                {
                    SmileGallaryListView.IsVisible = false;
                    noRecordLayout.IsVisible = true;
                }
                else if (_itemsList.Status != "Success")
                {
                    DependencyService.Get<IToast>().ShowToast(_itemsList.Status);
                    SmileGallaryListView.IsVisible = false;
                    noRecordLayout.IsVisible = true;
                }
                else
                {
                    _pageIndex -= 1;
                }
            }

            UserDialogs.Instance.HideHud();
        }
        catch (Exception ex)
        {
            // The loading overlay is also hidden on failure, so it cannot stay on screen.
            UserDialogs.Instance.HideHud();
        }
    }

    private void SmileGallaryListView_FlowItemTapped(object sender, Microsoft.Maui.Controls.ItemTappedEventArgs e)
    {
        var item = e.Item as SmileGalleryModel;

        // Builds the gallery list from every loaded item, not only the tapped one. Admin items use
        // Attachment and other items use Name, the same choice made in SetSmilyListGridItems.
        var itemSourceList = SmileyImageGridList.Select(x => new MemorableMomentModel()
        {
            Attachment = DomainUrl.Attachment() + (GallaVikPreferences.GetIsAdmin() ? x.Attachment : x.Name),
            Title = x.Title,
            Id = x.Id
        }).ToList();

        var tappedItem = itemSourceList.FirstOrDefault(x => x.Id.Equals(item.Id)).Attachment;

        // The start index is the first entry whose URL matches the tapped item's URL, so duplicate
        // URLs open at the earliest copy.
        var tappedindex = itemSourceList.Select(a => a.Attachment).ToList().IndexOf(tappedItem);
        GalleryTemplate ms = new GalleryTemplate(itemSourceList, tappedindex, 1, false);

        App.Navigation.PushAsync(ms);
    }

    /// <summary>
    /// Fills in display fields and appends each item to the bound collection. For example, a screen
    /// width of 360 gives ImgHeight 120, and that height goes into the image URL so the server
    /// returns a thumbnail of that size.
    /// </summary>
    private void SetSmilyListGridItems
      (IList<SmileGalleryModel> BBSearchLists)
    {
        foreach (var item in BBSearchLists)
        {
            item.Title = string.IsNullOrEmpty(item.Title) ? AppResource.NoTitle : item.Title;
            item.ImgHeight = App.ScreenWidth / 3;
            item.ImageFile = DomainUrl.GallaryImageUrlByHeight(item.ImgHeight.ToString()) + (GallaVikPreferences.GetIsAdmin() ? item.Attachment : item.Name);
            SmileyImageGridList.Add(item);
        }
    }

    /// <summary>
    /// Clears the grid and reloads from page 1. IsRefreshing is cleared at once because LoadItems
    /// is not awaited; the loading overlay shows progress instead.
    /// </summary>
    void SmileGallery_Refreshing(object sender, EventArgs e)
    {
        SmileyImageGridList.Clear();
        _pageIndex = 1;
        this.LoadItems(1, _count);
        SmileGallaryListView.IsRefreshing = false;
    }
}
