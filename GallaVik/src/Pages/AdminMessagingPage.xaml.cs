/*
 * Runs one admin messaging screen. It is either a conversation with one resident, or a new-message
 * view whose text and attachments go to residents chosen on another page. LoadItems fetches
 * messages from an endpoint picked by the Sunrise and staff preferences, labels each with Today,
 * Yesterday or a formatted date, groups them oldest first, and rebuilds the list and send bar from
 * scratch. The picker methods fill _mediainBase64List with base64 files. PostMessgaes sends these
 * with the typed text, may push notifications to the given device tokens, and reloads. The static
 * listitemTapped and the two static toolbar items carry the selected messages into delete, approve
 * and edit; delete, approve, post and reload all clear that selection afterward.
 */
using GallaVik.ApiHandler;
using GallaVik.ResponseModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System;
using System.Threading.Tasks;
using System.IO;
using GallaVik.Helpers;
using Newtonsoft.Json;
using Mopups.Services;
using GallaVik.CustomeLayout;
using System.Collections.Generic;
using GallaVik.Model;
using GallaVik.DependancyService;
using GallaVik.GenricMethod;
using Plugin.Media;
using Plugin.Media.Abstractions;
using GallaVik.Pages.Sunrise;
using SyroNex.MediaPlugin;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Xaml;

