/*
 * Shows a conversation with one user in a date-grouped list, or a compose-only view that posts one
 * message to several residents, and lets the user send text with an optional attachment and copy
 * or delete selected messages. The constructor picks the mode from whether a list of ids is given,
 * sets the title, and calls LoadItems, which fetches page 1 of the messages, groups them by day
 * and rebuilds the list and the send bar. OnAppearing starts a five-second poll that repeats the
 * same fetch; OnDisappearing disposes it. The poll reuses the module and header that LoadItems
 * stores, and it skips its fetch while the static DeleteOrSendInProgress flag is set. Pickers
 * leave the pending attachment in _imageinBase64; PostMessgaes sends it, then reloads the
 * conversation or closes the page.
 */
using Controls.UserDialogs.Maui;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using Plugin.Media;
using GallaVik.ApiHandler;
using GallaVik.CustomeLayout;
using GallaVik.DependancyService;
using GallaVik.GenricMethod;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
namespace GallaVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmileStaffDirectory : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every instance of the page shares the same two items. OnAppearing replaces
        /// each with a new item and attaches its Clicked handler.
        /// </summary>
        public static ToolbarItem listitemDeleted = new ToolbarItem();
        public static ToolbarItem copyTool = new ToolbarItem();
        /// <summary>
        /// While true, the polling timer skips its fetch. PostMessgaes sets it for the length of a
        /// send. The delete and copy handlers reset it in their finally blocks.
        /// </summary>
        public static bool DeleteOrSendInProgress = false;
        private string _baseUrl;
        private LoginModel _objLoginModel;
        private LoginDetailsModel _loginDetails;
        GenericWrapper<MessagesModel> _objMessagesModel;
        GenericWrapper<MessageResponseModel> _objMessageResponseModel;
        /// <summary>
        /// Base64 text of the pending attachment, filled by the picker and camera methods. Null
        /// means no attachment, and PostMessgaes then needs non-blank text before it posts.
        /// </summary>
        private string _imageinBase64;
        private DirectoryPostTwoWayMessageModel _objMessagePostResquestModel;
        private Editor _messageEntry;
        /// <summary>
        /// Ids of the selected messages. The delete handler joins them with commas and the copy
        /// handler looks each one up. Both handlers and PostMessgaes clear the list when they
        /// finish.
        /// </summary>
        public static List<int> listitemTapped;
        private string ext = string.Empty;
        private ObservableCollection<Grouping<string, MessageModel>> _dategrouped;
        public ObservableCollection<Grouping<string, MessageModel>> dategrouped
        {
            get => _dategrouped;
            set
            {
                _dategrouped = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(dategrouped)));
                }
            }
        }
        private ListView listView;
        /// <summary>
        /// Static and set to this page's Navigation on each LoadItems, so it holds the page that
        /// loaded last.
        /// </summary>
        public static INavigation _navigation;
        public int _pagename;
        /// <summary>
        /// Id of the other party in the conversation, taken from userdetail or else from the
        /// resident. In broadcast mode it is not assigned and stays 0, which PostMessgaes then
        /// sends as ToUserId.
        /// </summary>
        public int staffuserID;
        /// <summary>
        /// LoadItems and the poll both request page 1 with 100 messages per page, using these two
        /// fields.
        /// </summary>
        public int pagenumber = 1;
        public int pagecount = 100;
        public bool GoToHomeOnBackPress;
        /// <summary>
        /// Created on each OnAppearing by CheckUpdatedMessages and disposed in OnDisappearing, so
        /// the poll runs only while the page is showing.
        /// </summary>
        private Helpers.Timer _timerForUpdatingMessages;
        MessageModules module;
        HeaderModel objHeaderModel;
        GenericWrapper<DeleteMessageResponse> deleteResponse;
        /// <summary>
        /// When true, LoadItems calls the mark-read endpoint for this conversation before it
        /// fetches the messages.
        /// </summary>
        bool MarkAsRead;
        GenericWrapper<NotificationModel> notificationCountResponse;
        ResponseModel.Residents residentdetail = new ResponseModel.Residents();
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// A non-null list puts the page in broadcast mode: no messages are fetched, and a post
        /// goes to every id in the list.
        /// </summary>
        private List<int> MultipleIds;
        /// <summary>
        /// Push tokens that, when given, are used in place of the resident's own tokens after a
        /// successful post.
        /// </summary>
        private List<GetMobileTokens> tokenlist;
        /// <summary>
        /// Any exception here ends in the connection toast. That includes a null residentdetail
        /// when userdetail is also null in single mode, and in that case InitializeComponent and
        /// LoadItems are not reached.
        /// </summary>
        public SmileStaffDirectory(Users userdetail, Residents _residentdetail, bool goToHomeOnBackPress = true, bool markAsRead = false, List<int> multipleIds = null, List<GetMobileTokens> tokenList = null)
        {
            try
            {
                MarkAsRead = markAsRead;
                GoToHomeOnBackPress = goToHomeOnBackPress;
                _objLoginModel = GallaVikPreferences.GetOriginalLoginDetails();
                residentdetail = _residentdetail;
                MultipleIds = multipleIds;
                tokenlist = tokenList;
                listitemTapped = new List<int>();
                if (MultipleIds == null)
                {
                    if (userdetail != null)
                    {
                        staffuserID = userdetail.Id;
                        Title = userdetail.Name;
                    }
                    else
                    {
                        staffuserID = residentdetail.Id;
                        Title = residentdetail.Name;
                    }
                }
                else
                {
                    // In broadcast mode the title only counts the recipients; for example, three
                    // ids give "3 resident user(s) selected".
                    Title = MultipleIds.Count.ToString() + " resident user(s) selected";
                }
                // _baseUrl works as a scratch field: each request below overwrites it with its own
                // endpoint before it uses it.
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessage;
                _loginDetails = GallaVikPreferences.GetLoginDetails();
                // InitializeComponent has to run before LoadItems, because LoadItems fills
                // mainLayout and sendLayout from the XAML.
                InitializeComponent();
                LoadItems();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("Please check your net connection..");
            }
        }

        /// <summary>
        /// Returning true after navigating to Home marks the back press as handled, so the default
        /// pop does not also run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (this.GoToHomeOnBackPress)
                {
                    Utility.PageNavigator(new Home());
                    return true;
                }
                else
                {
                    return base.OnBackButtonPressed();
                }
            }
            catch
            {
                return base.OnBackButtonPressed();
            }
        }
        /// <summary>
        /// New toolbar items are made on every appearance, and their handlers are attached to these
        /// new instances. The page's toolbar is emptied, then the poll is started again.
        /// </summary>
        protected override void OnAppearing()
        {
            listitemDeleted = new ToolbarItem
            {
                IconImageSource = "deleteicon.png",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };
            copyTool = new ToolbarItem
            {
                IconImageSource = "copyicon.png",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };
            ToolbarItems.Clear();
            listitemDeleted.Clicked += ListitemDeleted_Clicked;
            copyTool.Clicked += copyTool_Clicked;

            if (Utility.IsIOS())
            {
                DependencyService.Get<INavigationBarColorChanger>(DependencyFetchTarget.GlobalInstance).changeColor("white");
            }
            // Each appearance creates a new timer, which matches the single Dispose call in
            // OnDisappearing.
            CheckUpdatedMessages();
        }
        protected override void OnDisappearing()
        {
            _timerForUpdatingMessages.Dispose();
            base.OnDisappearing();
        }
        /// <summary>
        /// Called from the constructor, after a send in single mode, and after a successful delete.
        /// It is async void, so callers go on at its first await. Every exception hides the loading
        /// indicator and is swallowed.
        /// </summary>
        public async void LoadItems()
        {
            try
            {
                _navigation = Navigation;

                mainLayout.Children.Clear();
                // An 80-wide, 1-high image is placed in mainLayout ahead of the list each time the
                // layout is rebuilt.
                Image blankImage = new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 80,
                    HeightRequest = 1
                };
                mainLayout.Children.Add(blankImage);

                // Finds the module whose abbreviation is "r2r" in any letter case. If none
                // matches, module is null and the first use of module.Id throws into the catch.
                module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals("r2r")).FirstOrDefault();
                if (MultipleIds == null)
                {
                    if (MarkAsRead)
                    {
                        //For Mark Message Read
                        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.MarkReadByR2R;
                        // The mark-read request is awaited before the fetch starts, so the two
                        // calls never overlap.
                        var messageReadUrl = new Get_API_Url().MarkReadByR2R(_baseUrl, module.Id, staffuserID, _objLoginModel.UserId);
                        notificationCountResponse = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(messageReadUrl, true, GenricHeaderSetting.SetHeader(), notificationCountResponse);
                    }
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessages;
                    // Forces the rest to continue later on the current context rather than inside
                    // the caller's synchronous run, such as the constructor that called this
                    // method.
                    await Task.Yield();
                    objHeaderModel = GenricHeaderSetting.SetHeader();
                    UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
                    _objMessagesModel = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<MessagesModel>>(new Get_API_Url().GetMessagesUpdated(_baseUrl, staffuserID, module.Id, pagenumber, pagecount), true, objHeaderModel, _objMessagesModel);
                    if (_objMessagesModel.StatusCode == GenericCodes.Success)
                    {
                        {
                            var result = new MessagesModel();
                            // Two response shapes are handled. In the Sunrise shape the messages
                            // sit one level deeper, and the reply carries a base URL that is
                            // stored as the CDN URL.
                            if (GallaVikPreferences.GetIsSunrise())
                            {
                                GallaVikPreferences.SetCDNUrl(_objMessagesModel.Result.BaseUrl);
                                result = _objMessagesModel.Result.Result;
                            }
                            else
                            {
                                result = _objMessagesModel.Result;
                            }
                            //For Latest Messages.
                            foreach (var messages in result.Messages)
                            {
                                // Profile paths come back relative, and here they are prefixed
                                // with the attachment domain for display.
                                messages.CommincationUser.AbsoluteProfilePath = DomainUrl.Attachment() + messages.CommincationUser.ProfilePath;
                                // Days are compared as dd/MM/yyyy strings. A message from today is
                                // labelled Today, one from the day before is labelled Yesterday,
                                // and any other gets a formatted date with its weekday.
                                if (messages.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                                {
                                    messages.HeaderDateFormat = AppResource.Today;
                                }
                                else if (messages.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                                {
                                    messages.HeaderDateFormat = AppResource.Yesterday;
                                }
                                else
                                {
                                    messages.HeaderDateFormat = Utility.FormattedDateWithDay(messages.TimeStamp);
                                }
                            }

                            // Sorting by time before grouping sets the order. GroupBy keeps keys
                            // in the order they first appear, so for messages at Mon 10:00, Tue
                            // 09:00 and today 08:00 the groups come out Mon, Tue, Today, each with
                            // its messages in ascending time.
                            var sorted = from messageItems in result.Messages
                                         orderby messageItems.TimeStamp
                                         group messageItems by messageItems.HeaderDateFormat into dategroup

                                         select new Grouping<string, MessageModel>(dategroup.Key.ToString(), dategroup);

                            dategrouped = new ObservableCollection<Grouping<string, MessageModel>>(sorted);
                        }

                    }
                }
                else
                {
                    // Broadcast mode starts with an empty conversation.
                    dategrouped = new ObservableCollection<Grouping<string, MessageModel>>();
                }

                // In broadcast mode the check short-circuits, so the message reply, which was
                // never fetched, is not read.
                if (MultipleIds != null || _objMessagesModel.StatusCode == GenericCodes.Success)
                {

                    // In broadcast mode result stays an empty model. It is read only behind the
                    // MultipleIds == null checks below.
                    var result = new MessagesModel();
                    if (MultipleIds == null)
                    {
                        if (GallaVikPreferences.GetIsSunrise())
                        {
                            GallaVikPreferences.SetCDNUrl(_objMessagesModel.Result.BaseUrl);
                            result = _objMessagesModel.Result.Result;
                        }
                        else
                        {
                            result = _objMessagesModel.Result;
                        }
                    }

                    // A new ListView is built on every load, with day headers and one template per
                    // message, bound to this page.
                    listView = new ListView
                    {
                        BackgroundColor = Colors.White,
                        IsGroupingEnabled = true,
                        BindingContext = this,
                        GroupHeaderTemplate = new DataTemplate(() =>
                        {
                            return new MessageHeaderCell();
                        }),
                        HasUnevenRows = true,
                        SeparatorVisibility = SeparatorVisibility.None,
                        ItemTemplate = new DataTemplate(() =>
                        {
                            return new StuffResidentMessageTemplate();
                        })
                    };
                    // Binds by the string "dategrouped", so renaming the property needs this
                    // string changed too.
                    listView.SetBinding(ListView.ItemsSourceProperty, "dategrouped", BindingMode.TwoWay);

                    Image attach = new Image
                    {
                        Source = "attachment.png",
                        Margin = new Thickness(5, 0, 5, 0),
                        HeightRequest = 35,
                        WidthRequest = 35
                    };
                    sendLayout.BackgroundColor = Color.FromArgb(Constant.MessageBackgroundColor);
                    // 87 matches the icon sizes and margins on either side of the editor: 35 + 5 +
                    // 5 for attach and 35 + 7 for send.
                    _messageEntry = new Editor
                    {
                        PlaceholderColor = Colors.Black,
                        WidthRequest = App.ScreenWidth - 87,
                        TextColor = Colors.Black,
                        AutoSize = EditorAutoSizeOption.TextChanges,
                        IsEnabled = true,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Placeholder = AppResource.TypeMessage,
                    };
                    Image send = new Image
                    {
                        Source = "send.png",
                        HeightRequest = 35,
                        WidthRequest = 35,
                        Margin = new Thickness(0, 0, 7, 0),
                        IsVisible = true
                    };
                    if (MultipleIds == null && result.Messages.Count > 0)
                    {
                        // Scrolls to the newest message by timestamp. The scroll runs on the main
                        // thread and is animated on every platform except Android.
                        var scrollVal = result.Messages.OrderByDescending(x => x.TimeStamp).FirstOrDefault();
                        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            listView.ScrollTo(scrollVal, ScrollToPosition.End, Utility.IsAndroid() ? false : true);
                        });
                    }

                    mainLayout.Children.Add(listView);
                    // The send bar is cleared first, so repeated loads replace its three children
                    // rather than adding more.
                    sendLayout.Children.Clear();
                    sendLayout.Children.Add(attach);
                    sendLayout.Children.Add(_messageEntry);
                    sendLayout.Children.Add(send);


                    // Android offers Image, File and Camera; other platforms offer only Image and
                    // Camera.
                    if (Utility.IsAndroid())
                    {

                        var attachTap = new TapGestureRecognizer();
                        attachTap.Tapped += (s, e) =>
                        {
                            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                              .SetTitle("Choose Media Type")
                              .Add("Image", () => SelectImage_Vedio())
                              .Add("File", () => GetFileStreamAsync())
                              .Add("Camera", () => CameraButton_Clicked()
                            ));
                        };
                        attach.GestureRecognizers.Add(attachTap);
                    }
                    else
                    {
                        var attachTap = new TapGestureRecognizer();
                        attachTap.Tapped += (s, e) =>
                        {
                            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                             .SetTitle("Choose Media Type")
                                        .Add("Image", () => SelectImage_Vedio())
                                         .Add("Camera", () => CameraButton_Clicked()));

                        };
                        attach.GestureRecognizers.Add(attachTap);
                    }

                    var sendTap = new TapGestureRecognizer();
                    sendTap.Tapped += (s, e) =>
                    {
                        // PostMessgaes is async void, so the tap handler returns at once, and a
                        // second tap can start another send.
                        this.PostMessgaes();
                    };
                    send.GestureRecognizers.Add(sendTap);
                    UserDialogs.Instance.HideHud();
                }
                else
                {
                    // A non-success reply shows the server's DisplayMessage.
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast(_objMessagesModel.DisplayMessage);
                    UserDialogs.Instance.HideHud();
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideHud();
            }
        }
        /// <summary>
        /// Fires first after 5000 ms and then every 5000 ms. Each tick repeats LoadItems' fetch,
        /// labelling and grouping, and replaces dategrouped. An exception on one tick is ignored
        /// and the timer keeps firing.
        /// </summary>
        private void CheckUpdatedMessages()
        {
            _timerForUpdatingMessages = new Helpers.Timer(async (o) =>
            {
                try
                {
                    if (!DeleteOrSendInProgress)
                    {
                        // Because groups and their messages are in ascending time, this is the
                        // newest message shown before the refresh, or 0 when nothing is shown.
                        int lastId = dategrouped?.LastOrDefault()?.LastOrDefault()?.MessageId ?? 0;
                        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessages;
                        await Task.Yield();
                        // Reuses the module and the objHeaderModel that LoadItems stored; it does
                        // not build a new header.
                        _objMessagesModel = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<MessagesModel>>(new Get_API_Url().GetMessagesUpdated(_baseUrl, staffuserID, module.Id, pagenumber, pagecount), true, objHeaderModel, _objMessagesModel);
                        if (_objMessagesModel.StatusCode == GenericCodes.Success)
                        {
                            var result = new MessagesModel();
                            if (GallaVikPreferences.GetIsSunrise())
                            {
                                GallaVikPreferences.SetCDNUrl(_objMessagesModel.Result.BaseUrl);
                                result = _objMessagesModel.Result.Result;
                            }
                            else
                            {
                                result = _objMessagesModel.Result;
                            }
                            //For Latest Messages.
                            foreach (var messages in result.Messages)
                            {
                                messages.CommincationUser.AbsoluteProfilePath = DomainUrl.Attachment() + messages.CommincationUser.ProfilePath;
                                if (messages.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                                {
                                    messages.HeaderDateFormat = AppResource.Today;
                                }
                                else if (messages.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                                {
                                    messages.HeaderDateFormat = AppResource.Yesterday;
                                }
                                else
                                {
                                    messages.HeaderDateFormat = Utility.FormattedDateWithDay(messages.TimeStamp);
                                }
                            }

                            var sorted = from messageItems in result.Messages
                                         orderby messageItems.TimeStamp
                                         group messageItems by messageItems.HeaderDateFormat into dategroup

                                         select new Grouping<string, MessageModel>(dategroup.Key.ToString(), dategroup);

                            dategrouped = new ObservableCollection<Grouping<string, MessageModel>>(sorted);
                            if (result.Messages.Count > 0)
                            {
                                var scrollVal = result.Messages.OrderByDescending(x => x.TimeStamp).FirstOrDefault();
                                // Scrolls only when a newer message has arrived. For example, with
                                // 41 shown and 42 now newest it scrolls; if the newest is still
                                // 41, the user's scroll position is left alone.
                                if (lastId != scrollVal.MessageId)
                                {
                                    Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        listView.ScrollTo(scrollVal, ScrollToPosition.End, Utility.IsAndroid() ? false : true);
                                    });
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }, null, 5000, 5000);
        }
        /// <summary>
        /// Reads a video from the platform picker and records ".mp4" as the extension. The picker
        /// call sits before the try, so the catch covers only the conversion and the toasts.
        /// </summary>
        public async void SelectVedio()
        {
            Image imgSent = new Image();
            var fileStream = await DependencyService.Get<IPicturePicker>(DependencyFetchTarget.GlobalInstance).GetVideoStreamAsync();
            try
            {
                if (fileStream != null)
                {
                    _imageinBase64 = Settings.Convertbase64(fileStream);
                    FileExtension.SetFileExtension(".mp4");
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("File Selected");
                }
                else
                {
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("User Canceled Gallery..");
                }
            }
            catch (Exception e)
            {

            }
        }

        public async void Audio()
        {
            // Opens the voice recorder as a popup page.
            var o = new VoiceRecorder();
            await MopupService.Instance.PushAsync(o);
        }
        /// <summary>
        /// Reads an image from the platform picker. The extension is changed only when it is
        /// ".pdf", which becomes ".jpg"; any other recorded extension is kept as it is.
        /// </summary>
        public async void SelectImage_Vedio()
        {
            Image imgSent = new Image();
            var fileStream = await DependencyService.Get<IPicturePicker>(DependencyFetchTarget.GlobalInstance).GetImageStreamAsync();
            try
            {
                if (fileStream != null)
                {
                    _imageinBase64 = Settings.Convertbase64(fileStream);
                    if (FileExtension.GetExtension() == ".pdf")
                    {
                        FileExtension.SetFileExtension(".jpg");
                    }
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("File Selected");
                }
                else
                {
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("User Canceled Gallery..");
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Takes a photo only after the permission helper returns true; otherwise it tells the user
        /// to grant camera and storage permissions.
        /// </summary>
        private async void CameraButton_Clicked()
        {
            try
            {
                if (await Utility.CheckCameraAndStoragePermissionOnlyForAndroid() == true)
                {
                    var mediaStorage = CrossMedia.Current;

                    // The photo is saved as "test.jpg" at medium size and JPEG quality 70 of 100.
                    // Its ".jpg" extension is recorded once a photo is taken.
                    var options = new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        Directory = "GallaVik",
                        Name = "test.jpg",
                        SaveMetaData = false,
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                        CompressionQuality = 70
                    };

                    var file = await mediaStorage.TakePhotoAsync(options);
                    if (file != null)
                    {
                        _imageinBase64 = Settings.Convertbase64(file.GetStream());
                        FileExtension.SetFileExtension(".jpg");
                        DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("Image Selected");
                    }
                    else
                    {
                        DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("User Canceled Gallery..");
                    }
                }
                else
                {
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("Please allow Camera and Storage permissions.");
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Posts when there is an attachment or the trimmed text is not blank. When neither holds,
        /// nothing is sent, but the finally block still runs, so a single conversation is reloaded
        /// anyway.
        /// </summary>
        public async void PostMessgaes()
        {
            bool sent = false;
            var failed = false;
            var typed = _messageEntry?.Text;
            try
            {
                DeleteOrSendInProgress = true;
                if (_imageinBase64 != null || !(string.IsNullOrEmpty(_messageEntry.Text.Trim())))
                {
                    UserDialogs.Instance.ShowLoading();
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.SendMessage;
                    // This local module shadows the field and is looked up again for each send.
                    var module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals("r2r")).FirstOrDefault();
                    _objMessagePostResquestModel = new DirectoryPostTwoWayMessageModel();
                    _objMessagePostResquestModel.RoleId = GenericCodes.RoleIdForSunriseResident;
                    _objMessagePostResquestModel.ModuleId = module.Id;
                    _objMessagePostResquestModel.ModuleKey = module.Abbreviation;
                    _objMessagePostResquestModel.UserId = _loginDetails.UserId;
                    _objMessagePostResquestModel.ToUserId = staffuserID;
                    // A single conversation sends a one-element array holding the partner's id.
                    // Broadcast mode sends every selected id.
                    _objMessagePostResquestModel.SelectedResidents = MultipleIds == null ? new int[] { staffuserID } : MultipleIds.ToArray();
                    _objMessagePostResquestModel.ResidentId = _loginDetails.ResidentId;
                    _objMessagePostResquestModel.MessageContent = _messageEntry.Text;
                    if (_imageinBase64 != null)
                    {
                        // The attachment goes out twice in the request: as FileExtension and
                        // Attachement, and again as a one-element Files list.
                        _objMessagePostResquestModel.FileExtension = FileExtension.GetExtension();
                        _objMessagePostResquestModel.Attachement = _imageinBase64;
                        // When no extension has been recorded, the attachment is sent as ".png".
                        // The camera path records ".jpg" for its photos.
                        if (_objMessagePostResquestModel.FileExtension == null)
                        {
                            _objMessagePostResquestModel.FileExtension = ".png";
                        }
                        _objMessagePostResquestModel.Files = new List<FileInput>
                        {
                            new FileInput()
                            {
                                Extension = _objMessagePostResquestModel.FileExtension, File =_imageinBase64
                            }
                        };
                    }
                    HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();
                    // The editor is cleared before the post is awaited.
                    _messageEntry.Text = string.Empty;
                    await Task.Yield();
                    // A failed call hands back null rather than an earlier reply, so it lands in the catch.
                    _objMessageResponseModel = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<MessageResponseModel>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(_objMessagePostResquestModel), null);
                    sent = _objMessageResponseModel.StatusCode == GenericCodes.Success;
                    // && binds tighter than ||, so this reads as success and either the resident's
                    // tokens or the supplied token list being present.
                    if (_objMessageResponseModel.StatusCode == GenericCodes.Success && (residentdetail != null && residentdetail.MobileTokens != null || tokenlist != null))
                    {
                        List<string> ios_tokens;
                        List<string> android_tokens;
                        // The supplied token list takes precedence over the resident's own tokens.
                        if (tokenlist != null)
                        {
                            // Device types are compared in lower case. For example, tokens typed
                            // iOS a, Android b and web c give ios [a] and android [b], and c is
                            // dropped.
                            ios_tokens = tokenlist.Where(x => x.DeviceType.ToLower() == "ios").Select(x => x.Token).ToList();
                            android_tokens = tokenlist.Where(x => x.DeviceType.ToLower() == "android").Select(x => x.Token).ToList();
                        }
                        else
                        {
                            ios_tokens = residentdetail.MobileTokens.Where(x => x.DeviceType.ToLower() == "ios").Select(x => x.Token).ToList();
                            android_tokens = residentdetail.MobileTokens.Where(x => x.DeviceType.ToLower() == "android").Select(x => x.Token).ToList();
                        }

                        // One wrapper is passed to both notification calls.
                        GenericWrapper<string> objMessageResponseModel1 = new GenericWrapper<string>();


                        if (ios_tokens.Any())
                        {

                            NotificationRequestModel model = new NotificationRequestModel()
                            {
                                Tokens = ios_tokens,
                            };
                            // The notification endpoints are used as they are, with no base URL in
                            // front.
                            _baseUrl = Domain.SendNotificationToIOS;
                            objMessageResponseModel1 = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(model), objMessageResponseModel1);
                        }

                        if (android_tokens.Any())
                        {
                            NotificationRequestModel objModel = new NotificationRequestModel()
                            {
                                Tokens = android_tokens,
                            };
                            _baseUrl = Domain.SendPushNotificationToANDROID;
                            objMessageResponseModel1 = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(objModel), objMessageResponseModel1);
                        }
                    }
                    else if (_objMessageResponseModel.StatusCode != GenericCodes.Success || _objMessageResponseModel.Errors != null)
                    {
                        DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast(_objMessageResponseModel.DisplayMessage);
                    }
                }
            }
            catch
            {
                // The typed text and the attachment stay for another try.
                failed = true;
                // Restores the text the user typed, since the editor was cleared before the post.
                _messageEntry.Text = typed;
                DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast(AppResource.NetConnectionCheck);
            }
            finally
            {
                // The attachment is cleared after every attempt that did not throw, sent or
                // refused, so a new one must be picked for the next message. A send that threw
                // keeps the page as it is, so the reload does not replace the editor.
                if (!failed)
                {
                    _imageinBase64 = null;
                    if (MultipleIds == null)
                    {
                        // Reloading applies only to a single conversation. LoadItems is not
                        // awaited, so the lines below run once it reaches its first await.
                        LoadItems();
                    }
                }
                // These run after every attempt: the toolbar is emptied and the selection is
                // cleared.
                ToolbarItems.Clear();
                listitemTapped.Clear();
                if (!failed)
                {
                    _imageinBase64 = null;
                    _messageEntry.Text = null;
                }
                UserDialogs.Instance.HideHud();
                // Clearing the flag lets the poll fetch again on its next tick.
                DeleteOrSendInProgress = false;
                // Broadcast mode has no conversation to reload, so after a successful post the page
                // shows the sent toast and is popped instead.
                if (MultipleIds != null && sent)
                {
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast(AppResource.MessageSentSuccess);
                    // Pops through App.Navigation, not through this page's own Navigation.
                    await App.Navigation.PopAsync();
                }
            }
        }        
        /// <summary>
        /// Asks for confirmation, then sends the selected ids to the delete endpoint. A true reply
        /// reloads the conversation; false shows the cannot-delete toast. Cancelling only resets
        /// the colours.
        /// </summary>
        async void ListitemDeleted_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig { Message = AppResource.DeleteMessagesWarning, OkText = AppResource.Delete, CancelText = AppResource.Cancel }))
                {
                    UserDialogs.Instance.ShowLoading();
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.DeleteMessages;

                    listView.BackgroundColor = Colors.White;
                    bool status = false;
                    // Selected ids 12 and 15 become "12,15" for the request.
                    var IdList = String.Join(",", listitemTapped.Select(x => x.ToString()));

                    // Uses the header that LoadItems stored, not a new one.
                    status = await RestApi.Instance.GetAsyncData_GetApi<bool>(new Get_API_Url().DeleteMessageForFamilyUser(_baseUrl, _loginDetails.UserId, IdList), true, objHeaderModel, status);
                    if (status)
                    {
                        LoadItems();
                    }
                    else
                    {
                        DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast(AppResource.CannotDeleteMessage);
                    }
                }
                else
                {
                    listView.BackgroundColor = Colors.White;
                    ResetBackgroundColor();
                }
            }
            catch
            { }
            finally
            {
                // Runs on confirm, on cancel and on error alike: the flag is cleared and the
                // selection and toolbar are emptied.
                DeleteOrSendInProgress = false;
                UserDialogs.Instance.HideHud();
                ToolbarItems.Clear();
                listitemTapped.Clear();
            }
        }
        /// <summary>
        /// Copies the selected messages' text to the clipboard, looking each id up in the last
        /// fetched reply, which the poll also replaces. An id that is missing or appears twice
        /// makes SingleOrDefault's result throw, and the catch then skips the copy.
        /// </summary>
        async void copyTool_Clicked(object sender, EventArgs e)
        {
            try
            {
                string copiedString = string.Empty;
                foreach (var item in listitemTapped)
                {
                    if (GallaVikPreferences.GetIsSunrise())
                    {
                        // Each message is prefixed with a blank line. For "Hi" then "Ok", this
                        // builds "\n\nHi\n\nOk".
                        copiedString += "\n\n" + _objMessagesModel.Result.Result.Messages.SingleOrDefault(x => x.MessageId == item).Message;
                    }
                    else
                    {
                        copiedString += "\n\n" + _objMessagesModel.Result.Messages.SingleOrDefault(x => x.MessageId == item).Message;
                    }
                }
                if (!string.IsNullOrEmpty(copiedString))
                {
                    // Removing the first two characters drops the leading separator, so the
                    // example above becomes "Hi\n\nOk".
                    await Clipboard.SetTextAsync(copiedString.Remove(0, 2));
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("Copied");
                }
            }
            catch
            {

            }
            finally
            {
                DeleteOrSendInProgress = false;
                ToolbarItems.Clear();
                listitemTapped.Clear();
                ResetBackgroundColor();
            }
        }
        /// <summary>
        /// Reads any file from the platform picker. It leaves FileExtension untouched, so the
        /// extension sent is whatever was last recorded.
        /// </summary>
        public async void GetFileStreamAsync()
        {
            var fileStream = await DependencyService.Get<IPicturePicker>(DependencyFetchTarget.GlobalInstance).GetFileStreamAsync();
            try
            {
                if (fileStream != null)
                {
                    _imageinBase64 = Settings.Convertbase64(fileStream);
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("File Selected");
                }
                else
                {
                    DependencyService.Get<IToast>(DependencyFetchTarget.GlobalInstance).ShowToast("User Canceled Gallery..");
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Sends the message "ResetColor" with a string sender and the argument "White", which
        /// reaches only subscribers registered with those types.
        /// </summary>
        public void ResetBackgroundColor()
        {
            MessagingCenter.Send("SmileStaffDirectory", "ResetColor", "White");
        }
    }
}
