/*
 * Builds a chat-row cell for one message whenever its binding context changes: it lays out sender
 * avatar, HTML-formatted text, attachment thumbnails or icons and a time label. Messages from the
 * logged-in user are aligned right with the avatar after the bubble, and others are aligned left
 * with the avatar first. Tapping the row toggles it in the shared `Pages.Message.listitemTapped`
 * selection and swaps the page's toolbar. A "ResetColor" message clears the highlight. Document
 * icons start a download through `DownlodFile`, which on non-iOS polls the download manager
 * through `IsDownloading` until the file reaches a final state.
 */
using Controls.UserDialogs.Maui;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using GallaVik.Converters;
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages;
using GallaVik.ResponseModel;
namespace GallaVik.CustomeLayout
{
    /// <summary>
    /// A view cell whose whole view is rebuilt in code on each binding change, so nothing survives
    /// from a previous message except the fields below.
    /// </summary>
    public class MessageTemplate : ViewCell
    {
        /// <summary>
        /// Collects one view per attachment of the current message, in attachment order; it is
        /// recreated only when the message has attachments.
        /// </summary>
        List<Image> Attachment_Image_List;
        private string _extension;
        string ext = string.Empty;
        private readonly Image Attachment_Image;
        Image VideoImage;
        Image PdfImage;
        /// <summary>
        /// Loop flag for `DownlodFile`; it is shared by every download started from this cell and
        /// reset to true before each poll loop.
        /// </summary>
        bool isDownloading = true;

