/*
 * Shows one resident group's messages as a chat grouped by day, and lets the user send text with
 * an optional attachment, or copy or delete selected messages. The constructor calls LoadItems,
 * which builds the whole page. LoadItems marks the group read when needed, fetches page 1 of the
 * messages, sorts them into Today, Yesterday or dated buckets, and creates the list and the send
 * bar. OnAppearing starts a five-second poll that refetches the same page and swaps in a new
 * grouped collection; the static DeleteOrSendInProgress flag makes the poll skip a tick while a
 * send runs. The pickers store the chosen file as base64, which PostMessgaes attaches to the next
 * message.
 */
using Controls.UserDialogs.Maui;

using CommunityToolkit.Maui.Views;

using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Xaml;

using Mopups.Services;

using Newtonsoft.Json;

using Plugin.Media;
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


using static Microsoft.Maui.ApplicationModel.Permissions;

namespace GallaVik.Pages.Sunrise;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SunriseGroupMessagePage : ContentPage, INotifyPropertyChanged
{
    /// <summary>
    /// Built in LoadItems and reused by every poll request, so the poll depends on LoadItems having
    /// run first.
    /// </summary>
    private GallaVik.ResponseModel.HeaderModel objHeaderModel;

    /// <summary>
    /// Static, so it is shared by every instance of this page. PostMessgaes sets it true, and the
    /// finally blocks of the send and delete handlers reset it to false.
    /// </summary>
    public static bool DeleteOrSendInProgress = false;

    /// <summary>
    /// Reassigned before each request. The send path, the push calls and the poll all overwrite it,
    /// so it only holds whichever endpoint was set last.
    /// </summary>
    private string _baseUrl;
    /// <summary>
    /// Base64 content of the picked or photographed attachment; null means no attachment. A send
    /// that did not throw clears it.
    /// </summary>
    private string _imageinBase64;

    /// <summary>
    /// Created anew by each successful LoadItems, so any reload replaces the editor and the text in
    /// it.
    /// </summary>
    private Editor _messageEntry;

    private ListView listView;
    public static INavigation _navigation;

    /// <summary>
    /// Ids of the messages the user has selected. It is created empty in the constructor, read by
    /// the copy and delete handlers, and cleared after send, copy and delete.
    /// </summary>
    public static List<int> listitemTapped;

    /// <summary>
    /// Replaced on every OnAppearing, and handlers are attached only to the new instances.
    /// </summary>
    public static ToolbarItem listitemDeleted = new ToolbarItem();
    public static ToolbarItem copyTool = new ToolbarItem();

    /// <summary>
    /// Every fetch, the poll included, asks for page 1 with up to 100 messages, and nothing on this
    /// page changes either value.
    /// </summary>
    public int pagenumber = 1;

    public int pagecount = 100;

    private GallaVik.ResponseModel.ResidentUserGroups GroupModel;

    /// <summary>
    /// Created by CheckUpdatedMessages on each appearance and disposed on disappearance, so only
    /// one poll runs per visible page.
    /// </summary>
    private GallaVik.Helpers.Timer _timerForUpdatingMessages;

    /// <summary>
    /// Latest fetched reply. It is passed into the next call and overwritten by it, and the copy
    /// handler looks up message text in it.
    /// </summary>
    private GallaVik.Model.GenericWrapper<GallaVik.ResponseModel.GroupMessageResponse> _objGroupMessagesModel;

    private GallaVik.ResponseModel.GroupMessagePostModel _objMessagePostResquestModel;

    private GallaVik.Model.GenericWrapper<GallaVik.ResponseModel.MessageResponseModel> _objMessageResponseModel;

    /// <summary>
    /// Replaced with a new collection on each fetch, never changed in place.
    /// </summary>
    private ObservableCollection<Grouping<string, GallaVik.ResponseModel.GroupMessage>> _dategrouped;

    private Model.GenericWrapper<ResponseModel.DeleteMessageResponse> deleteResponse;

    private Model.GenericWrapper<object> markAsReadResponse;

