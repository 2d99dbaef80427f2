/*
 * Builds the visual row for one chat message whenever the cell's binding context changes, and
 * downloads a document attachment when its icon is tapped. The row is laid out on the right with
 * the avatar after the bubble when the sender is the logged-in user, and on the left with the
 * avatar first otherwise. Attachments become image thumbnails or video or document icons, each
 * with its own tap action. Tapping the row toggles its selection in a static list on
 * CommunityCommunication, which drives that page's toolbar. A "ResetColor" message clears the
 * highlight. DownlodFile starts the download and polls IsDownloading until the status is final.
 */
using CommunityToolkit.Maui.Core.Extensions;
using Controls.UserDialogs.Maui;
using GallaVik.Converters;
using GallaVik.CustomeRenders;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;

namespace GallaVik.Pages.Sunrise
{
    /// <summary>
    /// A list cell that sets its View in code instead of binding XAML; the fields below hold
    /// per-binding state and are overwritten each time a recycled cell is rebound.
    /// </summary>
    public class CommunityCommunicationMessageTemplate : ViewCell
    {
        /// <summary>
        /// File extension of the most recent non-image attachment from the last binding; also
        /// consulted when picking the icon to show.
        /// </summary>
        string ext = string.Empty;
        /// <summary>
        /// Shared polling flag for DownlodFile; it is set true when a download starts and holds the
        /// last IsDownloading result.
        /// </summary>
        bool isDownloading = true;
        /// <summary>
        /// One view per attachment in attachment order: a thumbnail for images, otherwise the
        /// chosen video or document icon. It is only recreated when the message has attachments.
        /// </summary>
        List<Image> Attachment_Image_List;
        /// <summary>
        /// Matched with string.Contains against the extension, so case variants not listed, for
        /// example ".Png" or ".Jpeg", are treated as non-images.
        /// </summary>
        private static readonly string[] _validExtensions = { ".jpg", ".bmp", ".gif", ".png", ".jpeg", ".PNG", ".JPG" };
        string _extension;
        Image Attachment_Image;
        Image VideoImage;
        Image PdfImage;
        bool _isImage = false;
        /// <summary>
        /// Read on every binding so the side and alignment always compare against the current
        /// login.
        /// </summary>
        private LoginDetailsModel _loginDetails;