namespace GallaVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdminMessagingPage : ContentPage
    {
        /// <summary>
        /// Raised by the dategrouped setter. LoadItems assigns the collection straight to a newly
        /// built ListView, so new data reaches the screen through that rebuild, not through this
        /// event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When true, LoadItems skips the fetch and shows an empty list, and PostMessgaes takes
        /// recipients from a master page's selection instead of residentId.
        /// </summary>
        bool ShowNewPage;
        /// <summary>
        /// Read only on the new-message page, to choose between the Sunrise admin master pages and
        /// the resident directory master page as the source of recipients.
        /// </summary>
        bool FromSunriseAdmin;
        /// <summary>
        /// Day groups shown in the list, oldest day first. Each load replaces the whole collection
        /// rather than editing it in place.
        /// </summary>
        public ObservableCollection<Grouping<string, MessageModel>> dategrouped
        {
            get => _dategrouped;
            set
            {
                _dategrouped = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(dategrouped)));
            }
        }
        /// <summary>
        /// Result of the last fetch. It is reset to an empty wrapper before each request and handed
        /// to the request call along with the URL.
        /// </summary>
        private GenericWrapper<MessagesModel> response;
        string _baseUrl;
        LoginDetailsModel _loginDetails;
        /// <summary>
        /// Messages of the last load. EditMessage looks messages up here, and LoadItems checks its
        /// count to decide whether to scroll.
        /// </summary>
        MessagesModel _objMessagesModel;
        GenericWrapper<MessageResponseModel> _objMessageResponseModel;
        /// <summary>
        /// Created once and reused by every send, so each post overwrites its fields. RoleId,
        /// ModuleId and ModuleKey are set only on the Sunrise path.
        /// </summary>
        private DirectoryPostTwoWayMessageModel _objMessagePostResquestModel = new DirectoryPostTwoWayMessageModel();
        /// <summary>
        /// Pending attachments. Each picker replaces the list instead of appending to it, so only
        /// the last pick is sent. A send that does not throw resets it to empty.
        /// </summary>
        List<FileInput> _mediainBase64List;

        Editor _messageEntry;
        ObservableCollection<Grouping<string, MessageModel>> _dategrouped;
        /// <summary>
        /// Selected messages, keyed by message id. Because it is static, one selection is shared by
        /// every instance of this page. The bool value only matters for delete, where it splits the
        /// ids into two arrays.
        /// </summary>
        public static Dictionary<int, bool> listitemTapped = new Dictionary<int, bool>();
        /// <summary>
        /// Static delete and options buttons. OnAppearing replaces both with fresh instances and
        /// attaches this page's handlers. Finished actions empty ToolbarItems again.
        /// </summary>
        public static ToolbarItem listitemDeleted = new ToolbarItem();
        public static ToolbarItem optionsToolBarItem = new ToolbarItem();
        ListView listView;
        Label lblImageCountInfo;
        /// <summary>
        /// Static copy of this page's Navigation, refreshed at the start of each LoadItems.
        /// </summary>
        public static INavigation _navigation;
        /// <summary>
        /// Sent with pagecount in both fetch URLs, so a load asks for page 1 with a page size of
        /// 100.
        /// </summary>
        public int pagenumber = 1;
        public int pagecount = 100;
        public int _pagename;
        string ext = string.Empty;
        /// <summary>
        /// Resident of this conversation. It stays 0 when the page is built without user details.
        /// Used by the fetch, the mark-read call, approval and the single-recipient send.
        /// </summary>
        public int residentId;
        /// <summary>
        /// Device tokens to notify after a successful send. Null or empty skips the notification
        /// step.
        /// </summary>
        List<GetMobileTokens> tokenlist;
        /// <summary>
        /// Reply of the mark-read call. Once it holds a value, later LoadItems runs do not repeat
        /// the call.
        /// </summary>
        GenericWrapper<NotificationModel> notificationCountResponse;
        /// <summary>
        /// Chooses the module key and, on the new-message page from a Sunrise admin, which master
        /// page supplies the recipients.
        /// </summary>
        public bool HasResidentUsers;
        public string ModuleKey;
        /// <summary>
        /// Passed only into the iOS notification request; the Android request is built without it.
        /// </summary>
        public string Region;

        public AdminMessagingPage(Users userdetail, bool showNewPage = false, bool fromSunriseAdmin = false, List<GetMobileTokens> tokenList = null, string region = null)
        {
            // Every setup step sits in one try. Any exception ends in the connection-check toast,
            // and the steps after the failing one are skipped.
            try
            {
                Region = region;
                tokenlist = tokenList;
                FromSunriseAdmin = fromSunriseAdmin;
                ShowNewPage = showNewPage;
                // The new-message page gets a fixed title. A conversation shows the user's name,
                // and LoadItems later checks that name for a trailing parenthesis.
                if (ShowNewPage)
                {
                    Title = AppResource.SmileMessaging;
                }
                else
                {
                    Title = userdetail.Name;
                }

                HasResidentUsers = userdetail != null ? userdetail.IsResidentUserExists : false;
                if(userdetail != null)
                {
                    residentId = userdetail.Id;
                }

                // Selects the message module used by fetch, send and mark-read. For example,
                // IsResidentUserExists true gives r2c, while false or no user gives f2c.
                ModuleKey = HasResidentUsers ? "r2c" : "f2c";

                _loginDetails = GallaVikPreferences.GetLoginDetails();
                InitializeComponent();
                if (Constant.IsSunriseFamilyOrAdmin)
                {
                    HintSection.IsVisible = true;
                }

                // Removing the subscription for this sender string first keeps a single handler,
                // including one left by an earlier instance of this page. So one ReloadMessages
                // message causes one reload, even though OnAppearing subscribes again.
                MessagingCenter.Unsubscribe<string, string>("AdminMessagePage", "ReloadMessages");
                MessagingCenter.Subscribe<string, string>("AdminMessagePage", "ReloadMessages", (sender, arg) =>
                {
                    ReloadMessages();
                });
                // Not awaited. The constructor returns once LoadItems reaches its first await, and
                // the list fills in later.
                LoadItems();
            }
            catch (Exception e)
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Instead of popping, this swaps the detail of the flyout two parents up for a
                // fresh Home navigation page. If the parent chain is not a flyout, the cast throws
                // and is swallowed.
                var currFlyout = (FlyoutPage)Parent.Parent;
                currFlyout.Detail = new NavigationPage(new Home { })
                {
                    BarBackgroundColor = Color.FromArgb(Constant.BaseColor),
                    HeightRequest = 50
                };
            }
            catch (Exception ex)
            {
            }

            // Returning true in every case stops the system's own back handling.
            return true;
        }

        protected override void OnAppearing()
        {
            // Fresh toolbar items are made on each appearance and the toolbar is emptied. This
            // method never adds them to ToolbarItems. Handlers attached on an earlier appearance
            // stay on the discarded instances.
            listitemDeleted = new ToolbarItem()
            {
                IconImageSource = "deleteicon.png",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };

            optionsToolBarItem = new ToolbarItem()
            {
                IconImageSource = "optionsicon.png",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };
            ToolbarItems.Clear();
            MessagingCenter.Unsubscribe<string, string>("AdminMessagePage", "ReloadMessages");
            MessagingCenter.Subscribe<string, string>("AdminMessagePage", "ReloadMessages", (sender, arg) =>
            {
                ReloadMessages();
            });
            listitemDeleted.Clicked += ListitemDeleted_Clicked;
            optionsToolBarItem.Clicked += OptionsToolBarItem_Clicked;

            // The iOS navigation bar is set to white here. SelectImage turns it black while the
            // iOS picker is open and back to white afterward.
            if (Utility.IsIOS())
            {
                DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
            }
        }

        private async void LoadItems()
        {
            try
            {
                // Marks the conversation read before fetching, but only when the title ends with
                // ")" and no mark-read reply has been stored yet. After a stored reply, reloads
                // skip this step.
                if (Title.EndsWith(")") && notificationCountResponse == null)
                {
                    await ResetNotificationCount();
                }
                _navigation = Navigation;
                // Clearing first lets repeated loads replace the list instead of stacking another
                // one below it. The 80x1 image is added back as the first child each time.
                mainLayout.Children.Clear();
                var sendlayoutBreaker = new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 80,
                    HeightRequest = 1
                };
                mainLayout.Children.Add(sendlayoutBreaker);
                if (!ShowNewPage)
                {
                    // Endpoint choice: Sunrise staff use the staff messages path, other Sunrise
                    // users the messages path, and everyone else the admin messages path.
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + (GallaVikPreferences.GetIsSunrise() ? (GallaVikPreferences.GetIsStaff() ? Domain.GetStaffMessages : Domain.GetMessages) : Domain.GetAdminMessages);

                    // Yields back to the caller before the loading indicator and network work
                    // start, so the constructor or handler that called LoadItems can finish first.
                    await Task.Yield();
                    HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();
                    Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading(AppResource.Loading, Controls.UserDialogs.Maui.MaskType.None);
                    // Module matched by lower-cased abbreviation against r2c or f2c. Only the
                    // Sunrise request uses it; if none matches, Module.Id throws and the catch
                    // hides the loader.
                    var Module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals(ModuleKey)).FirstOrDefault();
                    response = new GenericWrapper<MessagesModel>();
                    if (GallaVikPreferences.GetIsSunrise())
                    {
                        // The Sunrise fetch is keyed by resident, module id and paging. The other
                        // fetch is keyed by resident, the logged-in user id and paging.
                        response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<MessagesModel>>(new Get_API_Url().GetMessagesUpdated(_baseUrl, residentId, Module.Id, pagenumber, pagecount), true, objHeaderModel, response);
                    }
                    else
                    {
                        response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<MessagesModel>>(new Get_API_Url().GetAdminMessages(_baseUrl, residentId, GallaVikPreferences.GetLoginDetails().UserId, pagenumber, pagecount), true, objHeaderModel, response);
                    }
                    if (response.StatusCode == GenericCodes.Success)
                    {
                        // Sunrise replies nest the messages one level deeper and carry a base URL,
                        // which is stored as the CDN URL. Other replies hold the messages
                        // directly.
                        if (GallaVikPreferences.GetIsSunrise())
                        {
                            _objMessagesModel = response.Result.Result;
                            GallaVikPreferences.SetCDNUrl(response.Result.BaseUrl);
                        }
                        else
                        {
                            _objMessagesModel = response.Result;
                        }

                        foreach (var message in _objMessagesModel.Messages)
                        {
                            // Server profile paths are relative, so the attachment domain is put
                            // in front of each one.
                            message.CommincationUser.AbsoluteProfilePath = DomainUrl.Attachment() + message.CommincationUser.ProfilePath;
                            // Dates are compared as day strings. For example, a message from 23:50
                            // the previous day matches the AddDays(-1) string and becomes
                            // Yesterday; anything older gets the formatted date with weekday.
                            if (message.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                            {
                                message.HeaderDateFormat = AppResource.Today;
                            }
                            else if (message.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                            {
                                message.HeaderDateFormat = AppResource.Yesterday;
                            }
                            else
                                message.HeaderDateFormat = Utility.FormattedDateWithDay(message.TimeStamp);
                        }

                        // Sorting before grouping keeps both groups and messages in time order,
                        // because GroupBy keeps the order of first appearance. For example, Mon
                        // 9:00, Tue 8:00 and Mon 10:00 become [Mon: 9:00, 10:00] then [Tue: 8:00].
                        var orderedList = _objMessagesModel.Messages.OrderBy(x => x.TimeStamp);
                        var datedatagrouped = orderedList.GroupBy(objMessageModel => objMessageModel.HeaderDateFormat);

                        var grouped = from datedatagroup in datedatagrouped
                                      select new Grouping<string, MessageModel>(datedatagroup.Key.ToString(), datedatagroup);
                        dategrouped = new ObservableCollection<Grouping<string, MessageModel>>(grouped);

                    }
                    else
                    {
                        Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                        // On failure, earlier data is kept if present; otherwise empty objects are
                        // made so the list and count check below still have something to use.
                        _objMessagesModel ??= new MessagesModel();
                        dategrouped ??= new ObservableCollection<Grouping<string, MessageModel>>();
                        await DisplayAlert(AppResource.Alert, response.DisplayMessage, GenericCodes.OkText);
                    }
                }
                else
                {
                    // The new-message page starts empty and never fetches.
                    _objMessagesModel = new MessagesModel();
                    dategrouped = new ObservableCollection<Grouping<string, MessageModel>>();
                }

                // Hidden until SelectImage puts the picked count into its text.
                lblImageCountInfo = new Label()
                {
                    Text = AppResource.ImageSelectCountMessage,
                    BackgroundColor = Color.FromArgb("#edc0d1"),
                    TextColor = Colors.Gray,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    IsVisible = false
                };

                listView = new ListView()
                {
                    BackgroundColor = Colors.White,
                    ItemsSource = dategrouped,
                    IsGroupingEnabled = true,
                    GroupHeaderTemplate = new DataTemplate(() =>
                    { return new MessageHeaderCell(); }),
                    HasUnevenRows = true,
                    SeparatorVisibility = SeparatorVisibility.None,
                    ItemTemplate = new DataTemplate(() => { return new CustomeLayout.AdminMessageTemplate(); }),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                var imgAttachmentTemp = new Image
                {
                    Source = "attachment.png",
                    Margin = new Thickness(5, 0, 5, 0),
                    HeightRequest = 35,
                    WidthRequest = 35
                };

                sendLayout.BackgroundColor = Color.FromArgb(Constant.MessageBackgroundColor);
                // The 87 points left over match the icons on either side: attachment 35 + 5 + 5
                // margin = 45, send 35 + 7 margin = 42, and 45 + 42 = 87.
                _messageEntry = new Editor
                {
                    PlaceholderColor = Colors.Black,
                    WidthRequest = App.ScreenWidth - 87,
                    TextColor = Colors.Black,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    IsEnabled = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromArgb(Constant.MessageBackgroundColor),
                    Placeholder = AppResource.TypeMessage,

                };
                var sendImageTemp = new Image
                {
                    Source = "send.png",
                    HeightRequest = 35,
                    WidthRequest = 35,
                    IsVisible = true,
                    Margin = new Thickness(0, 0, 7, 0)
                };
                // Scrolls to the newest message by timestamp. This is posted to the main thread
                // after the list is built, and any scroll exception is swallowed.
                if (_objMessagesModel.Messages.Count > 0)
                {
                    var scrollVal = _objMessagesModel.Messages.OrderByDescending(x => x.TimeStamp).FirstOrDefault();
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // iOS scrolls, waits 500 ms and scrolls again with animation. Android
                            // scrolls once without animation.
                            if (Utility.IsIOS())
                            {

                                listView.ScrollTo(scrollVal, ScrollToPosition.End, true);
                                await Task.Delay(500);
                                listView.ScrollTo(scrollVal, ScrollToPosition.End, true);
                            }
                            else
                            {
                                listView.ScrollTo(scrollVal, ScrollToPosition.End, false);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    });
                }
                mainLayout.Children.Add(listView);
                mainLayout.Children.Add(lblImageCountInfo);
                // Cleared before adding so a reload rebuilds the send bar rather than duplicating
                // its three controls.
                sendLayout.Children.Clear();
                sendLayout.Children.Add(imgAttachmentTemp);
                sendLayout.Children.Add(_messageEntry);
                sendLayout.Children.Add(sendImageTemp);
                // Android offers image, video, file and camera. iOS offers the combined
                // image-and-video picker, image and camera, but no file option.
                if (Utility.IsAndroid())
                {
                    var clickEvent = new TapGestureRecognizer();
                    clickEvent.Tapped += ((s, e) =>
                        {

                            Controls.UserDialogs.Maui.UserDialogs.Instance.ActionSheet(new Controls.UserDialogs.Maui.ActionSheetConfig()
                                .SetTitle(AppResource.ChooseMediaType)
                                .Add(AppResource.Image, () => SelectImage(), null)
                                .Add(AppResource.Video, () => SelectVedio(), null)
                                .Add(AppResource.File, () => GetFileStreamAsync(), null)
                                .Add(AppResource.Camera, () => CameraButton_Clicked(), null));
                        });
                    imgAttachmentTemp.GestureRecognizers.Add(clickEvent);
                }
                else
                {
                    var clickEventIOS = new TapGestureRecognizer();
                    clickEventIOS.Tapped += ((s, e) =>
                        {
                            Controls.UserDialogs.Maui.UserDialogs.Instance.ActionSheet(new Controls.UserDialogs.Maui.ActionSheetConfig()
                                .SetTitle(AppResource.ChooseMediaType)
                                .Add(AppResource.Video, () => SelectImage_Vedio(), null)
                                .Add(AppResource.Image, () => SelectImage(), null)
                                .Add(AppResource.Camera, () => CameraButton_Clicked(), null));
                        });
                    imgAttachmentTemp.GestureRecognizers.Add(clickEventIOS);
                }

                // The send icon's tap is the only route to PostMessgaes in this file.
                var PostnClick = new TapGestureRecognizer();
                PostnClick.Tapped += ((s, e) =>
                {
                    PostMessgaes();
                });
                sendImageTemp.GestureRecognizers.Add(PostnClick);
                // Reached on both the success and failure paths, so the loader shown above is
                // always dismissed once the layout is built.
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
            catch (Exception e)
            {
                // Any exception in the load, for example a missing module on the Sunrise path,
                // only hides the loader; the page keeps whatever layout it had built so far.
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }


        }

        /// <summary>
        /// To send vedios
        /// </summary>
        public async void SelectVedio()
        {
            // The count label is hidden because a video replaces any earlier image selection.
            lblImageCountInfo.IsVisible = false;
            var image = new Image();
            var result = await DependencyService.Get<IPicturePicker>().GetVideoStreamAsync();
            try
            {
                if (result != null)
                {
                    // Replaces the selection with one .mp4 entry and records .mp4 as the current
                    // extension in FileExtension.
                    _mediainBase64List = new List<FileInput>();
                    _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(result), Extension = ".mp4" });
                    FileExtension.SetFileExtension(".mp4");
                    DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// To send audio files
        /// </summary>
        public async void Audio()
        {
            lblImageCountInfo.IsVisible = false;
            // Opens the recorder popup with animation. Nothing in this method changes
            // _mediainBase64List.
            VoiceRecorder popupPage = new VoiceRecorder();
            await MopupService.Instance.PushAsync(popupPage, true);
        }

        /// <summary>
        /// To send image and videos together  in IOS
        /// </summary>
        public async void SelectImage_Vedio()
        {

            lblImageCountInfo.IsVisible = false;
            var image = new Image();
            var result = await DependencyService.Get<IPicturePicker>().GetImageVedioStreamAsync();
            try
            {
                if (result != null)
                {
                    // The extension is read from FileExtension rather than fixed, because this one
                    // picker covers both images and videos.
                    var etxn = FileExtension.GetExtension();
                    _mediainBase64List = new List<FileInput>();
                    _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(result), Extension = etxn });
                    DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// To send image in Android and IOS 
        /// </summary>
        public async void SelectImage()
        {
            try
            {
                lblImageCountInfo.IsVisible = false;
                if (Utility.IsIOS())
                {
                    DependencyService.Get<INavigationBarColorChanger>().changeColor("black");
                    var result = await SyroNex.MediaPlugin.Media.Current.PickPhotosAsync();
                    if (result.Any())
                    {
                        _mediainBase64List = new List<FileInput>();
                        foreach (var item in result)
                        {
                            // Every picked image is sent with a .png extension, whatever its
                            // source format.
                            _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(item.GetStream()), Extension = ".png" });
                        }

                        // The resource text's {count} token is replaced by the number picked; for
                        // example, three images put 3 in its place.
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
                    // Android picks are resized to medium and recompressed at quality 70, with
                    // metadata dropped, before base64 encoding.
                    var result = await Plugin.Media.CrossMedia.Current.PickPhotosAsync(new Plugin.Media.Abstractions.PickMediaOptions
                    {
                        SaveMetaData = false,
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                        CompressionQuality = 70
                    });
                    if (result.Any())
                    {
                        _mediainBase64List = new List<FileInput>();
                        foreach (var item in result)
                        {
                            _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(item.GetStream()), Extension = ".png" });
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
            catch (Exception ex)
            {

            }
        }


        private async void CameraButton_Clicked()
        {

            try
            {
                lblImageCountInfo.IsVisible = false;
                // Without the permission, no photo is taken and the earlier selection stays as it
                // was.
                if (await Utility.CheckCameraAndStoragePermissionOnlyForAndroid())
                {

                    // The photo is stored as GallaVik/test.jpg on the device but sent with a .png
                    // extension, like the gallery images.
                    var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        Directory = "GallaVik",
                        Name = "test.jpg",
                        SaveMetaData = false,
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                        CompressionQuality = 70
                    });


                    if (file != null)
                    {
                        // A single photo replaces any earlier selection, and the count label stays
                        // hidden.
                        _mediainBase64List = new List<FileInput>();
                        _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(file.GetStream()), Extension = ".png" });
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
            catch (Exception ex)
            {

            }

        }



        public async void PostMessgaes()
        {
            var failed = false;
            try
            {
                lblImageCountInfo.IsVisible = false;
                // Attachments alone, or text with any non-space character, is enough to post. For
                // example, "  " with no files posts nothing, yet the finally block still runs and
                // clears that text.
                if ((_mediainBase64List != null && _mediainBase64List.Any()) || !string.IsNullOrEmpty(_messageEntry.Text.Trim()))
                {
                    Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading();

                    // Endpoint choice mirrors LoadItems: Sunrise staff, then Sunrise admin, then
                    // the non-Sunrise admin post path.
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + (GallaVikPreferences.GetIsSunrise() ? (GallaVikPreferences.GetIsStaff() ? Domain.PostSunriseStaffMessages : Domain.PostSunriseAdminMessages) : Domain.PostMessageByAdmin);

                    _objMessagePostResquestModel.UserId = _loginDetails.UserId;
                    // The text is sent untrimmed, and Files is null when nothing was picked since
                    // the page opened.
                    _objMessagePostResquestModel.MessageContent = _messageEntry.Text;
                    _objMessagePostResquestModel.Files = _mediainBase64List;
                    if (GallaVikPreferences.GetIsSunrise())
                    {
                        // If no module matches, Module.Id throws into the catch, which keeps the
                        // draft.
                        var Module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals(ModuleKey)).FirstOrDefault();
                        _objMessagePostResquestModel.RoleId = GenericCodes.RoleIdForSunriseAdmin;
                        _objMessagePostResquestModel.ModuleId = Module.Id;
                        _objMessagePostResquestModel.ModuleKey = Module.Abbreviation;
                    }
                    // On the new-message page the recipients are the residents selected on
                    // whichever master page opened it (for Sunrise, the resident chat's r2c page or
                    // the family chat's f2c page). A single conversation sends only to its own
                    // resident.
                    if (ShowNewPage)
                    {
                        if (FromSunriseAdmin)
                        {
                            // ToArray copies the master page's selection as it stands at the
                            // moment of sending.
                            _objMessagePostResquestModel.SelectedResidents = (HasResidentUsers ? SunriseAdminResidentMessageMasterPage.SelectedResidents : SunriseAdminFamilyMessageMasterPage.SelectedResidents).ToArray();
                        }
                        else
                        {
                            _objMessagePostResquestModel.SelectedResidents = ResidentDirectoryMasterPageForAdmin.SelectedResidents.ToArray();
                        }
                    }
                    else
                    {
                        _objMessagePostResquestModel.SelectedResidents = new int[1] { residentId };
                    }
                    // Yields so the loading indicator can show before serialization and the
                    // request begin.
                    await Task.Yield();
                    // A failed call hands back null rather than an earlier reply, so it lands in the catch.
                    _objMessageResponseModel = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<MessageResponseModel>>(_baseUrl, true, GenricHeaderSetting.SetHeader(), JsonConvert.SerializeObject(_objMessagePostResquestModel), null);
                    if (_objMessageResponseModel.StatusCode == GenericCodes.Success)
                    {
                        // Notifications are sent only by non-staff users who were given tokens.
                        // Their replies are not checked, so a failed push still counts as a
                        // successful send.
                        if (!GallaVikPreferences.GetIsStaff() && tokenlist != null && tokenlist.Any())
                        {
                            GenericWrapper<string> response = new GenericWrapper<string>();

                            HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();

                            // Tokens are split by device type, ignoring case. Any type other than
                            // ios or android gets no notification.
                            List<string> iosTokens = tokenlist.Where(x => x.DeviceType.ToLower() == "ios").Select(x => x.Token).ToList();
                            List<string> androidTokens = tokenlist.Where(x => x.DeviceType.ToLower() == "android").Select(x => x.Token).ToList();

                            if (iosTokens.Any())
                            {
                                NotificationRequestModel iosObj = new NotificationRequestModel(Region)
                                {
                                    Tokens = iosTokens
                                };

                                // _baseUrl is overwritten with the notification endpoint as it is,
                                // without the base URL prefix. The next send recomputes _baseUrl.
                                _baseUrl = Domain.SendNotificationToIOS;
                                response = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(iosObj), response);

                            }

                            if (androidTokens.Any())
                            {
                                NotificationRequestModel objAndroid = new NotificationRequestModel()
                                {
                                    Tokens = androidTokens
                                };

                                _baseUrl = Domain.SendPushNotificationToANDROID;
                                response = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(objAndroid), response);


                            }

                        }

                        // The success toast shows the server's message. LoadItems then runs
                        // without being awaited, so the finally block clears the draft while the
                        // reload is still in progress.
                        Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                        DependencyService.Get<IToast>().ShowToast(_objMessageResponseModel.Result.Message);
                        LoadItems();
                    }
                    else
                    {
                        // A rejected send only shows the server's message; the finally block still
                        // clears the draft, because only an exception keeps it.
                        DependencyService.Get<IToast>().ShowToast(_objMessageResponseModel.DisplayMessage);
                    }
                }


            }
            catch (Exception e)
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                // The typed text and the attachments stay for another try.
                failed = true;
                DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
            }
            finally
            {
                // This block runs on success, failure and exception alike. The selection is always
                // cleared; attachments and typed text unless the send threw.
                ToolbarItems.Clear();
                // Clearing the static selection here also clears it for any other instance of this
                // page.
                listitemTapped.Clear();
                if (!failed)
                {
                    _mediainBase64List = new List<FileInput>();
                    _messageEntry.Text = "";
                }
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
        }

        /// <summary>
        /// Deletes the selected messages after confirmation. On every path the finally block
        /// empties the toolbar and the selection.
        /// </summary>
        private async void ListitemDeleted_Clicked(object sender, EventArgs e)
        {
            try
            {
                var confirm = await Controls.UserDialogs.Maui.UserDialogs.Instance.ConfirmAsync(new Controls.UserDialogs.Maui.ConfirmConfig()
                {
                    Message = AppResource.DeleteMessagesWarning,
                    OkText = AppResource.Delete,
                    CancelText = AppResource.Cancel
                });
                if (confirm)
                {
                    Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading();
                    // Delete uses one admin endpoint whatever the Sunrise and staff preferences
                    // are.
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.AdminDeleteMessages;
                    listView.BackgroundColor = Colors.White;
                    HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();
                    GenericWrapper<DeleteMessageResponse> response = new GenericWrapper<DeleteMessageResponse>();
                    string removedids = string.Join(",", listitemTapped.Where(x => x.Value == false).Select(x => x.Key).ToList());
                    string unremovedids = string.Join(",", listitemTapped.Where(x => x.Value == true).Select(x => x.Key).ToList());
                    // Ids marked false go into the first array and ids marked true into the
                    // second, with the resident or division id from preferences third. For
                    // example, {12:false, 15:true, 20:false} sends [12, 20] and [15].
                    var _objT2CDeleteMsgRequestModel = new DeleteMessagesRequest<int[], int[], int>(listitemTapped.Where(x => x.Value == false).Select(x => x.Key).ToArray()
                        , listitemTapped.Where(x => x.Value == true).Select(x => x.Key).ToArray(), GallaVikPreferences.GetResidentOrDivisionId());
                    response = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<DeleteMessageResponse>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(_objT2CDeleteMsgRequestModel), response);
                    if (response.StatusCode == GenericCodes.Success)
                    {
                        // Success alone is not enough; the reply's IsRemoved decides between
                        // reloading and telling the user the messages could not be deleted.
                        if (response.Result.IsRemoved)
                        {
                            LoadItems();
                            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                        }
                        else
                        {
                            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                            DependencyService.Get<IToast>().ShowToast(AppResource.CannotDeleteMessage);
                        }
                    }
                    else
                    {
                        Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                        await DisplayAlert("Alert", response.DisplayMessage, GenericCodes.OkText);
                    }

                }
                else
                {
                    // On cancel, the list and, through the ResetColor message, any listener go
                    // back to white without a request.
                    Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                    listView.BackgroundColor = Colors.White;
                    ResetBackgroundColor();
                }
            }
            catch (Exception ex)
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
            finally
            {
                ToolbarItems.Clear();
                listitemTapped.Clear();
            }

        }

        private async void OptionsToolBarItem_Clicked(object sender, EventArgs e)
        {
            // Only the first selected id is used. With nothing selected, FirstOrDefault returns
            // the default pair, so messageId is 0.
            int messageId = Convert.ToInt32(listitemTapped.FirstOrDefault().Key);
            Controls.UserDialogs.Maui.UserDialogs.Instance.ActionSheet(new Controls.UserDialogs.Maui.ActionSheetConfig()
                .Add(AppResource.ApproveMessage, () => ApproveMessage(messageId), null)
                .Add(AppResource.EditMessage, () => EditMessage(messageId), null));
        }

        /// <summary>
        /// Approves one message and reloads on success. The finally block resets colors and clears
        /// the toolbar and selection on every path.
        /// </summary>
        private async void ApproveMessage(int messageId)
        {
            try
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading();
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.ApproveMessageByAdmin;
                listView.BackgroundColor = Colors.White;
                GenericWrapper<ApproveMessageResponse> response = new GenericWrapper<ApproveMessageResponse>();

                // The module key is the fixed string F2C here, whatever ModuleKey holds for this
                // page.
                ApproveMessageRequest objApproveMessageRequest = new ApproveMessageRequest()
                {
                    MessageId = messageId,
                    ModuleKey = "F2C",
                    ResidentId = residentId
                };

                response = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<ApproveMessageResponse>>(_baseUrl, true, GenricHeaderSetting.SetHeader(), JsonConvert.SerializeObject(objApproveMessageRequest), response);

                if (response.StatusCode == GenericCodes.Success)
                {
                    // Reload starts before the toast; it is not awaited, so the toast shows while
                    // messages are still loading.
                    LoadItems();
                    Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                    DependencyService.Get<IToast>().ShowToast(AppResource.MessageApproved);
                }
                else
                {
                    Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
                    await DisplayAlert("Alert", response.DisplayMessage, GenericCodes.OkText);
                }
                
                
            }
            catch (Exception ex)
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            }
            finally
            {
                listView.BackgroundColor = Colors.White;
                ResetBackgroundColor();
                ToolbarItems.Clear();
                listitemTapped.Clear();
            }
        }


        private async void EditMessage(int messageId)
        {
            // Looks the message up in the last loaded model; if the id is not there, the popup
            // receives null.
            var message = _objMessagesModel.Messages.Where(x => x.MessageId == messageId).FirstOrDefault();

            await MopupService.Instance.PushAsync(new EditMessagePopup(message), true);
        }

        /// <summary>
        /// Marks this conversation read on the server and stores the reply so LoadItems calls this
        /// only once. It uses the user id from the original login details rather than the current
        /// ones.
        /// </summary>
        private async Task ResetNotificationCount()
        {
            LoginModel obj = GallaVikPreferences.GetOriginalLoginDetails();
            if (GallaVikPreferences.GetIsSunrise())
            {
                // The Sunrise mark-read call uses this page's module (r2c or f2c). If no such
                // module exists, module is null and the exception reaches the catch in LoadItems.
                var module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals(ModuleKey)).FirstOrDefault();
                string baseurl = GallaVikPreferences.GetBaseUrl() + Domain.MarkReadByR2C;
                // The Sunrise URL combines the module id, resident, user and the fixed Sunrise
                // admin role id.
                string postUrl = new Get_API_Url().MarkReadByR2C(baseurl, module.Id, residentId, obj.UserId, GenericCodes.RoleIdForSunriseAdmin);

                GenericWrapper<NotificationModel> response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(postUrl, true, GenricHeaderSetting.SetHeader(), notificationCountResponse);
                notificationCountResponse = response;
            }
            else
            {
                // The non-Sunrise call needs only the resident and the user id.
                string baseUrlForNonSunrise = GallaVikPreferences.GetBaseUrl() + Domain.MarkReadForNonSunriseAdmin;
                string markNonSunriseReadUrl = new Get_API_Url().MarkReadByNonSunriseAdmin(baseUrlForNonSunrise, residentId, obj.UserId);
                GenericWrapper<NotificationModel> response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(markNonSunriseReadUrl, true, GenricHeaderSetting.SetHeader(), notificationCountResponse);
                notificationCountResponse = response;
            }
        }


        /// <summary>
        /// LoadItems is not awaited, so HideHud runs as soon as LoadItems first yields; LoadItems
        /// then shows and hides its own loader. The color reset touches the list that exists before
        /// the rebuild replaces it.
        /// </summary>
        private void ReloadMessages()
        {
            Controls.UserDialogs.Maui.UserDialogs.Instance.ShowLoading();
            LoadItems();
            Controls.UserDialogs.Maui.UserDialogs.Instance.HideHud();
            listView.BackgroundColor = Colors.White;
            ResetBackgroundColor();
            ToolbarItems.Clear();
            listitemTapped.Clear();
        }

        /// <summary>
        /// Reached only from the Android action sheet. The single picked file replaces the
        /// selection, with its extension taken from FileExtension.
        /// </summary>
        public async void GetFileStreamAsync()
        {

            var result = await DependencyService.Get<IPicturePicker>().GetFileStreamAsync();
            try
            {
                if (result != null)
                {
                    _mediainBase64List = new List<FileInput>();
                    _mediainBase64List.Add(new FileInput { File = Settings.Convertbase64(result), Extension = FileExtension.GetExtension() });
                    DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Broadcasts ResetColor with the argument White from this sender string to any subscriber,
        /// which is how row highlights are cleared outside this class.
        /// </summary>
        public void ResetBackgroundColor() => MessagingCenter.Send<string, string>("AdminMessagePage", "ResetColor", "White");
    }
}