    /// <summary>
    /// Declared with new, and the class lists INotifyPropertyChanged again, so that interface maps
    /// to this event and the list's ItemsSource binding hears the dategrouped setter.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection<Grouping<string, GallaVik.ResponseModel.GroupMessage>> dategrouped
    {
        get
        {
            return _dategrouped;
        }
        set
        {
            _dategrouped = value;
            // Fires on every set, even when the same collection is assigned again.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("dategrouped"));
            }
        }
    }

    /// <summary>
    /// InitializeComponent must run before LoadItems, because LoadItems fills the mainLayout and
    /// sendLayout declared in XAML. The call returns at LoadItems' first await, so the page shows
    /// while the fetch continues.
    /// </summary>
    public SunriseGroupMessagePage(GallaVik.ResponseModel.ResidentUserGroups model)
    {
        try
        {
            this.GroupModel = model;
            this.Title = model.Name;
            InitializeComponent();
            listitemTapped = new List<int>();
            LoadItems();
        }
        catch (System.Exception)
        {
            DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
        }
    }
    /// <summary>
    /// Both toolbar items are only built and wired here, and ToolbarItems is cleared so nothing
    /// from an earlier visit stays. Each visit then starts a fresh poll.
    /// </summary>
    protected override void OnAppearing()
    {
        listitemDeleted = new ToolbarItem
        {
            IconImageSource = "deleteicon.png",
            Priority = 0,
            Order = ToolbarItemOrder.Primary,
        };
        copyTool = new ToolbarItem
        {
            IconImageSource = "copyicon.png",
            Priority = 0,
            Order = ToolbarItemOrder.Primary,
        };

        this.ToolbarItems.Clear();

        listitemDeleted.Clicked += ListitemDeleted_Clicked;
        copyTool.Clicked += copyTool_Clicked;

        if (Utility.IsIOS())
        {
            DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
        }
        CheckUpdatedMessages();
    }
    protected override void OnDisappearing()
    {
        // Stops the poll; the next OnAppearing creates a new timer.
        _timerForUpdatingMessages.Dispose();
        base.OnDisappearing();
    }

    /// <summary>
    /// Rebuilds the page from scratch on each call: from the constructor, after a send that did not
    /// throw, and after a valid delete. It shows the loading dialog and hides it on every exit
    /// path, including the catch.
    /// </summary>
    public async void LoadItems()
    {
        try
        {
            _navigation = this.Navigation;
            // Cleared first so repeated loads do not stack lists on top of each other.
            mainLayout.Children.Clear();
            Image colon = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 80,
                HeightRequest = 1
            };
            mainLayout.Children.Add(colon);

            // Only sent when the group reports unread messages; its reply is stored but not
            // inspected.
            if (GroupModel.UnreadCount > 0)
            {
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.MarkGroupAsRead;
                var url = new Get_API_Url().MarkGroupAsRead(_baseUrl, GallaVikPreferences.GetLoginDetails().UserId, GroupModel.Id);
                markAsReadResponse = await RestApi.Instance.GetWithGenericWrapper<Model.GenericWrapper<object>>(url, true, GenricHeaderSetting.SetHeader(), markAsReadResponse);
            }
            _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetGroupMessages;

            await Task.Yield();
            objHeaderModel = GallaVik.Helpers.GenricHeaderSetting.SetHeader();
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
            _objGroupMessagesModel = await RestApi.Instance.GetWithGenericWrapper<Model.GenericWrapper<ResponseModel.GroupMessageResponse>>(new Get_API_Url().GetGroupMessages(_baseUrl, GroupModel.Id, pagenumber, pagecount), true, objHeaderModel, _objGroupMessagesModel);
            // The CDN base URL from the reply is saved to preferences for other code to read.
            if (_objGroupMessagesModel.StatusCode == GenericCodes.Success)
            {
                GallaVikPreferences.SetCDNUrl(_objGroupMessagesModel.Result.BaseUrl);
                foreach (var item in _objGroupMessagesModel.Result.Messages)
                {
                    // Dates are compared as day/month/year text, so the time of day is ignored.
                    // For example, a message sent late yesterday matches DateTime.Today minus one
                    // day and gets the Yesterday header. Older messages get a month-name, day and
                    // year label.
                    if (item.MessageTimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                    {
                        item.HeaderDateFormat = AppResource.Today;
                    }
                    else if (item.MessageTimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                    {
                        item.HeaderDateFormat = AppResource.Yesterday;
                    }
                    else
                    {
                        item.HeaderDateFormat = $"{string.Format("{0:MMMM d, yyyy }", item.MessageTimeStamp.ToString("MMMM d, yyyy"))}";
                    }
                }
                // Messages are sorted by time before grouping, and GroupBy keeps first-seen order.
                // So messages from two days ago, yesterday and today give three groups in that
                // order, each oldest first, with the newest message at the bottom.
                var group = from dategroup in _objGroupMessagesModel.Result.Messages.OrderBy(x => x.MessageTimeStamp)
                            group dategroup by dategroup.HeaderDateFormat
                            into datedatagroup
                            select new Grouping<string, GroupMessage>(datedatagroup.Key.ToString(), datedatagroup);
                dategrouped = new ObservableCollection<Grouping<string, GallaVik.ResponseModel.GroupMessage>>(group);
            }
            // The list and send bar are built only on a successful reply; otherwise the server's
            // message is shown as a toast.
            if (_objGroupMessagesModel.StatusCode == GenericCodes.Success)
            {
                listView = new ListView
                {
                    BackgroundColor = Colors.White,
                    IsGroupingEnabled = true,
                    BindingContext = this,
                    GroupHeaderTemplate = new DataTemplate(() => { return new SunriseGroupMessageHeaderTemplate(); }),
                    HasUnevenRows = true,
                    SeparatorVisibility = SeparatorVisibility.None,
                    ItemTemplate = new DataTemplate(() => { return new SunriseGroupMessageTemplate(); }),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Bound, so the collection the poll replaces shows too.
                listView.SetBinding(ListView.ItemsSourceProperty, "dategrouped");

                Image Attachment = new Image
                {
                    Source = "attachment.png",
                    Margin = new Thickness(5, 0, 5, 0),
                    HeightRequest = 35,
                    WidthRequest = 35,
                };

                sendLayout.BackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.MessageBackgroundColor);

                // The width leaves room for both icons: the attachment is 35 wide plus 5 and 5
                // margin, and send is 35 plus 7, which adds up to 87.
                _messageEntry = new Editor()
                {
                    TextColor = Colors.Black,

                    WidthRequest = App.ScreenWidth - 87,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    IsEnabled = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Placeholder = AppResource.TypeMessage,
                };


                Image Send = new Image
                {
                    Source = "send.png",
                    HeightRequest = 35,
                    WidthRequest = 35,
                    Margin = new Thickness(0, 0, 7, 0),
                    IsVisible = true
                };

                // Scrolls to the message with the latest timestamp. The scroll is posted to the
                // main thread and is animated except on Android.
                if (_objGroupMessagesModel.Result.Messages.Count > 0)
                {
                    var scrollVal = (_objGroupMessagesModel.Result.Messages.OrderByDescending(x => x.MessageTimeStamp)).FirstOrDefault();
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        listView.ScrollTo(scrollVal, ScrollToPosition.End, Utility.IsAndroid() ? false : true);
                    });
                }

                mainLayout.Children.Add(listView);
                // Cleared so a reload does not add a second set of icons and editor.
                sendLayout.Children.Clear();
                sendLayout.Children.Add(Attachment);
                sendLayout.Children.Add(_messageEntry);
                sendLayout.Children.Add(Send);


                // Android offers Image, File and Camera; other platforms offer only Image and
                // Camera. Each option only stores the attachment, and nothing is sent until the
                // send icon is tapped.
                if (Utility.IsAndroid())
                {
                    var attachmentTapGestureRecognizer = new TapGestureRecognizer();
                    attachmentTapGestureRecognizer.Tapped += (s, e) =>
                    {
                        UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                                .SetTitle(AppResource.ChooseMediaType)
                                .Add(AppResource.Image, () => SelectImage_Vedio())
                                .Add(AppResource.File, () => GetFileStreamAsync())
                                .Add(AppResource.Camera, () => CameraButton_Clicked()));
                    };
                    Attachment.GestureRecognizers.Add(attachmentTapGestureRecognizer);
                }
                else
                {
                    var attachmentTapGestureRecognizer = new TapGestureRecognizer();
                    attachmentTapGestureRecognizer.Tapped += (s, e) =>
                    {
                        UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                                .SetTitle(AppResource.ChooseMediaType)
                                .Add(AppResource.Image, () => SelectImage_Vedio())
                                .Add(AppResource.Camera, () => CameraButton_Clicked()));
                    };
                    Attachment.GestureRecognizers.Add(attachmentTapGestureRecognizer);
                }

                var sendTapGestureRecognizer = new TapGestureRecognizer();
                sendTapGestureRecognizer.Tapped += (s, e) =>
                {
                    PostMessgaes();
                };
                Send.GestureRecognizers.Add(sendTapGestureRecognizer);
                // Hidden here, in the else branch and in the catch, so the loading dialog closes
                // on every path after ShowLoading.
                UserDialogs.Instance.HideHud();
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(_objGroupMessagesModel.DisplayMessage);
                UserDialogs.Instance.HideHud();
            }
        }
        catch (System.Exception)
        {
            UserDialogs.Instance.HideHud();
        }
    }

    private void CheckUpdatedMessages()
    {
        // Fires first after 5000 ms and then every 5000 ms. It reuses objHeaderModel from
        // LoadItems and swallows errors, so the next tick simply tries again.
        _timerForUpdatingMessages = new GallaVik.Helpers.Timer(async (o) =>
        {
            try
            {
                if (DeleteOrSendInProgress)
                {
                }
                else
                {
                    // Id of the last message in the last group, the newest one shown; 0 when
                    // nothing is loaded yet.
                    int lastId = dategrouped?.LastOrDefault()?.LastOrDefault()?.Id ?? 0;
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetGroupMessages;
                    await Task.Yield();
                    _objGroupMessagesModel = await RestApi.Instance.GetWithGenericWrapper<Model.GenericWrapper<ResponseModel.GroupMessageResponse>>(new Get_API_Url().GetGroupMessages(_baseUrl, GroupModel.Id, pagenumber, pagecount), true, objHeaderModel, _objGroupMessagesModel);
                    if (_objGroupMessagesModel.StatusCode == GenericCodes.Success)
                    {
                        GallaVikPreferences.SetCDNUrl(_objGroupMessagesModel.Result.BaseUrl);
                        foreach (var item in _objGroupMessagesModel.Result.Messages)
                        {
                            if (item.MessageTimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                            {
                                item.HeaderDateFormat = AppResource.Today;
                            }
                            else if (item.MessageTimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                            {
                                item.HeaderDateFormat = AppResource.Yesterday;
                            }
                            else
                            {
                                item.HeaderDateFormat = $"{string.Format("{0:MMMM d, yyyy }", item.MessageTimeStamp.ToString("MMMM d, yyyy"))}";
                            }
                        }
                        var group = from dategroup in _objGroupMessagesModel.Result.Messages.OrderBy(x => x.MessageTimeStamp)
                                    group dategroup by dategroup.HeaderDateFormat
                                    into datedatagroup
                                    select new Grouping<string, GallaVik.ResponseModel.GroupMessage>(datedatagroup.Key.ToString(), datedatagroup);

                        // Only the bound collection is replaced, so the editor and its text stay
                        // as they are during polling.
                        dategrouped = new ObservableCollection<Grouping<string, GallaVik.ResponseModel.GroupMessage>>(group);
                        if (_objGroupMessagesModel.Result.Messages.Count > 0)
                        {
                            var scrollVal = (_objGroupMessagesModel.Result.Messages.OrderByDescending(x => x.MessageTimeStamp)).FirstOrDefault();
                            // Scrolls only when the newest id changed, so a poll that brings
                            // nothing new does not pull the user back to the bottom.
                            if (lastId != scrollVal.Id)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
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
                // Do Nothing
            }
        }, null, 5000, 5000);
    }

    /// <summary>
    /// Picks a video through the platform picker, stores it as base64 and records ".mp4" as the
    /// extension for the next send.
    /// </summary>
    public async void SelectVedio()
    {
        var image = new Image();
        var stream = await DependencyService.Get<IPicturePicker>().GetVideoStreamAsync();
        try
        {
            if (stream != null)
            {
                _imageinBase64 = Settings.Convertbase64(stream);
                FileExtension.SetFileExtension(".mp4");
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Opens the voice recorder popup with animation.
    /// </summary>
    public async void Audio()
    {
        var popup = new VoiceRecorder();
        await MopupService.Instance.PushAsync(popup, true);
    }


    /// <summary>
    /// Keeps the stored extension, except that ".pdf" becomes ".jpg", so an image picked after a
    /// PDF is not sent as a PDF.
    /// </summary>
    public async void SelectImage_Vedio()
    {
        var image = new Image();
        var stream = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();
        try
        {
            if (stream != null)
            {
                _imageinBase64 = Settings.Convertbase64(stream);
                if (FileExtension.GetExtension() == ".pdf")
                {
                    FileExtension.SetFileExtension(".jpg");
                }
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// When the permission check returns false, the no-permission toast is shown instead of the
    /// camera.
    /// </summary>
    private async void CameraButton_Clicked()
    {
        try
        {
            if (await Utility.CheckCameraAndStoragePermissionOnlyForAndroid())
            {
                var media = CrossMedia.Current;
                // Photos are medium size at quality 70 with metadata stripped. The extension is
                // set to ".jpg" here.
                var file = await media.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "GallaVik",
                    Name = "test.jpg",
                    SaveMetaData = false,
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 70
                });
                if (file != null)
                {
                    _imageinBase64 = Settings.Convertbase64(file.GetStream());
                    FileExtension.SetFileExtension(".jpg");
                    DependencyService.Get<IToast>().ShowToast(AppResource.ImageSelected);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                }
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.NoStoragePermission);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Sends the typed text and any stored attachment to the group, then sends a push request for
    /// each device type among the group's tokens. The text is captured before the try so the catch
    /// can put it back.
    /// </summary>
    public async void PostMessgaes()
    {
        var failed = false;
        var typed = _messageEntry?.Text;
        try
        {
            // Pauses the poll until the finally block resets the flag.
            DeleteOrSendInProgress = true;
            // Goes ahead when there is an attachment or non-blank text; whitespace alone with no
            // attachment sends nothing.
            if (_imageinBase64 != null || !string.IsNullOrEmpty(_messageEntry.Text.Trim()))
            {
                UserDialogs.Instance.ShowLoading();
                GallaVik.ResponseModel.HeaderModel objHeaderModel = GallaVik.Helpers.GenricHeaderSetting.SetHeader();
                GallaVik.ResponseModel.LoginDetailsModel login = GallaVikPreferences.GetLoginDetails();
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.SendGroupMessage;

                _objMessagePostResquestModel = new ResponseModel.GroupMessagePostModel
                {
                    Message = _messageEntry.Text,
                    GroupId = GroupModel.Id,
                    FromResidentId = login.ResidentId
                };

                if (_imageinBase64 != null)
                {
                    // With no recorded extension the file is sent as ".png". The file picker
                    // records none, so a picked file uses whatever extension an earlier pick left
                    // behind.
                    _objMessagePostResquestModel.Files = new List<ResponseModel.FileInput>{new FileInput{
                    Extension=string.IsNullOrEmpty(FileExtension.GetExtension())?".png":FileExtension.GetExtension(),
                    File= _imageinBase64
                }};
                }

                // The editor is cleared before the request; if the post fails the catch puts the
                // text back.
                _messageEntry.Text = string.Empty;

                await Task.Yield();
                // A failed call hands back null rather than an earlier reply, so it lands in the catch.
                _objMessageResponseModel = await RestApi.Instance.PostWithGenericWrapper<Model.GenericWrapper<ResponseModel.MessageResponseModel>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(_objMessagePostResquestModel), null);
                // Push requests go out only after a successful post to a group whose token list is
                // present.
                if (_objMessageResponseModel.StatusCode == GenericCodes.Success && GroupModel.Tokens != null)
                {
                    GenericWrapper<string> sendPushNotificationResponse = new GenericWrapper<string>();

                    // The device type is matched without regard to case, so "iOS" and "IOS" both
                    // count. The push URLs are used as they are, without the base URL.
                    List<string> iosTokens = GroupModel.Tokens.Where(x => x.DeviceType.ToLower() == "ios").Select(x => x.Token).ToList();

                    List<string> androidTokens = GroupModel.Tokens.Where(x => x.DeviceType.ToLower() == "android").Select(x => x.Token).ToList();
                    if (iosTokens.Any())
                    {
                        NotificationRequestModel notificationRequestModel = new NotificationRequestModel(null, true, "group")
                        {
                            Tokens = iosTokens,
                        };
                        _baseUrl = Domain.SendNotificationToIOS;
                        sendPushNotificationResponse = await RestApi.Instance.PostWithGenericWrapper<Model.GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(notificationRequestModel), sendPushNotificationResponse);
                    }

                    if (androidTokens.Any())
                    {
                        NotificationRequestModel notificationRequestModel = new NotificationRequestModel(null, true, "group")
                        {
                            Tokens = androidTokens,
                        };

                        _baseUrl = Domain.SendPushNotificationToANDROID;
                        sendPushNotificationResponse = await RestApi.Instance.PostWithGenericWrapper<Model.GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(notificationRequestModel), sendPushNotificationResponse);
                    }
                }
                else if (_objMessageResponseModel.StatusCode != GenericCodes.Success || _objMessageResponseModel.Errors != null)
                {
                    // Reached when the post failed, or when it succeeded but no tokens were
                    // present and the reply carries errors.
                    DependencyService.Get<IToast>().ShowToast(_objMessageResponseModel.DisplayMessage);
                }
            }
        }
        catch
        {
            // The typed text and the attachment stay for another try.
            failed = true;
            _messageEntry.Text = typed;
            DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
        }
        finally
        {
            // A send that threw keeps the page as it is, so the reload does not replace the editor.
            if (!failed)
            {
                // Reloading rebuilds the editor, which is why a failed send skips it.
                _imageinBase64 = null;
                LoadItems();
            }
            // The toolbar and the selection are cleared whether or not the send worked.
            this.ToolbarItems.Clear();
            listitemTapped.Clear();
            if (!failed)
            {
                _imageinBase64 = null;
                _messageEntry.Text = null;
            }
            UserDialogs.Instance.HideHud();
            DeleteOrSendInProgress = false;
        }
    }

    /// <summary>
    /// Asks for confirmation, then posts the selected ids for deletion and reloads when the server
    /// accepts. Cancelling resets the row colours instead.
    /// </summary>
    private async void ListitemDeleted_Clicked(object sender, EventArgs e)
    {
        try
        {
            if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
            {
                Message = AppResource.DeleteMessagesWarning,
                OkText = AppResource.Delete,
                CancelText = AppResource.Cancel,
            }))
            {
                UserDialogs.Instance.ShowLoading();
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.DeleteGroupMessage;
                listView.BackgroundColor = Colors.White;
                // The body is the selected ids as a JSON array; for example, ids 12 and 15 become
                // "[12,15]".
                deleteResponse = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<DeleteMessageResponse>>(_baseUrl, true, GenricHeaderSetting.SetHeader(), JsonConvert.SerializeObject(listitemTapped.ToArray()), deleteResponse);

                if (deleteResponse.StatusCode == GenericCodes.Success)
                {
                    // A successful call can still refuse the delete; then the list stays as it is
                    // and a toast explains why.
                    if (deleteResponse.Result.IsValid)
                    {
                        LoadItems();
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToast(AppResource.CannotDeleteMessage);
                    }
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(deleteResponse.DisplayMessage);
                }
            }
            else
            {
                listView.BackgroundColor = Colors.White;
                ResetBackgroundColor();
            }
        }
        catch
        {
            // Do Nothing
        }
        finally
        {
            // Runs on every path, so the selection is empty after each attempt.
            DeleteOrSendInProgress = false;
            UserDialogs.Instance.HideHud();
            this.ToolbarItems.Clear();
            listitemTapped.Clear();
        }
    }

    /// <summary>
    /// Copies the text of the selected messages in selection order, separated by blank lines, and
    /// then clears the selection and the row colours.
    /// </summary>
    private async void copyTool_Clicked(object sender, EventArgs e)
    {
        try
        {
            string copyText = string.Empty;
            foreach (var item in listitemTapped)
            {
                // Each text is looked up in the last fetched reply and prefixed with two newlines.
                // For example, selecting A then B builds "\n\nA\n\nB".
                copyText = copyText + "\n\n" + _objGroupMessagesModel.Result.Messages.SingleOrDefault(x => x.Id == item).Message;
            }
            if (!string.IsNullOrEmpty(copyText))
            {
                // Dropping the first two characters removes the leading separator, so the example
                // becomes "A\n\nB".
                await Clipboard.SetTextAsync(copyText.Remove(0, 2));
                DependencyService.Get<IToast>().ShowToast("Copied");
            }
        }
        catch
        {
            // Do Nothing
        }
        finally
        {
            this.ToolbarItems.Clear();
            listitemTapped.Clear();
            ResetBackgroundColor();
        }
    }

    /// <summary>
    /// Stores a picked file as base64 but, unlike the image and video pickers, records no
    /// extension.
    /// </summary>
    public async void GetFileStreamAsync()
    {
        var stream = await DependencyService.Get<IPicturePicker>().GetFileStreamAsync();
        try
        {
            if (stream != null)
            {
                _imageinBase64 = Settings.Convertbase64(stream);
                DependencyService.Get<IToast>().ShowToast(AppResource.FileSelected);
            }
            else
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
            }
        }
        catch (System.Exception)
        {
        }
    }

    public void ResetBackgroundColor()
    {
        // Broadcasts "ResetColor" with the sender "SunriseGroupPage" and the value "White" to
        // whatever subscribes to that message.
        MessagingCenter.Send("SunriseGroupPage", "ResetColor", "White");
    }
}