        /// <summary>
        /// The whole view tree is rebuilt from scratch here. Any exception, such as a null or
        /// non-MessageModel binding context, is caught and ignored, and View is then not replaced.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            StackLayout stacklayoutMessageView;
            try
            {
                _loginDetails = GallaVikPreferences.GetLoginDetails();
                var md = BindingContext as MessageModel;
                var id = md.CommincationUser.UserId;
                var profile = md.CommincationUser.AbsoluteProfilePath;
                // 12-hour clock, so 14:05 is shown as "02:05 PM" (the AM/PM designator follows the
                // current culture).
                var time = md.TimeStamp.ToString("hh:mm tt");
                // The message is rewritten in place on the bound model, so the formatted text is
                // kept for later bindings of the same item.
                md.Message = Utility.GetHtmlFormattedString(md.Message);
                #region variables
                stacklayoutMessageView = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 3, 0, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                var sL1 = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var sL2 = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var innerleft = new StackLayout
                {
                    Margin = new Thickness(3, 0, 0, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var innerleft1 = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var innerleft2 = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };
                var innerright = new StackLayout
                {
                    Margin = new Thickness(0, 0, 3, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Aligned to the same side as the bubble: right for the logged-in user's messages,
                // left for others.
                var timeLabel = new Label()
                {
                    HorizontalTextAlignment = id == _loginDetails.UserId ? TextAlignment.End : TextAlignment.Start,
                    FontSize = Constant.HeaderFontSize,
                    TextColor = Colors.Gray,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End,
                    Text = time
                };

                // The 40x40 border clipped by this shape holds the sender's profile picture.
                var roundedRectangle = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    CornerRadius = 75
                };

                var stackLayoutOut = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var innerBorder = new Border
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    StrokeShape = roundedRectangle,
                    StrokeThickness = 0.5,
                    Margin = 0
                };

                var img = new Image
                {
                    Source = profile,
                    WidthRequest = 40,
                    HeightRequest = 40

                };
                innerBorder.Content = img;
                stackLayoutOut.Children.Add(innerBorder);

                // A null message becomes empty, which later selects the name-only label instead of
                // a bubble.
                string message = md.Message == null ? string.Empty : md.Message.Trim();
                string userName = md?.CommincationUser?.Name;

                var htmlLabelConverter = new HtmlLabelConverter();
                // The converter's result is cast directly, so it must return a FormattedString for
                // this input.
                var formattedText = (FormattedString)htmlLabelConverter.Convert(message, null, null, null);
                var buttonMessage = new FormattedString();
                #endregion

                // When a name exists the bubble starts with it in bold followed by a blank line,
                // then the converted message spans.
                if (!string.IsNullOrEmpty(userName))
                {
                    buttonMessage.Spans.Add(new Span
                    {
                        Text = userName + "\n\n",
                        FontAttributes = FontAttributes.Bold
                    });
                }
                foreach (var span in formattedText.Spans)
                {
                    buttonMessage.Spans.Add(span);
                }

                // Bubble for other senders. Its colour depends on the Sunrise and resident
                // preferences, and its width is capped at 85% of the screen; for example, a
                // 400-unit-wide screen gives 340.
                var frameOtherMessage = new Frame
                {
                    BackgroundColor = GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsResident() ? Color.FromArgb(Constant.MessageFrameColorGray) : Color.FromArgb(Constant.SmileMessageOtherFrame),
                    Content = new HtmlFormattedLabel { FormattedText = buttonMessage },
                    BorderColor = Color.FromArgb(Constant.SmileMessageFrameOutline),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    CornerRadius = (float)10.0,
                    MaximumWidthRequest = App.ScreenWidth * 0.85,
                    Margin = new Thickness(5, 5, 50, 5)
                };

                // Bubble for the logged-in user's own messages. It shares buttonMessage with the
                // other frame, but only one of the two is added to the layout.
                var frameme = new Frame
                {
                    BackgroundColor = GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsResident() ? Color.FromArgb(Constant.MessageFrameColorOrange) : Color.FromArgb(Constant.MessageFrameColorPurple),
                    Content = new HtmlFormattedLabel { FormattedText = buttonMessage },
                    BorderColor = Color.FromArgb(Constant.SmileMessageFrameOutline),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    CornerRadius = (float)10.0,
                    MaximumWidthRequest = App.ScreenWidth * 0.85,
                    Margin = new Thickness(5, 5, 5, 5)
                };
                #region Attachment

                // Every pass of this loop adds exactly one view to Attachment_Image_List, whatever
                // the attachment type.
                if (md.Attachments.Count > 0)
                {
                    Attachment_Image_List = new List<Image>(); ;

                    for (var j = 0; j < md.Attachments.Count; j++)
                    {
                        var fileName = md.Attachments[j].Attachment;
                        // Relative attachment names are made absolute with the attachment domain;
                        // the extension is taken from this full path.
                        var PathValue = DomainUrl.Attachment() + md.Attachments[j].Attachment;
                        _extension = Path.GetExtension(PathValue);
                        _isImage = false;

                        // Substring match, so ".jpgx" would also count as an image because it
                        // contains ".jpg".
                        foreach (string extension in _validExtensions)
                        {
                            if (_extension.Contains(extension))
                            {
                                _isImage = true;
                            }
                        }

                        // _isImage is a field and is cleared at the start of each pass, so it
                        // reflects only the current attachment.
                        if (_isImage == true)
                        {

                            // Images sit on the same side as the message bubble.
                            Attachment_Image = new Image
                            {
                                HorizontalOptions = id == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                Source = PathValue,
                                HeightRequest = 180,
                                WidthRequest = 200
                            };
                            var tapImage = new TapGestureRecognizer();
                            // The full URL travels as the command parameter and is read back as
                            // e.Parameter in the handler.
                            tapImage.CommandParameter = PathValue;
                            tapImage.Tapped += (s, e) =>
                            {
                                var galleryImageVideoList = new List<MemorableMomentModel>();
                                try
                                {
                                    // Opens a gallery page holding just this one image. Navigation
                                    // errors are swallowed so a tap never throws.
                                    galleryImageVideoList.Add(new MemorableMomentModel { Attachment = e.Parameter.ToString() });
                                    var galleryPage = new GalleryTemplate(galleryImageVideoList, 0, 2, false);
                                    App.Navigation.PushAsync(galleryPage);
                                }
                                catch (Exception ex)
                                {
                                }
                            };

                            Attachment_Image.GestureRecognizers.Add(tapImage);
                            Attachment_Image_List.Add(Attachment_Image);
                        }
                        else
                        {
                            // The label keeps the full URL and serves as the source for the
                            // download and browser taps. Its own tap logs an analytics event and
                            // opens the URL.
                            var Attachment_Label = new Label
                            {
                                Text = PathValue,
                                TextColor = Colors.CadetBlue
                            };
                            var PathFile = Attachment_Label.Text;
                            // Document icon. Its first tap recognizer downloads the file through
                            // DownlodFile; a second one added below opens the same URL in the
                            // browser.
                            PdfImage = new Image
                            {
                                HorizontalOptions = id == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                Source = "pdf.png",
                                WidthRequest = 50,
                                HeightRequest = 50
                            };
                            var tapPdfImageFile = new TapGestureRecognizer();
                            tapPdfImageFile.Tapped += (s, e) =>
                            {
                                DownlodFile(PathFile);
                            };
                            PdfImage.GestureRecognizers.Add(tapPdfImageFile);

                            // Video icon, built for every non-image attachment but only used when
                            // the extension is exactly ".mp4" (case-sensitive).
                            VideoImage = new Image
                            {
                                HorizontalOptions = id == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                Source = "video.png",
                                WidthRequest = 50,
                                HeightRequest = 50
                            };
                            // ext is a field, so after the loop it holds the extension of the last
                            // non-image attachment. Each attachment's icon is added to the list.
                            ext = Path.GetExtension(PathFile);
                            Attachment_Image_List.Add(ext == ".mp4" ? VideoImage : PdfImage);
                            var tapLabelFile = new TapGestureRecognizer();
                            tapLabelFile.Tapped += (s, e) =>
                            {
                                Utility.TrackCustomEvent("Community Communication Messages", $"Clicked {{{Attachment_Label.Text}}} link within messages");
                                Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));

                            };
                            Attachment_Label.GestureRecognizers.Add(tapLabelFile);

                            var tapVideoImageFile = new TapGestureRecognizer();
                            tapVideoImageFile.Tapped += (s, e) =>
                            {
                                // The preview gets the raw attachment name from the model, not the
                                // domain-prefixed URL used by the other taps.
                                App.Navigation.PushAsync(new PreviewVideo(fileName, null, string.Empty, null));
                            };
                            VideoImage.GestureRecognizers.Add(tapVideoImageFile);

                            var tapAttachmentFile = new TapGestureRecognizer();
                            tapAttachmentFile.Tapped += (s, e) =>
                            {
                                Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));
                            };
                            PdfImage.GestureRecognizers.Add(tapAttachmentFile);
                        }
                    }
                }

                #endregion Attachment
                // Sender id equal to the logged-in id puts the bubble on the right with the avatar
                // after it.
                if (id == _loginDetails.UserId) // Current user Communication => Right Side
                {
                    // Whitespace-only text and the exact empty HTML wrapper both count as no
                    // message; only the sender's name is shown then.
                    if (!string.IsNullOrEmpty(message.Trim()) && message.Trim() != "<html><body></body></html>")
                        innerleft2.Children.Add(frameme);
                    else
                        innerleft2.Children.Add(
                        new Label
                        {
                            Text = userName
                        }
                    );

                    // Every attachment's image or icon is added from the list: the video icon
                    // for ".mp4", otherwise the document icon.
                    if (md.Attachments.Count > 0)
                    {
                        if (Attachment_Image_List.Count > 0)
                        {
                            foreach (var Attachment_Image_One in Attachment_Image_List)
                            {
                                innerleft2.Children.Add(Attachment_Image_One);
                            }
                            // Clears the field flag after use. The next binding resets it per
                            // attachment anyway.
                            _isImage = false;
                        }
                        else if (ext == ".mp4")
                        {
                            innerleft2.Children.Add(VideoImage);
                        }
                        else if (ext == ".pdf")
                        {
                            innerleft2.Children.Add(PdfImage);
                        }
                        else
                        {
                            innerleft2.Children.Add(PdfImage);
                        }

                    }
                    // The time goes last, below the bubble and attachments.
                    innerleft2.Children.Add(timeLabel);
                    innerright.Children.Add(stackLayoutOut);
                    sL2.Children.Add(innerleft2);
                    sL2.Children.Add(innerright);
                    stacklayoutMessageView.Children.Add(sL2);
                }
                else                        // Other user Comunication => Left side 
                {
                    // For other senders the avatar column is added first, so it appears left of
                    // the bubble.
                    innerleft.Children.Add(stackLayoutOut);

                    if (!string.IsNullOrEmpty(message.Trim()) && message.Trim() != "<html><body></body></html>")
                        innerleft1.Children.Add(frameOtherMessage);
                    else
                        innerleft1.Children.Add(
                        new Label
                        {
                            Text = userName
                        }
                    );
                    if (md.Attachments.Count > 0)
                    {
                        if (Attachment_Image_List.Count > 0)
                        {
                            foreach (var Attachment_Image_One in Attachment_Image_List)
                            {
                                innerleft1.Children.Add(Attachment_Image_One);
                            }
                            _isImage = false;
                        }
                        else if (ext == ".mp4")
                        {
                            innerleft1.Children.Add(VideoImage);
                        }
                        else if (ext == ".pdf")
                        {
                            innerleft1.Children.Add(PdfImage);
                        }
                        else
                        {
                            innerleft1.Children.Add(PdfImage);
                        }
                    }
                    innerleft1.Children.Add(timeLabel);
                    sL1.Children.Add(innerleft);
                    sL1.Children.Add(innerleft1);


                    stacklayoutMessageView.Children.Add(sL1);
                }

                // The bound message rides along as the parameter, so the handler toggles the right
                // message even after later rebinding.
                var tapGestureRecognizer = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1,
                    CommandParameter = md,
                };


                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    {
                        if (e.Parameter is MessageModel msgModel)
                        {
                            // Walks five parents up the visual tree to reach the hosting page.
                            // This depends on how deeply the list is nested in that page.
                            var obj = this.Parent.Parent.Parent.Parent.Parent as ContentPage;

                            // The selection list is static on CommunityCommunication, so it is
                            // shared by all rows. A second tap on a selected row removes it from
                            // the list.
                            if (CommunityCommunication.listitemTapped.Contains(msgModel.MessageId))
                            {
                                stacklayoutMessageView.BackgroundColor = Colors.White;
                                CommunityCommunication.listitemTapped.Remove(msgModel.MessageId);

                                // When the last selection is removed, the toolbar is emptied and
                                // the in-progress flag is cleared.
                                if (CommunityCommunication.listitemTapped.Count <= 0)
                                {

                                    obj.ToolbarItems.Clear();
                                    CommunityCommunication.DeleteOrSendInProgress = false;
                                }
                            }
                            else
                            {
                                // Selecting marks an operation as in progress and highlights the
                                // row.
                                CommunityCommunication.DeleteOrSendInProgress = true;
                                stacklayoutMessageView.BackgroundColor = Color.FromArgb(Constant.SelectedMessageColor);
                                CommunityCommunication.listitemTapped.Add(msgModel.MessageId);
                                // Delete and copy are added only on the first selection; later
                                // selections reuse the toolbar already shown.
                                if (CommunityCommunication.listitemTapped.Count == 1)
                                {
                                    obj.ToolbarItems.Clear();
                                    obj.ToolbarItems.Add(CommunityCommunication.listitemDeleted);
                                    obj.ToolbarItems.Add(CommunityCommunication.copyTool);
                                }
                            }
                        }
                    }
                };
                // The previous subscription is replaced on every rebinding. A "ResetColor" message
                // sent with a string sender clears this row's highlight.
                MessagingCenter.Unsubscribe<string, string>(this, "ResetColor");
                MessagingCenter.Subscribe<string, string>(this, "ResetColor", (sender, arg) =>
                {
                    stacklayoutMessageView.BackgroundColor = Colors.White;
                });
                // A wrapping grid carries the recognizer, so a tap anywhere on the row toggles
                // selection.
                var grid = new Grid();
                grid.Children.Add(stacklayoutMessageView);
                grid.GestureRecognizers.Add(tapGestureRecognizer);
                View = grid;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Async void, so callers cannot await it or see its errors; failures only end up in the
        /// catch blocks.
        /// </summary>
        public async void DownlodFile(string filePath)
        {
            try
            {
                // On iOS the platform downloader service handles everything and no loading dialog
                // or polling is used.
                if (Utility.IsIOS())
                {
                    DependencyService.Get<IDownloader>().DownloadFile(filePath);

                    return;
                }
                // Yields once before the loading dialog is shown, so the dialog appears after the
                // tap handler returns.
                await Task.Yield();
                UserDialogs.Instance.ShowLoading(AppResource.Downloading, MaskType.Black);
                // The background task only posts the real work back to the main thread, where the
                // download and polling run.
                await Task.Run(() =>
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                        // The local file keeps the URL's file name inside App.FilePath; for
                        // example, ".../files/report.pdf" becomes App.FilePath/report.pdf.
                        var PathFile = Path.Combine(App.FilePath, Path.GetFileName(filePath));
                        // The naming callback is set on the shared download manager, so it also
                        // applies to any later download until it is replaced.
                        CrossDownloadManager.Current.PathNameForDownloadedFile = file =>
                        {
                            return PathFile;
                        };

                        var downloader = CrossDownloadManager.Current;

                        var file = downloader.CreateDownloadFile(filePath);

                        // The flag is reset after the download starts so the loop below runs at
                        // least once.
                        downloader.Start(file, true);
                        isDownloading = true;
                        while (isDownloading)
                        {
                            // Polls every 10 seconds, so the loading dialog stays up for at least
                            // that long even for small files.
                            await Task.Delay(10000);
                            isDownloading = IsDownloading(file);
                        }
                        UserDialogs.Instance.HideHud();
                        // The loop only exits once isDownloading is false; the toast appears only
                        // for a completed download.
                        if (!isDownloading && file.Status == DownloadFileStatus.COMPLETED)
                        {
                            DependencyService.Get<IToast>().ShowToast(AppResource.FileDownloaded);
                        }
                        }
                        catch (Exception)
                        {
                            // Any failure, including an unknown status from IsDownloading, hides
                            // the dialog without showing a message.
                            UserDialogs.Instance.HideHud();
                        }

                    });

                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Maps a download status to whether polling should continue: true for states that may
        /// still finish, false for final states or a null file.
        /// </summary>
        public bool IsDownloading(IDownloadFile File)
        {
            if (File == null)
                return false;

            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    return true;


                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;

                // Any status not listed above raises an exception, which the polling caller
                // catches.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


    }
}
