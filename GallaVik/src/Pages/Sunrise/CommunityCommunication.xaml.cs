/*
 * Shows one resident's community message thread, grouped under day headings, and lets the user
 * attach media and post or delete messages. The constructor reads the base URL and login details,
 * then LoadItems fetches messages and builds the list and composer. OnAppearing starts a
 * five-second poll that refetches and replaces dategrouped, and OnDisappearing disposes that poll.
 * The pickers fill _mediainBase64List, which PostMessgaes sends before reloading. The static
 * DeleteOrSendInProgress flag pauses polling during a send or delete, and the static
 * listitemTapped holds the message ids that the copy and delete handlers read.
 */
using Controls.UserDialogs.Maui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Primitives;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using Microsoft.Maui.Controls.Shapes;
using GallaVik.ResponseModel;
using GallaVik.Helpers;
using GallaVik.ViewModel;
using GallaVik.Model;
using GallaVik.ApiHandler;
using GallaVik.GenricMethod;
using Newtonsoft.Json;
using SyroNex.MediaPlugin;
using Microsoft.Maui.Storage;
using GallaVik.DependancyService;

namespace GallaVik.Pages.Sunrise
{
    public partial class CommunityCommunication : ContentPage, INotifyPropertyChanged
    {
        #region -------------Private variables--------------

        string _baseUrl;
        LoginDetailsModel _loginDetails;
        /// <summary>
        /// Last fetch result. LoadItems and the poll overwrite it, and copyTool_Clicked reads
        /// message bodies from it, so copying sees the most recent poll's data.
        /// </summary>
        GenericWrapper<MessagesModel> _objMessagesModel;
        GenericWrapper<MessageResponseModel> _objMessageResponseModel;
        /// <summary>
        /// Pending attachments as base64 strings with extensions. Each picker replaces the whole
        /// list instead of appending, so only the latest selection is sent.
        /// </summary>
        List<FileInput> _mediainBase64List;
        Editor _messageEntry;
        ListView listView;
        /// <summary>
        /// Static, so it holds the navigation of whichever instance last ran LoadItems.
        /// </summary>
        public static INavigation _navigation;
        Helpers.Timer _timerForUpdatingMessages;
        /// <summary>
        /// The message module whose abbreviation matches "r2c" case-insensitively. LoadItems sets
        /// it and the poll reuses it, so a poll tick before LoadItems has set it throws and is
        /// caught.
        /// </summary>
        MessageModules module;
        HeaderModel objHeaderModel;
        Label lblImageCountInfo;

        #endregion