        bool _isImage;
        LoginDetailsModel _loginDetails;
        /// <summary>
        /// Any exception while building, including a binding context that is not a `MessageModel`,
        /// is swallowed, and the cell keeps whatever `View` it had before.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            try
            {
                // The login details are read on every binding, so a change of the signed-in user
                // takes effect on the next rebind.
                _loginDetails = GallaVikPreferences.GetLoginDetails();
                var item = BindingContext as MessageModel;
                long userId = item.CommincationUser.UserId;
                string img = item.CommincationUser.AbsoluteProfilePath;
                // 12-hour clock with designator; for example 14:05 becomes "02:05 PM" under a
                // culture that uses AM/PM.
                string time = item.TimeStamp.ToString("hh:mm tt");
                // The model's own `Message` is overwritten with the formatted string, so the bound
                // item is changed as well as displayed.
                item.Message = Utility.GetHtmlFormattedString(item.Message);
                StackLayout stacklayoutMessageView = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 3, 0, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                StackLayout ProfileLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                StackLayout MessageLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                StackLayout stacklayoutTime = new StackLayout()
                {
                    Margin = new Thickness(3, 0, 0, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                StackLayout MessageStack = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical
                };
                StackLayout TimeStack = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical
                };

                StackLayout stacklayoutMessage = new StackLayout()
                {
                    Margin = new Thickness(0, 0, 3, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The time label aligns to the same side as the bubble: end for own messages,
                // start for others.
                Label labelTime = new Label()
                {
                    HorizontalTextAlignment = userId == _loginDetails.UserId ? TextAlignment.End : TextAlignment.Start,
                    FontSize = Constant.HeaderFontSize,
                    VerticalOptions = LayoutOptions.End
                };
                labelTime.VerticalTextAlignment = TextAlignment.End;
                labelTime.Text = time;
                Microsoft.Maui.Controls.Shapes.RoundRectangle roundRect = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    CornerRadius = 75
                };
                StackLayout stacklayoutAvatar = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Border borderAvatar = new Border
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    StrokeShape = roundRect,
                    StrokeThickness = 0.5,
                    Margin = 0
                };
                Image imageAvatar = new Image
                {
                    Source = img,
                    WidthRequest = 40,
                    HeightRequest = 40,
                };
                borderAvatar.Content = imageAvatar;
                stacklayoutAvatar.Children.Add(borderAvatar);
                // `TestFormate` is the trimmed text used both for rendering and for deciding
                // whether the text bubble is shown at all.
                string TestFormate = item.Message != null ? item.Message.Trim() : string.Empty;
                string userName = item?.CommincationUser?.Name;
                HtmlLabelConverter htmlConverter = new HtmlLabelConverter();
                // The converter's spans are appended after an optional bold sender-name span
                // followed by two line breaks, so the name sits above the body.
                FormattedString htmlLabel = (FormattedString)htmlConverter.Convert(TestFormate, null, null, null);
                FormattedString formattedString = new FormattedString();
                if (!string.IsNullOrEmpty(userName))
                {
                    formattedString.Spans.Add(new Span()
                    {
                        Text = userName + "\n\n",
                        FontAttributes = FontAttributes.Bold
                    });
                }
                foreach (var span in htmlLabel.Spans)
                {
                    formattedString.Spans.Add(span);
                }
                // Two frames are prepared but only one is added. The gray or other-colored frame
                // is for incoming messages, and the right-margin of 50 keeps them off the far
                // edge. Both frames are capped at 85% of screen width.
                Frame messageOtherFrame = new Frame
                {
                    BackgroundColor = GallaVikPreferences.GetIsSunrise() ? Color.FromArgb(Constant.MessageFrameColorGray) : Color.FromArgb(Constant.SmileMessageOtherFrame),
                    Content = new HtmlFormattedLabel() { FormattedText = formattedString },
                    BorderColor = Color.FromArgb(Constant.SmileMessageFrameOutline),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    CornerRadius = 10,
                    MaximumWidthRequest = App.ScreenWidth * 0.85,
                    Margin = new Thickness(5, 5, 50, 5)
                };
                Frame messageFrame = new Frame
                {
                    BackgroundColor = GallaVikPreferences.GetIsSunrise() ? Color.FromArgb(Constant.MessageFrameColorOrange) : Color.FromArgb(Constant.MessageFrameColorPurple),
                    Content = new HtmlFormattedLabel() { FormattedText = formattedString },
                    BorderColor = Color.FromArgb(Constant.SmileMessageFrameOutline),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    CornerRadius = 10,
                    MaximumWidthRequest = App.ScreenWidth * 0.85,
                    Margin = new Thickness(5, 5, 5, 5)
                };
                // A null `Attachments` list throws here and is absorbed by the outer catch.
                if (item.Attachments.Count > 0)
                {
                    Attachment_Image_List = new List<Image>();
                    for (int count = 0; count < item.Attachments.Count; count++)
                    {
                        string fileName = item.Attachments[count].Attachment;
                        // The full URL is the attachment domain plus the stored name. `fileName`
                        // keeps the bare name, which is what the video preview receives.
                        string Path = DomainUrl.Attachment() + item.Attachments[count].Attachment;

                        _extension = System.IO.Path.GetExtension(Path);
                        _isImage = false;
                        // The match is case-sensitive substring matching on the extension. For
                        // example, ".PNG" matches but ".Png" does not, so it is shown with the
                        // video or document icon instead.
                        foreach (var extension in _validExtensions)
                        {
                            if (_extension.Contains(extension))
                            {
                                _isImage = true;
                            }
                        }
                        // _isImage is a field; it is cleared above for each attachment in the loop.
                        if (_isImage)
                        {
                            // Image attachments load straight from the URL at a fixed 200×180
                            // size, aligned to the message's side.
                            Image Attachment_Image = new Image()
                            {
                                HorizontalOptions = userId == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                Source = Path,
                                HeightRequest = 180,
                                WidthRequest = 200
                            };
                            var ImageTap = new TapGestureRecognizer();
                            ImageTap.CommandParameter = Path;
                            // The tap reads the URL back from `CommandParameter` and opens it as a
                            // one-item gallery starting at index 0. Failures during navigation are
                            // ignored.
                            ImageTap.Tapped += (s, e) =>
                            {
                                List<MemorableMomentModel> CollectionData = new List<MemorableMomentModel>();
                                try
                                {
                                    CollectionData.Add(new MemorableMomentModel() { Attachment = e.Parameter.ToString() });
                                    var page = new GalleryTemplate(CollectionData, 0, 2);
                                    Message._navigation.PushAsync(page);
                                }
                                catch (Exception)
                                {
                                }
                            };
                            Attachment_Image.GestureRecognizers.Add(ImageTap);
                            Attachment_Image_List.Add(Attachment_Image);
                        }
                        else
                        {
                            // The label holds the full URL, and its taps log an analytics event
                            // before opening it in the browser.
                            Label Attachment_Label = new Label
                            {
                                Text = Path,
                                TextColor = Colors.CadetBlue

                            };
                            string PathValue = Attachment_Label.Text;


                            // A fresh document icon and a fresh video icon are created for every
                            // non-image attachment. Only one of them ends up in
                            // `Attachment_Image_List`.
                            PdfImage = new Image()
                            {
                                HorizontalOptions = userId == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                Source = "pdf.png",
                                WidthRequest = 50,
                                HeightRequest = 50
                            };
                            TapGestureRecognizer PdfTap = new TapGestureRecognizer();
                            // `PathValue` is a per-iteration local, so each icon downloads its own
                            // attachment rather than the last one in the loop.
                            PdfTap.Tapped += (s, e) =>
                            {
                                DownlodFile(PathValue);
                            };
                            PdfImage.GestureRecognizers.Add(PdfTap);
                            // The video icon opens `PreviewVideo` with the bare file name, not the
                            // full URL.
                            VideoImage = new Image()
                            {
                                HorizontalOptions = userId == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                Source = "video.png",
                                WidthRequest = 50,
                                HeightRequest = 50
                            };
                            // ext is a field that is overwritten on each non-image attachment; it
                            // decides whether the video or the PDF icon is collected for this one.
                            ext = System.IO.Path.GetExtension(PathValue);
                            Attachment_Image_List.Add(ext == ".mp4" ? VideoImage : PdfImage);
                            var AttachmentTap = new TapGestureRecognizer();
                            AttachmentTap.Tapped += (s, e) =>
                            {
                                Utility.TrackCustomEvent("Family", "Clicked {" + Attachment_Label.Text + "} link within messages");
                                Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));
                            };
                            Attachment_Label.GestureRecognizers.Add(AttachmentTap);
                            var ImageTap = new TapGestureRecognizer();
                            ImageTap.Tapped += (s, e) =>
                            {
                                App.Navigation.PushAsync(new PreviewVideo(fileName, null, string.Empty, null));
                            };
                            VideoImage.GestureRecognizers.Add(ImageTap);
                            var PdfImageTap = new TapGestureRecognizer();
                            PdfImageTap.Tapped += (s, e) =>
                            {
                                Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));
                            };
                            PdfImage.GestureRecognizers.Add(PdfImageTap);

                        }
                    }
                }

                // Own messages are built as bubble, attachments and time stacked vertically, with
                // the avatar to their right. Incoming messages reverse that order below.
                if (userId == _loginDetails.UserId)
                {
                    // A message whose text is empty or only the empty HTML wrapper gets a plain
                    // label with the sender name instead of a bubble.
                    if (!string.IsNullOrEmpty(TestFormate.Trim()) && TestFormate.Trim() != "<html><body></body></html>")
                    {
                        TimeStack.Children.Add(messageFrame);
                    }
                    else
                    {
                        TimeStack.Children.Add(new Label
                        {
                            Text = userName
                        });
                    }

                    if (item.Attachments.Count > 0)
                    {

                        // Every attachment is collected in order: images, and a video or document
                        // icon for the others. Anything other than .mp4 gets the document icon.
                        if (Attachment_Image_List.Count > 0)
                        {
                            foreach (var atchimg in Attachment_Image_List)
                            {
                                TimeStack.Children.Add(atchimg);
                            }
                            _isImage = false;
                        }
                        else if (ext == ".mp4")
                        {
                            TimeStack.Children.Add(VideoImage);
                        }
                        else if (ext == ".pdf")
                        {
                            TimeStack.Children.Add(PdfImage);
                        }
                        else
                        {
                            TimeStack.Children.Add(PdfImage);
                        }
                    }
                    TimeStack.Children.Add(labelTime);
                    stacklayoutMessage.Children.Add(stacklayoutAvatar);
                    MessageLayout.Children.Add(TimeStack);
                    MessageLayout.Children.Add(stacklayoutMessage);
                    stacklayoutMessageView.Children.Add(MessageLayout);
                }
                else
                {
                    stacklayoutTime.Children.Add(stacklayoutAvatar);
                    // Same emptiness rule as for own messages, but using the incoming frame style.
                    if (!string.IsNullOrEmpty(TestFormate.Trim()) && TestFormate.Trim() != "<html><body></body></html>")
                    {
                        MessageStack.Children.Add(messageOtherFrame);
                    }
                    else
                    {
                        MessageStack.Children.Add(new Label
                        {
                            Text = userName
                        });
                    }
                    if (item.Attachments.Count > 0)
                    {
                        if (Attachment_Image_List.Count > 0)
                        {
                            foreach (var atchimg in Attachment_Image_List)
                            {
                                MessageStack.Children.Add(atchimg);
                            }
                            _isImage = false;
                        }
                        else if (ext == ".mp4")
                        {
                            MessageStack.Children.Add(VideoImage);
                        }
                        else if (ext == ".pdf")
                        {
                            MessageStack.Children.Add(PdfImage);
                        }
                        else
                        {
                            MessageStack.Children.Add(PdfImage);
                        }
                    }
                    MessageStack.Children.Add(labelTime);
                    ProfileLayout.Children.Add(stacklayoutTime);
                    ProfileLayout.Children.Add(MessageStack);
                    stacklayoutMessageView.Children.Add(ProfileLayout);
                }
                // The tap carries the bound item as its parameter, so the handler works on this
                // row's message even after later rebinds change `BindingContext`.
                TapGestureRecognizer messageTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1,
                    CommandParameter = item
                };
                messageTap.Tapped += (s, e) =>
                {
                    var dt = e.Parameter as MessageModel;
                    // The page is assumed to be exactly five parents above the cell. With a
                    // different visual tree, `page` is null and the toolbar calls in the handler
                    // throw.
                    ContentPage page = this.Parent.Parent.Parent.Parent.Parent as ContentPage;
                    // A second tap on a selected message removes it. When the selection becomes
                    // empty, the toolbar is cleared.
                    if (Pages.Message.listitemTapped.Keys.Contains(dt.MessageId))
                    {
                        stacklayoutMessageView.BackgroundColor = Colors.White;
                        Pages.Message.listitemTapped.Remove(dt.MessageId);
                        if (Pages.Message.listitemTapped.Count <= 0)
                        {
                            page.ToolbarItems.Clear();
                        }
                    }
                    else
                    {
                        stacklayoutMessageView.BackgroundColor = Color.FromArgb(Constant.SelectedMessageColor);
                        // Adding a `MessageId` that is already a key would throw. The `Contains`
                        // check above keeps each id at most once. On the first selection, the
                        // toolbar is replaced with the shared delete item.
                        Pages.Message.listitemTapped.Add(dt.MessageId, false);
                        if (Pages.Message.listitemTapped.Count == 1)
                        {
                            page.ToolbarItems.Clear();
                            page.ToolbarItems.Add(Pages.Message.listitemDeleted);
                        }
                    }
                };
                // To deselect the message when deleted from long press selection
                MessagingCenter.Unsubscribe<string, string>(this, "ResetColor");
                // Subscribed per cell instance, after the unsubscribe above, so a reused cell
                // keeps one handler, and that handler points at its latest layout.
                MessagingCenter.Subscribe<string, string>(this, "ResetColor", (sender, arg) =>
                {
                    stacklayoutMessageView.BackgroundColor = Colors.White;
                });
                // The grid wraps the row so the tap recognizer covers the whole row area.
                var gridView = new Grid();
                gridView.Children.Add(stacklayoutMessageView);
                gridView.GestureRecognizers.Add(messageTap);
                View = gridView;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// `async void`, so callers cannot await it. Errors before the main-thread work is posted
        /// are swallowed by the outer catch.
        /// </summary>
        public async void DownlodFile(string filePath)
        {
            try
            {
                // On iOS, the platform `IDownloader` service does the whole job, with no loading
                // overlay or completion toast from this method.
                if (Utility.IsIOS())
                {
                    DependencyService.Get<IDownloader>().DownloadFile(filePath);
                    return;
                }
                // Yields once before the loading overlay is shown, so the method returns to the
                // tap handler first.
                await Task.Yield();
                UserDialogs.Instance.ShowLoading(AppResource.Downloading, MaskType.Black);
                // The background task only posts the work to the main thread, so this await
                // finishes as soon as that work is queued, not when the download ends.
                await Task.Run(() =>
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // The target is `App.FilePath` plus the URL's last segment. Two
                            // attachments with the same file name map to the same local path.
                            string PathFile = Path.Combine(App.FilePath, Path.GetFileName(filePath));
                            // The path callback is set on the shared
                            // `CrossDownloadManager.Current`, so it applies to whatever that
                            // manager downloads next.
                            CrossDownloadManager.Current.PathNameForDownloadedFile = x => PathFile;
                            var downloader = CrossDownloadManager.Current;
                            var file = downloader.CreateDownloadFile(filePath);
                            downloader.Start(file, true);
                            isDownloading = true;
                            // Checks status every 10 seconds, so the overlay stays up for up to 10
                            // seconds after the download actually finishes.
                            while (isDownloading)
                            {
                                await Task.Delay(10000);
                                isDownloading = IsDownloading(file);
                            }
                            // The overlay is hidden for every final state. Cancelled or failed
                            // downloads end silently with no toast.
                            UserDialogs.Instance.HideHud();
                            // The "downloaded" toast appears only when the download completed.
                            if (file.Status == DownloadFileStatus.COMPLETED)
                            {
                                DependencyService.Get<IToast>().ShowToast(AppResource.FileDownloaded);
                            }
                        }
                        catch
                        {
                            // Any exception during setup or polling, including an unknown status
                            // from `IsDownloading`, ends here and shows the storage-permission
                            // toast.
                            UserDialogs.Instance.HideHud();
                            DependencyService.Get<IToast>().ShowToast(AppResource.NoStorageAllowed);
                        }
                    });
                });
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Maps a download's status to whether polling should continue: initialized, paused,
        /// pending and running mean yes, while cancelled, completed and failed mean no.
        /// </summary>
        public bool IsDownloading(IDownloadFile File)
        {
            if (File == null) return false;

            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    return true;
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.FAILED:
                    return false;
            }

            // Reached only for a status outside the seven handled values. Inside `DownlodFile`'s
            // loop, this lands in the inner catch.
            throw new ArgumentOutOfRangeException();
        }
        /// <summary>
        /// Both lower- and upper-case PNG and JPG are listed because the `Contains` check is
        /// case-sensitive. Only ".jpg", ".bmp", ".gif", ".png" and ".jpeg" appear in lower case.
        /// </summary>
        private static readonly string[] _validExtensions =
       {
            ".jpg", ".bmp", ".gif", ".png", ".jpeg", ".PNG",".JPG"
        };
    }
}
