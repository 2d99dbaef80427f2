/*
 * Shows one resident's message thread grouped by day, with a bar for typing text and attaching
 * media, and lets the user post or delete messages. The constructor starts LoadItems without
 * awaiting it. LoadItems marks the thread read, fetches messages from one of two endpoints chosen
 * by GallaVikPreferences.GetIsSunrise(), and then rebuilds the whole layout and wires the attach
 * and send taps. Each picker method replaces the shared _mediainBase64List, and PostMessgaes sends
 * that list together with the editor text and the extension held in FileExtension. Rows selected
 * for deletion live in the static listitemTapped, which both PostMessgaes and the delete handler
 * clear when they finish.
 */
using CommunityToolkit.Maui.Views;
using Controls.UserDialogs.Maui;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using GallaVik.ApiHandler;
using GallaVik.CustomeLayout;
using GallaVik.DependancyService;
using GallaVik.GenricMethod;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GallaVik.Pages;

public partial class Message : ContentPage
{
    #region PROPERTIES
    /// <summary>
    /// Reassigned before each call to point at the endpoint for that call, so its value is only
    /// meaningful just after it is set.
    /// </summary>
    private string _baseUrl;
    /// <summary>
    /// Read once in the constructor; its UserId and ResidentId go into every fetch, post and delete
    /// request.
    /// </summary>
    private LoginDetailsModel _loginDetails;
    /// <summary>
    /// Keeps the last wrapped message reply and is passed back into GetWithGenericWrapper as its
    /// fallback argument. It is only assigned in the branch where GetIsSunrise() is true.
    /// </summary>
    private GenericWrapper<MessagesModel> response;
    /// <summary>
    /// Holds the message list that is actually shown. The non-Sunrise branch fetches it directly,
    /// and the Sunrise branch copies it out of response.Result.Result.
    /// </summary>
    private MessagesModel _objMessagesModel;
    private LoginModel? _objLoginModel = new LoginModel();
    private GenericWrapper<MessageResponseModel> _objMessageResponseModel;
    private MessageRequestModel _objMessageRequestModel = new MessageRequestModel();
    /// <summary>
    /// One instance is reused across posts, so a field set by an earlier post, such as the
    /// Sunrise-only ModuleId, stays set on later posts.
    /// </summary>
    private MessagePostResquestModel _objMessagePostResquestModel = new MessagePostResquestModel();
    /// <summary>
    /// Pending attachments as base64 strings. Each picker replaces the whole list rather than
    /// adding to it, so only the most recent selection is sent.
    /// </summary>
    private List<FileInput> _mediainBase64List;
    /// <summary>
    /// Created in LoadItems only when messages load, so it stays null until the first successful
    /// load.
    /// </summary>
    private Editor _messageEntry;
    private ListView listView;
    private Label lblImageCountInfo;
    /// <summary>
    /// Days in display order, each holding that day's messages. It is bound to listView as the
    /// ItemsSource.
    /// </summary>
    private ObservableCollection<Grouping<string, MessageModel>> _dategrouped;
    public ObservableCollection<Grouping<string, MessageModel>> dategrouped
    {
        get { return _dategrouped; }
        set
        {
            // Raises this page's own PropertyChanged event with the property name, after the new
            // collection has been stored.
            _dategrouped = value; if (PropertyChanged != null) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(dategrouped))); }
        }
    }

    /// <summary>
    /// Not read by the shown methods; SelectImage_Vedio declares its own local ext, which hides
    /// this field.
    /// </summary>
    private string ext = string.Empty;
    public event PropertyChangedEventHandler? PropertyChanged;

    #endregion

    #region PUBLIC VARIABLES

    /// <summary>
    /// Static, so it holds the Navigation of whichever Message page ran LoadItems most recently.
    /// </summary>
    public static INavigation _navigation;
    /// <summary>
    /// Maps a message key to whether that row is selected. The delete handler reads it, and both
    /// the send and delete paths empty it when they finish.
    /// </summary>
    public static Dictionary<int, bool> listitemTapped = new Dictionary<int, bool>();
    /// <summary>
    /// Replaced with a new item on every OnAppearing; it is static so code can reach it without a
    /// page reference.
    /// </summary>
    public static ToolbarItem listitemDeleted = new ToolbarItem();
    /// <summary>
    /// 0 selects the messages title in the constructor; any other value selects the community
    /// title.
    /// </summary>
    public int _pagename;
    /// <summary>
    /// Receives the result of the mark-read call in LoadItems; no shown code reads it afterwards.
    /// </summary>
    private GenericWrapper<bool> notificationCountResponse;
    #endregion
    public Message(int pageName)
    {
        try
        {
            _pagename = pageName;
            // For example, pageName 0 with IsSunriseFamilyOrAdmin true gives AppResource.Messages,
            // and pageName 1 gives AppResource.CommunityCommunication whatever the flag.
            Title = pageName == 0 ? GallaVik.Helpers.Constant.IsSunriseFamilyOrAdmin ? AppResource.Messages : AppResource.SmileMessages : AppResource.CommunityCommunication;
            // LoadItems overwrites this URL before any request is made.
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessage;
            _loginDetails = GallaVikPreferences.GetLoginDetails();
            // Must run before HintSection is touched, because the XAML-named elements are assigned
            // during InitializeComponent.
            InitializeComponent();
            if (GallaVik.Helpers.Constant.IsSunriseFamilyOrAdmin)
            {
                HintSection.IsVisible = true;
            }
            // Not awaited, because LoadItems is async void. The catch below therefore only sees
            // exceptions raised before LoadItems first awaits.
            LoadItems();
        }
        catch (Exception ex)
        {
            DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
        }
    }

    /// <summary>
    /// Replaces the flyout's detail with a fresh Home page inside a NavigationPage instead of
    /// popping this page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        try
        {
            var mainPage = ((FlyoutPage)Parent.Parent); // --> Casting Parent to its real type.
            mainPage.Detail = new NavigationPage(new Home())// --> Presenting your new view
            {
                BarBackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.BaseColor),
                HeightRequest = 50
            };
        }
        catch (Exception)
        {
        }

        // Returning true consumes the back press, even if the cast above throws and no navigation
        // happens.
        return true;
    }

    /// <summary>
    /// Builds a new delete toolbar item on every appearance and subscribes ListitemDeleted_Clicked
    /// to it. ToolbarItems is emptied here, and the item is not added to it here.
    /// </summary>
    protected override void OnAppearing()
    {
        ToolbarItem t = new ToolbarItem();
        t.IconImageSource = "deleteicon.png";
        t.Priority = 0;
        t.Order = ToolbarItemOrder.Primary;
        listitemDeleted = t;
        ToolbarItems.Clear();
        listitemDeleted.Clicked += ListitemDeleted_Clicked;
        if (Utility.IsIOS())
        {
            // On iOS the navigation bar is set to white; SelectImage switches it to black while
            // the picker is open and back again afterwards.
            DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
        }
    }

    /// <summary>
    /// Rebuilds the page from scratch on every call, which is why the post and delete paths call it
    /// again after a success. The mark-read request runs first and its result does not gate the
    /// fetch.
    /// </summary>
    public async void LoadItems()
    {
        try
        {
            _navigation = Navigation;
            // Clearing first keeps repeated reloads from stacking a second list and label under
            // the first.
            mainLayout.Children.Clear();
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.MarkReadByNonSunriseFamily;
            _objLoginModel = GallaVikPreferences.GetOriginalLoginDetails();
            var url = new Get_API_Url().MarkReadByNonSunriseFamily(_baseUrl, GallaVikPreferences.GetResidentOrDivisionId(), _objLoginModel.UserId);
            notificationCountResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<bool>>(url, true, GenricHeaderSetting.SetHeader(), notificationCountResponse);

            // The Sunrise path uses the GetMessages endpoint and a paged, wrapped reply. The other
            // path uses GetMessage and a bare MessagesModel.
            _baseUrl = GallaVikPreferences.GetBaseUrl() + (GallaVikPreferences.GetIsSunrise() ? Domain.GetMessages : Domain.GetMessage);
            await Task.Yield();
            var header = GenricHeaderSetting.SetHeader();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.None);
            if (GallaVikPreferences.GetIsSunrise())
            {
                // The trailing fixed arguments are passed through unchanged to GetMessagesUpdated.
                response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<MessagesModel>>(
              new Get_API_Url().GetMessagesUpdated(_baseUrl, _loginDetails.ResidentId, 1, 0, 1000), true, header, response);
            }
            else
            {
                _objMessagesModel = await RestApi.Instance.GetWithGenericWrapper<MessagesModel>(
               new Get_API_Url().GetMessages(_baseUrl, _loginDetails.ResidentId), true, header, _objMessagesModel);
            }

            // In the non-Sunrise path response is never assigned in the shown code, so the second
            // clause decides. That clause reads _objMessagesModel.Messages, so it depends on
            // _objMessagesModel being non-null.
            if (response != null && response.StatusCode == GenericCodes.Success ||
                (!GallaVikPreferences.GetIsSunrise() && _objMessagesModel.Messages != null))
            {
                if (GallaVikPreferences.GetIsSunrise())
                {
                    _objMessagesModel = response.Result.Result;
                    // Stores the base URL that came with the reply through SetCDNUrl before the
                    // messages are processed.
                    GallaVikPreferences.SetCDNUrl(response.Result.BaseUrl);
                }
                foreach (var dt in _objMessagesModel.Messages)
                {
                    //ADD ATTACHMENT URL
                    dt.CommincationUser.AbsoluteProfilePath = DomainUrl.Attachment() + dt.CommincationUser.ProfilePath;
                    // Dates are compared as dd/MM/yyyy strings. For example, a message stamped
                    // yesterday at 23:50 matches DateTime.Today.AddDays(-1) and gets the Yesterday
                    // header, while one from three days ago gets Utility.FormattedDateWithDay.
                    if (dt.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                        dt.HeaderDateFormat = AppResource.Today;
                    else if (dt.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                        dt.HeaderDateFormat = AppResource.Yesterday;
                    else
                        dt.HeaderDateFormat = Utility.FormattedDateWithDay(dt.TimeStamp);
                }
                // Messages are sorted oldest first before grouping. LINQ GroupBy keeps the order
                // in which each key first appears, so day groups and the messages inside them both
                // run oldest to newest.
                var cc = _objMessagesModel.Messages.OrderBy(x => x.TimeStamp).GroupBy(datedata => datedata.HeaderDateFormat, (key, datedatagroup) => new Grouping<string, MessageModel>(key.ToString(), datedatagroup));
                dategrouped = new ObservableCollection<Grouping<string, MessageModel>>(cc);
            }


            // Repeats the success test above, so the input bar is built only when a message list
            // was obtained.
            if (response != null && response.StatusCode == GenericCodes.Success ||
                (!GallaVikPreferences.GetIsSunrise() && _objMessagesModel.Messages != null))
            {
                //IF message list contains data build list view
                lblImageCountInfo = new Label
                {
                    Text = AppResource.ImageSelectCountMessage,
                    BackgroundColor = Color.FromArgb("#edc0d1"),
                    TextColor = Colors.Gray,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    IsVisible = false
                };
                listView = new ListView
                {
                    BackgroundColor = Colors.White,
                    ItemsSource = dategrouped,
                    IsGroupingEnabled = true,
                    GroupHeaderTemplate = new DataTemplate(() =>
                    {
                        return new MessageHeaderCell();
                    }),
                    HasUnevenRows = true,
                    SeparatorVisibility = SeparatorVisibility.None,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        return new MessageTemplate();
                    }),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                var atchIcon = new Image
                {
                    Source = "attachment.png",
                    Margin = new Thickness(5, 0, 5, 0),
                    HeightRequest = 35,
                    WidthRequest = 35
                };
                sendLayout.BackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.MessageBackgroundColor);
                _messageEntry = new Editor
                {
                    PlaceholderColor = Colors.Black,
                    WidthRequest = App.ScreenWidth - 87,
                    TextColor = Colors.Black,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    IsEnabled = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.MessageBackgroundColor),
                    Placeholder = AppResource.TypeMessage
                };
                var sendIcon = new Image
                {
                    Source = "send.png",
                    HeightRequest = 35,
                    WidthRequest = 35,
                    Margin = new Thickness(0, 0, 7, 0),
                    IsVisible = true
                };

                //if messages recived then scroll list
                if (_objMessagesModel.Messages.Count > 0)
                {
                    // The newest message, taken by its timestamp, is the scroll target so the view
                    // opens at the bottom of the thread.
                    var scrollVal = _objMessagesModel.Messages.OrderByDescending(x => x.TimeStamp).FirstOrDefault();
                    // Posted to the main thread so the scroll is queued after the list is added to
                    // mainLayout below.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            if (GallaVik.Helpers.Utility.IsIOS())
                            {
                                // iOS scrolls with animation, waits 500 ms, then scrolls again.
                                // Other platforms scroll once without animation. Any exception in
                                // either path is swallowed.
                                listView.ScrollTo(scrollVal, ScrollToPosition.End, true);

                                await Task.Delay(500);
                                listView.ScrollTo(scrollVal, ScrollToPosition.End, true);
                            }
                            else
                            {
                                listView.ScrollTo(scrollVal, ScrollToPosition.End, false);
                            }

                        }
                        catch (Exception) { }
                    });
                }

                mainLayout.Children.Add(listView);

                mainLayout.Children.Add(lblImageCountInfo);

                // Users who are not family users always get the input bar. Family users get it
                // only when UserPermission exists and CanAdd is true. Otherwise sendLayout is left
                // as it was, and none of the send controls built above are shown.
                if (!Helpers.GallaVikPreferences.GetIsFamilyUser() ||
                    (Helpers.GallaVikPreferences.GetLoginDetails().UserPermission != null && Helpers.GallaVikPreferences.GetLoginDetails().UserPermission.CanAdd))
                {
                    sendLayout.Children.Clear();
                    sendLayout.Children.Add(atchIcon);
                    sendLayout.Children.Add(_messageEntry);
                    sendLayout.Children.Add(sendIcon);
                }

                if (GallaVik.Helpers.Utility.IsAndroid())
                {
                    var attachclick = new TapGestureRecognizer();
                    attachclick.Tapped += async (s, e) =>
                    {
                        // Android offers image, video, file and camera. Video goes through
                        // SelectVedio and file through GetFileStreamAsync.
                        UserDialogs.Instance.ActionSheet(new ActionSheetConfig().SetTitle(AppResource.ChooseMediaType).Add(AppResource.Image, () => SelectImage(), null).Add(AppResource.Video, () => SelectVedio(), null).Add(AppResource.File, () => GetFileStreamAsync(), null).Add(AppResource.Camera, () => CameraButton_Clicked(), null));
                    };
                    atchIcon.GestureRecognizers.Add(attachclick);

                }
                else
                {
                    var attachclick = new TapGestureRecognizer();
                    attachclick.Tapped += async (s, e) =>
                    {
                        // Other platforms offer no file option, and their video choice uses the
                        // combined image-or-video picker.
                        UserDialogs.Instance.ActionSheet(new ActionSheetConfig().SetTitle(AppResource.ChooseMediaType).Add(AppResource.Video, () => SelectImage_Vedio(), null).Add(AppResource.Image, () => SelectImage(), null).Add(AppResource.Camera, () => CameraButton_Clicked(), null));
                    };
                    atchIcon.GestureRecognizers.Add(attachclick);
                }
                var sendclick = new TapGestureRecognizer();
                sendclick.Tapped += async (s, e) =>
                {
                    // Not awaited, so the tap handler returns at once and any error handling
                    // happens inside PostMessgaes.
                    PostMessgaes();
                };
                sendIcon.GestureRecognizers.Add(sendclick);
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
            else
            {
                // No list is built in this branch, and mainLayout stays empty after the clear at
                // the top.
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }

        }
        catch (Exception ex)
        {
            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
        }
    }

    /// <summary>
    /// The picker call sits outside the try block, so only the conversion and the toasts are
    /// covered by the catch.
    /// </summary>
    public async void SelectVedio()
    {
        lblImageCountInfo.IsVisible = false;

        var stream = await DependencyService.Get<IPicturePicker>().GetVideoStreamAsync();
        try
        {
            if (stream != null)
            {
                _mediainBase64List = new List<FileInput>();
                // The whole video is read and base64-encoded in memory before it is stored.
                _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(stream), Extension = ".mp4" });
                // Also records .mp4 in the shared FileExtension, which PostMessgaes copies into
                // the request's FileExtension.
                FileExtension.SetFileExtension(".mp4");
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
            }
        } catch (Exception ex) { }

    }

    /// <summary>
    /// Hides the image count and opens the VoiceRecorder popup, animated, through the Mopups
    /// service.
    /// </summary>
    public async void Audio()
    {
        lblImageCountInfo.IsVisible = false;
        var voiceRecorder = new VoiceRecorder();
        await MopupService.Instance.PushAsync(voiceRecorder, true);
    }


    public async void SelectImage_Vedio()
    {
        lblImageCountInfo.IsVisible = false;
        var stream = await DependencyService.Get<IPicturePicker>().GetImageVedioStreamAsync();
        try
        {
            if (stream != null)
            {
                // Uses whatever extension FileExtension currently holds; this method does not set
                // it.
                var ext = FileExtension.GetExtension();
                _mediainBase64List = new List<FileInput>();
                _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(stream), Extension = ext });
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
            }
        } catch (Exception ex) { }
    }

    /// <summary>
    /// Lets the user pick several photos, and each one is stored with a .png extension.
    /// FileExtension is not updated here, so the post uses its current value or falls back to .png.
    /// </summary>
    public async void SelectImage()
    {
        try
        {
            lblImageCountInfo.IsVisible = false;
            if (Utility.IsIOS())
            {

                // The bar is switched to black only while the iOS picker is open and is set back
                // to white after the result is handled.
                DependencyService.Get<INavigationBarColorChanger>().changeColor("black");
                var file = await SyroNex.MediaPlugin.Media.Current.PickPhotosAsync();
                if (file.Any())
                {
                    _mediainBase64List = new List<FileInput>();
                    foreach (var f in file)
                    {
                        _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(f.GetStream()), Extension = ".png" });
                    }
                    // Fills the {count} placeholder. For example, picking three photos gives the
                    // list a Count of 3, and "{count}" becomes "3".
                    lblImageCountInfo.Text = AppResource.ImageSelectCountMessage.Replace("{count}", _mediainBase64List.Count.ToString());
                    lblImageCountInfo.IsVisible = true;
                    DependencyService.Get<IToast>().ShowToast(_mediainBase64List.Count.ToString() + " " + AppResource.FilesSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
                DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
            }
            else
            {
                // On non-iOS platforms the photos are scaled to Medium size with quality 70 and
                // their metadata dropped before being encoded.
                var file = await Plugin.Media.CrossMedia.Current.PickPhotosAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    SaveMetaData = false,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    CompressionQuality = 70
                });

                if (file.Any())
                {
                    _mediainBase64List = new List<FileInput>();
                    foreach (var f in file)
                    {
                        _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(f.GetStream()), Extension = ".png" });
                    }
                    lblImageCountInfo.Text = AppResource.ImageSelectCountMessage.Replace("{count}", _mediainBase64List.Count.ToString());
                    lblImageCountInfo.IsVisible = true;
                    DependencyService.Get<IToast>().ShowToast(_mediainBase64List.Count.ToString() + " " + AppResource.FilesSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }


        }
        catch (Exception ex) { }
    }


    private async void CameraButton_Clicked()
    {
        try
        {
            lblImageCountInfo.IsVisible = false;
            // When the permission check returns false, no camera is opened and a storage warning
            // toast is shown instead.
            if (await Utility.CheckCameraAndStoragePermissionOnlyForAndroid())
            {
                // Uses a fixed folder and file name for the photo, with the same Medium size and
                // quality 70 used by the gallery path.
                var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    Directory = "GallaVik",
                    Name = "test.jpg",
                    SaveMetaData = false,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    CompressionQuality = 70
                });

                if (file != null)
                {
                    _mediainBase64List = new List<FileInput>();
                    // Android encodes the raw stream. Other platforms encode the stream returned
                    // by GetStreamWithImageRotatedForExternalStorage.
                    _mediainBase64List.Add(new FileInput { File = Utility.IsAndroid() ? Settings.Convertbase64(file.GetStream()) : Settings.Convertbase64(file.GetStreamWithImageRotatedForExternalStorage()), Extension = ".png" });
                    DependencyService.Get<IToast>().ShowToast(AppResource.ImageSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.AllowStorageWarning);
            }

        }
        catch (Exception ex) { }
    }

    /// <summary>
    /// Posts the typed text and pending attachments, notifies admin devices on success, and reloads
    /// the thread. The outcome decides whether the finally block keeps the draft.
    /// </summary>
    public async void PostMessgaes()
    {
        var failed = false;
        // Captured before anything clears the editor, so the catch can restore exactly what was
        // typed.
        var typed = _messageEntry?.Text;
        try
        {
            lblImageCountInfo.IsVisible = false;
            // The || short-circuits, so when attachments exist the text is not trimmed or checked.
            // If both are empty nothing is sent, but the finally block still clears selections and
            // the draft.
            if ((_mediainBase64List != null && _mediainBase64List.Any()) || !string.IsNullOrEmpty(_messageEntry.Text.Trim()))
            {
                UserDialogs.Instance.ShowLoading(null);
                _baseUrl = GallaVikPreferences.GetBaseUrl() + (GallaVikPreferences.GetIsSunrise() ? Domain.PostSunriseAdminMessages : Domain.PostMessage);
                _objMessagePostResquestModel.UserId = _loginDetails.UserId;
                _objMessagePostResquestModel.ResidentId = _loginDetails.ResidentId;
                _objMessagePostResquestModel.MessageContent = _messageEntry.Text;
                _objMessagePostResquestModel.Files = _mediainBase64List;
                _objMessagePostResquestModel.FileExtension = FileExtension.GetExtension();
                // Falls back to .png when no picker has set an extension.
                if (_objMessagePostResquestModel.FileExtension == null)
                {
                    _objMessagePostResquestModel.FileExtension = ".png";
                }
                // Only the Sunrise endpoint gets these routing fields: module 1, the
                // non-Sunrise-family role id, the key F2C, and a one-element array holding this
                // resident.
                if (GallaVikPreferences.GetIsSunrise())
                {
                    _objMessagePostResquestModel.ModuleId = 1;
                    _objMessagePostResquestModel.RoleId = GenericCodes.RoleIdForNonSunriseFamily;
                    _objMessagePostResquestModel.ModuleKey = "F2C";
                    _objMessagePostResquestModel.SelectedResidents = new int[] { _loginDetails.ResidentId };
                }
                var header = GenricHeaderSetting.SetHeader();
                // The text is already copied into the request model, so the editor is emptied
                // before the network call. If the post fails the catch puts it back.
                _messageEntry.Text = string.Empty;
                await Task.Yield();
                // A failed call hands back null rather than an earlier reply, so it lands in the catch.
                _objMessageResponseModel = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<MessageResponseModel>>(
               _baseUrl, true, header, JsonConvert.SerializeObject(_objMessagePostResquestModel), null);
                if (_objMessageResponseModel.StatusCode == GenericCodes.Success)
                {
                    _messageEntry.Text = string.Empty;
                    // Admin push notifications are sent only after the message itself succeeds and
                    // only when tokens are loaded in App.AdminMobileTokens.
                    if (App.AdminMobileTokens != null && App.AdminMobileTokens.Any())
                    {
                        GenericWrapper<string> resultNotification = new GenericWrapper<string>();
                        //FilterList based on Device Type
                        List<string> iOSTokens = App.AdminMobileTokens.Where(x => x.DeviceType.ToLower() == "ios").Select(x => x.Token).ToList();
                        List<string> androidTokens = App.AdminMobileTokens.Where(x => x.DeviceType.ToLower() == "android").Select(x => x.Token).ToList();
                        if (iOSTokens.Any())
                        {
                            NotificationRequestModel _objNotificationRequestModel = new NotificationRequestModel(App.AdminRegion)
                            {
                                Tokens = iOSTokens
                            };
                            _baseUrl = Domain.SendNotificationToIOS;
                            // The notification reply is stored, but no branch reads it, so a
                            // failed push does not change the toast or the reload.
                            resultNotification = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(
                                    _baseUrl, true, header, JsonConvert.SerializeObject(_objNotificationRequestModel), resultNotification);

                        }
                     

                        if (androidTokens.Any())
                        {


                            NotificationRequestModel _objNotificationRequestModel = new NotificationRequestModel(App.AdminRegion)
                            {
                                Tokens = androidTokens
                            };
                            _baseUrl = Domain.SendPushNotificationToANDROID;
                            resultNotification = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(
                                    _baseUrl, true, header, JsonConvert.SerializeObject(_objNotificationRequestModel), resultNotification);

                        }

                    }
                    Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                    // Shows the server's success message and then rebuilds the page so the new
                    // message appears.
                    DependencyService.Get<IToast>().ShowToast(_objMessageResponseModel.Result.Message);
                    LoadItems();
                }
                else
                {
                    // A non-success reply does not throw, so failed stays false and the finally
                    // block still discards the draft and attachments.
                    DependencyService.Get<IToast>().ShowToast(_objMessageResponseModel.DisplayMessage);
                }
            }
        }
        catch
        {
            // The typed text and the attachments stay for another try.
            failed = true;
            // Puts back the text captured before the post, because the editor was emptied before
            // the network call.
            _messageEntry.Text = typed;
            DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
        }
        finally
        {
            // Pending selections are dropped after every tap on send; attachments and typed text
            // unless the send threw.
            ToolbarItems.Clear();
            // Emptying the selection here means a send also cancels any rows marked for deletion.
            listitemTapped.Clear();
            if (!failed)
            {
                // Only a completed call, whether accepted or rejected by the server, discards the
                // attachments and text.
                _mediainBase64List = new List<FileInput>();
                _messageEntry.Text = "";
            }
            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
        }
    }


    /// <summary>
    /// Asks for confirmation, then sends the message keys to the delete endpoint and reloads on a
    /// true result. Every path empties the selection in the finally block.
    /// </summary>
    private async void ListitemDeleted_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Only keys flagged true count here, and this string only chooses the confirmation
            // wording. An empty result picks DeleteMessagesWarning.
            var selectedIds = string.Join(",", listitemTapped.Where(x => x.Value == true).Select(x => x.Key));
            var isConfirm = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
            {
                Message = string.IsNullOrEmpty(selectedIds) ? AppResource.DeleteMessagesWarning : AppResource.DeleteWithEnterpriseMessageWarning,
                OkText = AppResource.Delete,
                CancelText = AppResource.Cancel,
            });
            if (isConfirm)
            {
                UserDialogs.Instance.ShowLoading(null);
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.DeleteMessages;
                listView.BackgroundColor = Colors.White;
                var header = GenricHeaderSetting.SetHeader();
                bool result = false;

                // Every key in listitemTapped is sent, whatever its flag. For example, {12:true,
                // 15:false} gives "12" above and "12,15" here.
                var strMessages = string.Join(",", listitemTapped.Select(x => x.Key));
                result = await RestApi.Instance.GetAsyncData_GetApi<bool>(new Get_API_Url().DeleteMessageForFamilyUser(_baseUrl,
                    _loginDetails.UserId, strMessages), true, header, result);

                // A false result skips the reload and leaves the current list on screen.
                if (result)
                {
                    LoadItems();
                }
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
            else
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                listView.BackgroundColor = Colors.White;
                // On cancel, the row highlight reset is broadcast through MessagingCenter.
                ResetBackgroundColor();
            }

        }
        catch
        {
        }
        finally
        {
            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            ToolbarItems.Clear();
            listitemTapped.Clear();
        }
    }

    /// <summary>
    /// Reads one file from the platform picker and stores it as the only attachment, tagged with
    /// the extension currently held in FileExtension.
    /// </summary>
    public async void GetFileStreamAsync()
    {
        var stream = await DependencyService.Get<IPicturePicker>().GetFileStreamAsync();
        try
        {
            if (stream != null)
            {
                _mediainBase64List = new List<FileInput>();
                _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(stream), Extension = FileExtension.GetExtension() });
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
            }
        } catch (Exception ex) { }
    }


    /// <summary>
    /// Sends the ResetColor message with the string sender MessagePage and the argument White to
    /// whichever MessagingCenter subscribers match that sender type and name.
    /// </summary>
    public void ResetBackgroundColor() { MessagingCenter.Send("MessagePage", "ResetColor", "White"); }
}