        #region -------------Variables--------------
        LoginModel _objLoginModel = new LoginModel();
        /// <summary>
        /// Backing field for the grouped list source. The list view binds to the dategrouped
        /// property, so a new collection must be assigned through the setter to raise
        /// PropertyChanged.
        /// </summary>
        private ObservableCollection<Grouping<string, MessageModel>> _dategrouped;
        public event PropertyChangedEventHandler PropertyChanged;
        public ObservableCollection<Grouping<string, MessageModel>> dategrouped
        {
            get
            {
                return _dategrouped;
            }

            set
            {
                _dategrouped = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("dategrouped"));
                }
            }
        }
        /// <summary>
        /// Page arguments passed to every fetch. Nothing in this class changes them, so each
        /// request asks for page 1 with a size of 100.
        /// </summary>
        public int pagenumber = 1;
        public int pagecount = 100;

        MessageRequestModel _objMessageRequestModel = new MessageRequestModel();
        MessagePostResquestModel _objMessagePostResquestModel = new MessagePostResquestModel();
        private string ext = string.Empty;
        /// <summary>
        /// Ids of the messages the user has selected. The copy and delete handlers read it, and the
        /// send, copy and delete paths clear it when they finish.
        /// </summary>
        public static List<int> listitemTapped = new List<int>();
        public static ToolbarItem listitemDeleted = new ToolbarItem();
        public static ToolbarItem copyTool = new ToolbarItem();
        /// <summary>
        /// While true, each poll tick returns at once, so a refresh cannot replace the list during
        /// a send or a delete. The finally blocks of PostMessgaes and ListitemDeleted_Clicked set
        /// it back to false.
        /// </summary>
        public static bool DeleteOrSendInProgress = false;
        #endregion

        #region -------------Constructor--------------

        public CommunityCommunication()
        {
            try
            {
                Title = AppResource.CommunityCommunication;
                // LoadItems overwrites this with the GetMessages URL before fetching.
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessage;
                _loginDetails = GallaVikPreferences.GetLoginDetails();
                InitializeComponent();
                // LoadItems is async void, so only exceptions thrown before its first await reach
                // the catch below. Later failures are handled inside LoadItems.
                LoadItems();
            }

            catch (Exception ex)
            {
                DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
            }
        }

        #endregion

        #region -------Overrides-----------------------
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Expects the page to sit inside a NavigationPage that sits inside a FlyoutPage.
                // If the cast fails, the empty catch swallows the error and the method still
                // returns true.
                FlyoutPage parentPage = (FlyoutPage)this.Parent.Parent;
                parentPage.Detail = new NavigationPage(new Home())
                { BarBackgroundColor = Color.FromArgb(GallaVik.Helpers.Constant.BaseColor), HeightRequest = 50 };
            }

            catch (Exception ex)
            { }

            // Returning true stops the default back navigation, so Back always swaps the flyout
            // detail to Home instead of popping this page.
            return true;
        }

        protected override void OnAppearing()
        {
            App.UseCustomKeyboardHeight = true;

            // New toolbar items and handlers are created on every appearance. Each handler is
            // subscribed once per new instance, so repeated appearances do not stack handlers on
            // the same item.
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
                DependencyService.Get<INavigationBarColorChanger>().changeColor("white");
            }

            // Starts a fresh poll timer on every appearance. OnDisappearing disposes it, so
            // OnAppearing must have run before OnDisappearing is called.
            CheckUpdatedMessages();
        }

        protected override void OnDisappearing()
        {
            App.UseCustomKeyboardHeight = false;
            // Stops the poll so it does not keep fetching after the page is hidden.
            _timerForUpdatingMessages.Dispose();
            base.OnDisappearing();
        }
        #endregion

        #region--------Methods-------
        public async void LoadItems()
        {
            try
            {
                _navigation = Navigation;
                // LoadItems runs again after each successful send and delete, so the layout is
                // cleared first to rebuild it without duplicate views.
                mainLayout.Children.Clear();
                _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessages;
                await Task.Yield();
                objHeaderModel = GenricHeaderSetting.SetHeader();

                // The loading overlay is hidden on the success path, the failure path and in the
                // catch.
                UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
                // If no module matches "r2c", module is null and module.Id on the next line
                // throws. The catch then only hides the overlay.
                module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals("r2c")).FirstOrDefault();
                _objMessagesModel = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<MessagesModel>>(new Get_API_Url().GetMessagesUpdated(_baseUrl, _loginDetails.ResidentId, module.Id, pagenumber, pagecount), true, objHeaderModel, _objMessagesModel);

                if (_objMessagesModel.StatusCode == GenericCodes.Success)
                {
                    var objMessage = _objMessagesModel.Result.Result;
                    GallaVikPreferences.SetCDNUrl(_objMessagesModel.Result.BaseUrl);
                    foreach (var item in objMessage.Messages)
                    {
                        item.CommincationUser.AbsoluteProfilePath = DomainUrl.Attachment() + @item.CommincationUser.ProfilePath;
                        // The day is found by comparing "dd/MM/yyyy" strings, so the time of day
                        // is ignored. A message at 23:59 the day before gets "Yesterday", and one
                        // at 00:01 today gets "Today". Anything older gets a formatted date with
                        // the weekday.
                        if (item.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                        {
                            item.HeaderDateFormat = AppResource.Today;
                        }
                        else if (item.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                        {
                            item.HeaderDateFormat = AppResource.Yesterday;
                        }
                        else
                            item.HeaderDateFormat = Utility.FormattedDateWithDay(item.TimeStamp);

                    }
                    // Keeps approved messages only and sorts them by time before grouping. GroupBy
                    // yields groups in the order their keys first appear and keeps element order,
                    // so the day groups and the messages inside them both come out oldest first.
                    var enumerable = objMessage.Messages.Where(x => x.IsApproved).OrderBy(x => x.TimeStamp).GroupBy(objMessageModel => objMessageModel.HeaderDateFormat).Select(datedatagroup => new Grouping<string, MessageModel>(datedatagroup.Key.ToString(), datedatagroup));
                    dategrouped = new ObservableCollection<Grouping<string, MessageModel>>(enumerable);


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

                    listView = new ListView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BindingContext = this,
                        BackgroundColor = Colors.White,
                        IsGroupingEnabled = true,
                        GroupHeaderTemplate = new DataTemplate(() => new MessageHeaderCell()),
                        HasUnevenRows = true,
                        SeparatorVisibility = SeparatorVisibility.None,
                        ItemTemplate = new DataTemplate(() => new CommunityCommunicationMessageTemplate())
                    };
                    // Bound, so the collection the poll replaces shows too.
                    listView.SetBinding(ListView.ItemsSourceProperty, "dategrouped");

                    var attachattment = new Image()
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

                    var sendMail = new Image()
                    {
                        Source = "send.png",
                        HeightRequest = 35,
                        WidthRequest = 35,
                        Margin = new Thickness(0, 0, 7, 0),
                        IsVisible = true
                    };                    

                    // Scrolls to the newest message by timestamp, taken from all fetched messages,
                    // approved or not. Animation is turned off on Android.
                    if (objMessage.Messages.Count > 0)
                    {
                        var scrollVal = objMessage.Messages.OrderByDescending(x=> x.TimeStamp).FirstOrDefault();

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            listView.ScrollTo(scrollVal, ScrollToPosition.End, animated: !Utility.IsAndroid());
                        });                        
                    }

                    mainLayout.Children.Add(listView);
                    mainLayout.Children.Add(lblImageCountInfo);
                    // The composer is shown to non-family users, and to family users only when
                    // their permission has CanAdd. Otherwise sendLayout is left as it was.
                    if (!GallaVikPreferences.GetIsFamilyUser() || (GallaVikPreferences.GetLoginDetails().UserPermission != null && GallaVikPreferences.GetLoginDetails().UserPermission.CanAdd))
                    {
                        sendLayout.Children.Clear();
                        sendLayout.Children.Add(attachattment);
                        sendLayout.Children.Add(_messageEntry);
                        sendLayout.Children.Add(sendMail);
                    }
                    // Android adds a File option to the attachment sheet. Other platforms offer
                    // only Image and Camera.
                    if (Utility.IsAndroid())
                    {
                        var addMediaImageTap = new TapGestureRecognizer();
                        addMediaImageTap.Tapped += (s, e) =>
                        {
                            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                                .SetTitle(AppResource.ChooseMediaType)
                                .Add(AppResource.Image, () => SelectImage())
                                .Add(AppResource.File, () => GetFileStreamAsync())
                                .Add(AppResource.Camera, () => CameraButton_Clicked()));
                        };
                        attachattment.GestureRecognizers.Add(addMediaImageTap);
                    }

                    else
                    {
                        var addImageTap = new TapGestureRecognizer();
                        addImageTap.Tapped += (s, e) =>
                        {
                            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                                .SetTitle(AppResource.ChooseMediaType)
                                .Add(AppResource.Image, () => SelectImage())
                                .Add(AppResource.Camera, () => CameraButton_Clicked()));
                        };
                        attachattment.GestureRecognizers.Add(addImageTap);                        
                    }
                    var sendMessageTap = new TapGestureRecognizer();

                    sendMessageTap.Tapped += (s, e) =>
                    {
                        // PostMessgaes is async void, so the tap handler does not wait for it. Its
                        // own try/finally handles errors and resets the state.
                        PostMessgaes();
                    };

                    sendMail.GestureRecognizers.Add(sendMessageTap);
                    UserDialogs.Instance.HideHud();
                }

                else
                {
                    DependencyService.Get<IToast>().ShowToast(_objMessagesModel.DisplayMessage);
                    UserDialogs.Instance.HideHud();
                }
            }
            catch (Exception e)
            {
                UserDialogs.Instance.HideHud();
            }
        }

        #region// polling

        /// <summary>
        /// To get the new messages
        /// </summary>
        private void CheckUpdatedMessages()
        {
            // The 5000 ms due time and period mean the first tick comes five seconds after
            // appearing and then one follows every five seconds. The callback repeats LoadItems'
            // fetch, date labelling and grouping, but it only replaces dategrouped and leaves the
            // layout alone.
            _timerForUpdatingMessages = new Helpers.Timer(async o =>
            {
                try
                {
                    if (DeleteOrSendInProgress)
                    {
                        return;
                    }
                    // This is the newest message id shown before this refresh (0 for none). It is compared
                    // below so that a poll with no new message leaves the scroll position alone.
                    var lastId = dategrouped?.LastOrDefault()?.LastOrDefault()?.MessageId ?? 0;

                    // Reset on every tick because PostMessgaes and ListitemDeleted_Clicked point
                    // _baseUrl at other endpoints.
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMessages;

                    await Task.Yield();

                    // Reuses module and objHeaderModel from LoadItems. If either is not set yet,
                    // the exception is caught below and the tick does nothing.
                    _objMessagesModel = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<MessagesModel>>(new Get_API_Url().GetMessagesUpdated(_baseUrl, _loginDetails.ResidentId, module.Id, pagenumber, pagecount), true, objHeaderModel, _objMessagesModel);
                    if (_objMessagesModel.StatusCode == GenericCodes.Success)
                    {
                        var objMessage = _objMessagesModel.Result.Result;
                        GallaVikPreferences.SetCDNUrl(_objMessagesModel.Result.BaseUrl);
                        foreach (var item in objMessage.Messages)
                        {
                            item.CommincationUser.AbsoluteProfilePath = DomainUrl.Attachment() + @item.CommincationUser.ProfilePath;
                            if (item.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                            {
                                item.HeaderDateFormat = AppResource.Today;
                            }
                            else if (item.TimeStamp.ToString("dd/MM/yyyy") == DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"))
                            {
                                item.HeaderDateFormat = AppResource.Yesterday;
                            }
                            else
                                item.HeaderDateFormat = Utility.FormattedDateWithDay(item.TimeStamp);

                        }
                        var enumerable = objMessage.Messages.Where(x => x.IsApproved).OrderBy(x => x.TimeStamp).GroupBy(objMessageModel => objMessageModel.HeaderDateFormat).Select(datedatagroup => new Grouping<string, MessageModel>(datedatagroup.Key.ToString(), datedatagroup));

                        dategrouped = new ObservableCollection<Grouping<string, MessageModel>>(enumerable);


                        if (objMessage.Messages.Count > 0)
                        {
                            var scrollVal = objMessage.Messages.OrderByDescending(x => x.TimeStamp).FirstOrDefault();

                            // Scrolls only when the newest fetched message differs from the last
                            // one shown. For example, if lastId is 40 and the newest is still 40,
                            // the user's scroll position is kept. If a message 41 arrives, the
                            // list jumps to it.
                            if (lastId != scrollVal.MessageId)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    listView.ScrollTo(scrollVal, ScrollToPosition.End, animated: !Utility.IsAndroid());
                                });

                            }
                        }

                    }

                }
                catch
                {

                }
            }, null, 5000, 5000); //5 seconds

        }
        #endregion

        #region Select Video
        public async void SelectVedio()
        {
            lblImageCountInfo.IsVisible = false;
            var stackLayout = new Image();

            // The picker is awaited outside the try, so an exception from it is not caught here.
            var stream = await DependencyService.Get<IPicturePicker>().GetVideoStreamAsync();
            try
            {
                if (stream != null)
                {
                    // A video replaces any pending attachments with a single ".mp4" entry.
                    // SetFileExtension records the extension that PostMessgaes later reads back
                    // through FileExtension.GetExtension.
                    _mediainBase64List = new List<FileInput>();
                    _mediainBase64List.Add(new FileInput()
                    {
                        File = Settings.Convertbase64(stream),
                        Extension = ".mp4"
                    });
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
        #endregion // Select Video

        #region Audio
        public async void Audio()
        {
            lblImageCountInfo.IsVisible = false;
            // Opens the recorder as a popup. Nothing here adds its output to _mediainBase64List.
            var videoPage = new VoiceRecorder();
            await Mopups.Services.MopupService.Instance.PushAsync(videoPage);
        }
        #endregion // Audio
        #region Select Image And Video

        public async void SelectImage_Vedio()
        {
            lblImageCountInfo.IsVisible = false;
            var stackLayout = new Image();

            var stream = await DependencyService.Get<IPicturePicker>().GetImageVedioStreamAsync();
            try
            {
                if (stream != null)
                {
                    // The extension comes from FileExtension, not from the stream. This local ext
                    // hides the class field of the same name.
                    var ext = FileExtension.GetExtension();
                    _mediainBase64List = new List<FileInput>();

                    _mediainBase64List.Add(new FileInput()
                    {
                        File = Settings.Convertbase64(stream),
                        Extension = ext
                    });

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
        #endregion // Select Image And Video

        #region Select Image
        public async void SelectImage()
        {
            try
            {
                lblImageCountInfo.IsVisible = false;
                // On iOS the navigation bar is turned black while the picker is shown and white
                // afterwards, matching the white set in OnAppearing.
                if (Utility.IsIOS())
                {
                    DependencyService.Get<INavigationBarColorChanger>().changeColor("black");
                    var imageFiles = await Media.Current.PickPhotosAsync();
                    if (imageFiles.Any())
                    {
                        _mediainBase64List = new List<FileInput>();
                        foreach (var eachImage in imageFiles)
                        {
                            _mediainBase64List.Add(new FileInput()
                            {
                                File = Settings.Convertbase64((eachImage).GetStream()),
                                Extension = ".png"
                            });
                        }
                        // Fills the "{count}" placeholder in the notice label. LoadItems creates
                        // the label anew each time it runs, which restores the placeholder text.
                        lblImageCountInfo.Text = lblImageCountInfo.Text.Replace("{count}", _mediainBase64List.Count.ToString());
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
                    // On other platforms, picked photos are resized to Medium at 70% quality with
                    // metadata dropped before encoding.
                    var imageFile = await Plugin.Media.CrossMedia.Current.PickPhotosAsync(new Plugin.Media.Abstractions.PickMediaOptions
                    {
                        SaveMetaData = false,
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                        CompressionQuality = 70
                    });

                    if (imageFile.Any())
                    {
                        _mediainBase64List = new List<FileInput>();
                        foreach (var eachImage in imageFile)
                        {
                            // Every picked image is tagged ".png" whatever its source format.
                            _mediainBase64List.Add(new FileInput()
                            {
                                File = Settings.Convertbase64(eachImage.GetStream()),
                                Extension = ".png"
                            });
                        };
                        lblImageCountInfo.Text = lblImageCountInfo.Text.Replace("{count}", _mediainBase64List.Count.ToString());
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
        #endregion // Select Image

        #region LUNCH Camera
        private async void CameraButton_Clicked()
        {
            try
            {
                lblImageCountInfo.IsVisible = false;
                // The camera opens only when the permission check passes. Otherwise a toast is
                // shown and nothing is selected.
                if (await Utility.CheckCameraAndStoragePermissionOnlyForAndroid())
                {
                    var imageFile = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        Directory = "GallaVik",
                        Name = "test.jpg",
                        SaveMetaData = false,
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                        CompressionQuality = 70
                    });

                    if (imageFile != null)
                    {
                        _mediainBase64List = new List<FileInput>();

                        // A camera shot replaces any pending attachments with one entry tagged
                        // ".png", even though it is saved under a .jpg name.
                        _mediainBase64List.Add(new FileInput()
                        {
                            File = Settings.Convertbase64(imageFile.GetStream()),
                            Extension = ".png"
                        });

                        DependencyService.Get<IToast>().ShowToast(AppResource.ImageSelected);
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToast(AppResource.UserCancelGallery);
                    }
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion // Lunch Camera

        #region -------------Post Messages--------------
        public async void PostMessgaes()
        {
            var failed = false;
            // The text is captured before anything runs, so the catch can put it back after the
            // editor has been cleared.
            var typed = _messageEntry?.Text;
            try
            {
                {
                    lblImageCountInfo.IsVisible = false;
                    // Set before the empty-input check. If there is nothing to send, the finally
                    // block clears it again right away.
                    DeleteOrSendInProgress = true;
                    // Sends when there is at least one attachment or non-blank text. A message
                    // made only of whitespace with no attachment does nothing.
                    if ((_mediainBase64List != null && _mediainBase64List.Any()) || !string.IsNullOrEmpty(_messageEntry.Text.Trim()))
                    {
                        UserDialogs.Instance.ShowLoading();
                        _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.SendMessage;

                        //Creating input
                        var Module = GallaVikPreferences.GetMessageModules().Where(x => x.Abbreviation.ToLower().Equals("r2c")).FirstOrDefault();
                        _objMessagePostResquestModel.RoleId = GenericCodes.RoleIdForSunriseResident;
                        _objMessagePostResquestModel.ModuleId = Module.Id;
                        _objMessagePostResquestModel.ModuleKey = Module.Abbreviation;
                        _objMessagePostResquestModel.UserId = _loginDetails.UserId;
                        _objMessagePostResquestModel.ResidentId = _loginDetails.ResidentId;
                        // The message is addressed to the logged-in resident alone.
                        _objMessagePostResquestModel.SelectedResidents = new int[] { _loginDetails.ResidentId };

                        _objMessagePostResquestModel.MessageContent = _messageEntry.Text;
                        _objMessagePostResquestModel.Files = _mediainBase64List;

                        _objMessagePostResquestModel.FileExtension = FileExtension.GetExtension();
                        // If no extension was recorded, ".png" is used. If one was recorded and
                        // attachments exist, the first attachment's own extension wins. For
                        // example, after a video was picked once and then two images, GetExtension
                        // still gives ".mp4", but ".png" from the first image is sent.
                        if (_objMessagePostResquestModel.FileExtension == null)
                        {
                            _objMessagePostResquestModel.FileExtension = ".png";
                        }
                        else if (_mediainBase64List != null && _mediainBase64List.Any())
                        {
                            _objMessagePostResquestModel.FileExtension = _mediainBase64List.FirstOrDefault().Extension;
                        }

                        // The editor is cleared before the network call so the text disappears at
                        // once. The catch restores it if the call throws.
                        _messageEntry.Text = string.Empty;
                        await Task.Yield();
                        // A failed call hands back null rather than an earlier reply, so it lands in the catch.
                        _objMessageResponseModel = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<MessageResponseModel>>(_baseUrl, true, GenricHeaderSetting.SetHeader(), JsonConvert.SerializeObject(_objMessagePostResquestModel), null);


                        if (_objMessageResponseModel.StatusCode == GenericCodes.Success && _objMessageResponseModel.Errors == null)
                        {
                            _messageEntry.Text = string.Empty;

                            // After a successful send, a push request goes to each admin device
                            // type that has tokens. Device types are compared case-insensitively,
                            // and iOS and Android go to separate endpoints.
                            if (App.AdminMobileTokens != null && App.AdminMobileTokens.Any())
                            {
                                var resultNotification = new GenericWrapper<string>();
                                var objHeaderModel = GenricHeaderSetting.SetHeader();
                                var iosToken = App.AdminMobileTokens.Where(x => x.DeviceType.ToLower() == "ios").Select(x => x.Token).ToList();
                                var androidTokens = App.AdminMobileTokens.Where(x => x.DeviceType.ToLower() == "android").Select(x => x.Token).ToList();

                                if (iosToken.Any())
                                {

                                    var objNotificationRequestModelIos = new NotificationRequestModel(null, true, "community")
                                    {
                                        Tokens = iosToken
                                    };
                                    _baseUrl = Domain.SendNotificationToIOS;
                                    resultNotification = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(objNotificationRequestModelIos), resultNotification);
                                }

                                if (androidTokens.Any())
                                {
                                    var objNotificationRequestModelAndroid = new NotificationRequestModel(null, true, "community")
                                    {
                                        Tokens = androidTokens
                                    };
                                    _baseUrl = Domain.SendPushNotificationToANDROID;
                                    resultNotification = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<string>>(_baseUrl, true, objHeaderModel, JsonConvert.SerializeObject(objNotificationRequestModelAndroid), resultNotification);
                                }
                            }

                            UserDialogs.Instance.HideHud();
                            // Rebuilds the whole page so the sent message shows up. LoadItems
                            // clears the layout first.
                            LoadItems();

                        }

                        else
                        {
                            // A non-success reply only shows the server message. failed stays
                            // false, so the finally block still discards the attachments.
                            DependencyService.Get<IToast>().ShowToast(_objMessageResponseModel.DisplayMessage);
                        }
                    }
                }
            }
            catch
            {
                // The typed text and the attachments stay for another try.
                failed = true;
                _messageEntry.Text = typed;
                DependencyService.Get<IToast>().ShowToast(AppResource.NetConnectionCheck);
            }
            finally
            {
                // Runs on every path. It clears the toolbar and the selection, drops the
                // attachments and text unless the send threw, and clears DeleteOrSendInProgress so
                // polling resumes.
                ToolbarItems.Clear();
                listitemTapped.Clear();
                if (!failed)
                {
                    _mediainBase64List = new List<FileInput> { };
                    _messageEntry.Text = "";
                }

                UserDialogs.Instance.HideHud();
                DeleteOrSendInProgress = false;
            }
        }
        #endregion

        #region Copy Message

        private async void copyTool_Clicked(object sender, EventArgs e)

        {
            try
            {
                string messageBody = string.Empty;
                // Each selected body is added with a "\n\n" prefix in selection order. Bodies are
                // looked up by id in the last fetched result.
                foreach (var item in listitemTapped)
                {
                    messageBody = messageBody + "\n\n" +
                        _objMessagesModel.Result.Result.Messages.
                        SingleOrDefault(x => (x.MessageId == item)).Message;
                }

                if (!string.IsNullOrEmpty(messageBody))
                {
                    // Remove(0, 2) strips the leading separator. For ids [5, 9] with bodies "A"
                    // and "B", the string "\n\nA\n\nB" becomes "A\n\nB".
                    await Clipboard.SetTextAsync(messageBody.Remove(0, 2));
                    DependencyService.Get<IToast>().ShowToast("Copied");
                }
            }
            catch
            {

            }
            finally
            {
                // Selection, toolbar and row colours are reset whether the copy worked or not.
                ToolbarItems.Clear();
                listitemTapped.Clear();
                ResetBackgroundColor();
            }
        }
        #endregion

        #region Delete Message
        private async void ListitemDeleted_Clicked(object sender, EventArgs e)
        {
            try
            {
                var config = new ConfirmConfig()
                {
                    Message = AppResource.DeleteMessagesWarning,
                    OkText = AppResource.Delete,
                    CancelText = AppResource.Cancel
                };

                var confirmation = await UserDialogs.Instance.ConfirmAsync(config);
                if (confirmation)
                {
                    UserDialogs.Instance.ShowLoading();
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.DeleteMessages;
                    listView.BackgroundColor = Colors.White;

                    bool isDeleted = false;

                    // Selected ids are sent as one comma-joined string, so [3, 7] becomes "3,7".
                    var test = string.Join(",", listitemTapped.Select(x => x.ToString()));
                    // The delete runs as a GET that returns a bool. Only true triggers a reload.
                    isDeleted = await RestApi.Instance.GetAsyncData_GetApi<bool>(new Get_API_Url().DeleteMessageForFamilyUser(_baseUrl, _loginDetails.UserId, test), true, objHeaderModel, isDeleted);

                    if (isDeleted)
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
                    // On cancel, the row highlights are reset and nothing is sent.
                    listView.BackgroundColor = Colors.White;
                    ResetBackgroundColor();
                }
            }

            catch
            {

            }
            finally
            {
                // Clears DeleteOrSendInProgress so polling resumes, and clears the selection and
                // toolbar, whatever the outcome.
                DeleteOrSendInProgress = false;
                UserDialogs.Instance.HideHud();
                ToolbarItems.Clear();
                listitemTapped.Clear();
            }
        }
        #endregion
        #region Select File
        public async void GetFileStreamAsync()
        {
            // The picker is awaited outside the try, so an exception from it is not caught here.
            var stream = await DependencyService.Get<IPicturePicker>().GetFileStreamAsync();

            try
            {
                if (stream != null)
                {
                    // A picked file replaces any pending attachments with one entry. Its extension
                    // is read from FileExtension at this moment.
                    _mediainBase64List = new List<FileInput>();
                    _mediainBase64List.Add(new FileInput()
                    {
                        File = Settings.Convertbase64(stream),
                        Extension = FileExtension.GetExtension()
                    });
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
        #endregion // Select File
        public void ResetBackgroundColor()
        {
            // Broadcasts "ResetColor" with the sender "StaffMessagePage" and the argument "White".
            // Any subscriber registered for that message and a string sender receives it.
            MessagingCenter.Send("StaffMessagePage", "ResetColor", "White");
        }
        #endregion
    }
}
