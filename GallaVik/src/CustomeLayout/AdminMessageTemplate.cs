/*
 * Builds the on-screen row for one chat message each time the cell's binding context changes, and
 * lays it out one way for the signed-in user's own messages and another way for everyone else's.
 * The HTML message text becomes spans with the sender's name added in bold on top. Each attachment
 * becomes an image thumbnail that opens a gallery, or a video or document icon that opens a
 * preview, the browser or a download. Tapping the row adds or removes it from the static
 * listitemTapped collection on AdminMessagingPage and updates that page's toolbar, and a
 * "ResetColor" message clears the highlight. Frame colours and a pending-approval label depend on
 * whether the message is approved and on the role flags stored in preferences.
 */
using GallaVik.DependancyService;
using GallaVik.ResponseModel;
using Microsoft.Maui.Graphics.Platform;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Controls.Shapes;
using Controls.UserDialogs.Maui;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages;
using GallaVik.Converters;
using GallaVik.CustomeRenders;

namespace GallaVik.CustomeLayout;

public class AdminMessageTemplate : ViewCell
{
    /// <summary>
    /// Extension of the most recent non-image attachment. It is overwritten on each pass of the
    /// attachment loop, so the last non-image attachment decides which icon it gets.
    /// </summary>
    string ext = string.Empty;
    /// <summary>
    /// Loop flag for the polling in DownlodFile. It is set back to true before every poll loop
    /// starts.
    /// </summary>
    bool isDownloading = true;
    /// <summary>
    /// Matched by substring and with exact case, so ".PNG" and ".jpeg" count as images but ".Jpg"
    /// or ".JPEG" do not.
    /// </summary>
    static readonly string[] _validExtensions = [".jpg", ".bmp", ".gif", ".png", ".jpeg", ".PNG", ".JPG"];
    string _extension;
    /// <summary>
    /// Icons built for the most recent non-image attachment. The fallback branches in the layout
    /// code read them back.
    /// </summary>
    Image VideoImage, PdfImage;
    /// <summary>
    /// Rebuilt on each bind that has attachments, holding one view per attachment in attachment
    /// order.
    /// </summary>
    List<Image> Attachment_Image_List;
    bool _isImage;
    /// <summary>
    /// Reloaded on every bind, and its UserId decides whether a message is laid out as the user's
    /// own.
    /// </summary>
    private LoginDetailsModel _loginDetails;

    /// <summary>
    /// Replaces the whole View on each call. Any exception, for example a binding context that is
    /// not a MessageModel or a message with no CommincationUser, is caught below and leaves View as
    /// it was.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        StackLayout stacklayoutMessageView;
        try
        {
            _loginDetails = Helpers.GallaVikPreferences.GetLoginDetails();
            // The "as" cast gives null for any other type, so the next line then throws and the
            // catch at the end skips the rebuild.
            var item = BindingContext as MessageModel;
            long userid = item.CommincationUser.UserId;
            var ProfileImage = item.CommincationUser.AbsoluteProfilePath;
            // 12-hour time with an AM/PM marker, so a 14:05 timestamp shows as "02:05 PM".
            var dt = $"{item.TimeStamp:hh:mm tt}";
            // Writes the formatted text back onto the bound model, so every later step and
            // anything else reading item.Message sees the new value.
            item.Message = Utility.GetHtmlFormattedString(item.Message);
            // Outermost row. It gets the selection highlight and is wrapped in the grid at the
            // end.
            stacklayoutMessageView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 3, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Start-aligned container used for other people's messages, with the avatar first and
            // the content column after it.
            var message_stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // End-aligned container used for the user's own messages, with the content column
            // first and the avatar after it.
            var another_message_stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var stacklayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(3, 0, 0, 0)
            };
            // Vertical content column for other people's messages. It holds the bubble or name,
            // the attachments and the time.
            var Horizontal_stack = new StackLayout { Orientation = StackOrientation.Vertical };
            // The same kind of content column, used for the user's own messages.
            var Horizontal_stack_ = new StackLayout { Orientation = StackOrientation.Vertical };
            // Holds the avatar to the right of the user's own messages.
            var Image_stack = new StackLayout
            {
                Margin = new Thickness(0, 0, 3, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            HtmlFormattedLabel label = new HtmlFormattedLabel
            {
                Text = item.Message == null ? string.Empty : item.Message.Trim(),
                HorizontalTextAlignment = userid == _loginDetails.UserId ? TextAlignment.Start : TextAlignment.Start,
                VerticalTextAlignment = userid == _loginDetails.UserId ? TextAlignment.Center : TextAlignment.Center
            };
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The time sits at the end for the user's own messages and at the start for others.
            var time_label = new Label()
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = userid == _loginDetails.UserId ? TextAlignment.End : TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End,
                Text = dt,
                FontSize = Constant.HeaderFontSize,
            };
            // Gives the 40 by 40 avatar border its rounded outline.
            RoundRectangle roundRectangle = new RoundRectangle
            {
                HeightRequest = 40,
                WidthRequest = 40,
                CornerRadius = (CornerRadius)75,
            };
            StackLayout ImageStack = new StackLayout 
            { 
                HorizontalOptions = LayoutOptions.CenterAndExpand, 
                VerticalOptions = LayoutOptions.CenterAndExpand 
            };

            Border lableBorder = new Border
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                WidthRequest = 40,
                StrokeShape = roundRectangle,
                StrokeThickness = 0.5,
                Margin = 0,
            };

            Image pf_Image = new Image { 
                Source = ProfileImage,
                WidthRequest =40,
                HeightRequest=40
            };

            lableBorder.Content = pf_Image;
            ImageStack.Children.Add(lableBorder);
            // Trimmed text, or empty when the message is null. It feeds the span conversion and
            // the empty-bubble check further down.
            var msg = item.Message == null ? string.Empty : item.Message.Trim();
           // May be null. A null or empty name simply skips the bold header span.
           string  name = item?.CommincationUser?.Name;
            HtmlLabelConverter converter = new HtmlLabelConverter();
            // Turns the HTML text into spans. They go after the bold name plus a blank line, so
            // "Ann" and "Hi" render as a bold "Ann", an empty line, then "Hi".
            FormattedString result2 = (FormattedString)converter.Convert(msg, null, null, null);
            FormattedString formattedString = new FormattedString();
            if (!string.IsNullOrEmpty(name))
            {
                formattedString.Spans.Add(new Span { Text = name + "\n\n", FontAttributes = FontAttributes.Bold });
            }
            foreach (var t in result2.Spans)
            {
                formattedString.Spans.Add(t);
            }

            // Bubble for other people's messages. Its width is capped at 85% of the screen, so a
            // 400-wide screen gives 340, and the 50 right margin keeps it clear of the far edge.
            Frame messageText = new Frame
            {
                BackgroundColor = Helpers.GallaVikPreferences.GetIsSunrise() && Helpers.GallaVikPreferences.GetIsAdmin() ? Color.FromArgb(Constant.MessageFrameColorGray) : Color.FromArgb(Constant.SmileMessageOtherFrame),
                Content = new HtmlFormattedLabel
                {
                    FormattedText = formattedString,
                },
                BorderColor = GetFrameInBorderColor(item.IsApproved),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                CornerRadius = 10,
                MaximumWidthRequest = App.ScreenWidth * 0.85,
                Margin = new Thickness(5, 5, 50, 5),
            };

            // Bubble for the user's own messages, coloured by the GetFrameOut helpers. Both
            // bubbles share formattedString, but only one of them is added to the layout.
            Frame chat_into = new Frame
            {
                BackgroundColor = GetFrameOutBackgroundColor(item.IsApproved),
                Content = new HtmlFormattedLabel
                {
                    FormattedText = formattedString,
                },
                BorderColor = GetFrameOutBorderColor(item.IsApproved),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 10,
                MaximumWidthRequest = App.ScreenWidth * 0.85,
                Margin = new Thickness(5, 5, 5, 5),
            };

            // Each attachment is sorted as an image or non-image by the extension of its full URL.
            if (item.Attachments.Count > 0)
            {
                Attachment_Image_List = new List<Image>();
                for (int k = 0; k < item.Attachments.Count; k++)
                {
                    string fileName = item.Attachments[k].Attachment;
                    // The full URL is the reduced-attachment base plus the stored name, while
                    // fileName keeps the bare stored name that the video preview is given.
                    string attachmentURL = DomainUrl.ReducedAttachment() + item.Attachments[k].Attachment;
                    _extension = System.IO.Path.GetExtension(attachmentURL);
                    _isImage = false;
                    // Any listed extension found inside the file's extension marks it as an image,
                    // so "a.JPG" is an image and "clip.mp4" is not.
                    foreach (var extension in _validExtensions)
                    {
                        if (_extension.Contains(extension))
                        {
                            _isImage = true;
                        }
                    }
                    
                    if (_isImage)
                    {
                        // 200 by 180 thumbnail, aligned to the sender's side.
                        var Attachment_Image = new Image
                        {
                            HorizontalOptions = userid == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                            HeightRequest = 180,
                            WidthRequest = 200,
                        };
                        Attachment_Image.Source = ImageSource.FromUri(new Uri(attachmentURL));
                        // The URL travels as the command parameter and comes back as e.Parameter
                        // in the handler.
                        var imageTap = new TapGestureRecognizer { CommandParameter = attachmentURL };
                        // Opens a one-item gallery at index 0 for this image. Any error while
                        // building or pushing the page is swallowed.
                        imageTap.Tapped += (s, e) =>
                        {
                            var galeryCollection = new List<MemorableMomentModel>();
                            try
                            {
                                galeryCollection.Add(new MemorableMomentModel { Attachment = e.Parameter.ToString() });
                                GalleryTemplate galeryClicked = new GalleryTemplate(galeryCollection, 0, 2, false);
                                AdminMessagingPage._navigation.PushAsync(galeryClicked);
                            }
                            catch (Exception ex)
                            {

                            }
                        };
                        Attachment_Image.GestureRecognizers.Add(imageTap);
                        Attachment_Image_List.Add(Attachment_Image);
                        
                    }
                    else
                    {
                        // The label's Text is the full URL, which the browser-opening handlers
                        // below read.
                        var Attachment_Label = new Label
                        {
                            Text = attachmentURL,
                            TextColor = Colors.CadetBlue,
                        };
                        // Copied into a local per loop pass, so each download handler keeps its
                        // own attachment's URL.
                        string PathValue = Attachment_Label.Text;
                        // This icon gets two tap recognizers: one starts DownlodFile and one opens
                        // the URL in the browser.
                        PdfImage = new Image { 
                            HorizontalOptions = userid == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                        Source = "pdf.png", 
                            WidthRequest = 50,
                            HeightRequest = 50
                        };
                        var DownloadPDFFileIcon = new TapGestureRecognizer();
                        DownloadPDFFileIcon.Tapped += (s, e) =>
                        {
                            DownlodFile(PathValue);
                        };
                        PdfImage.GestureRecognizers.Add(DownloadPDFFileIcon);

                        VideoImage = new Image
                        {
                            HorizontalOptions = userid == _loginDetails.UserId ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                            Source = "video.png",
                            WidthRequest = 50,
                            HeightRequest = 50
                        };
                        // Compared exactly with ".mp4" below, so "clip.MP4" gets the document
                        // icon, not the video icon.
                        ext = System.IO.Path.GetExtension(PathValue);
                        var AttachementFileTap = new TapGestureRecognizer();
                        AttachementFileTap.Tapped += (s, e) =>
                        {
                            Utility.TrackCustomEvent("Admin", "Clicked {" + Attachment_Label.Text + "} link within messages");
                            Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));
                        };
                        Attachment_Label.GestureRecognizers.Add(AttachementFileTap);

                        var VideoPlayToolTap = new TapGestureRecognizer();
                        VideoPlayToolTap.Tapped += (s, e) =>
                        {
                            // Opens the video preview with the bare stored file name, not the full
                            // URL.
                            App.Navigation.PushAsync(new PreviewVideo(fileName, null, string.Empty, null));
                        };
                        VideoImage.GestureRecognizers.Add(VideoPlayToolTap);

                        var PDFFileTap = new TapGestureRecognizer();
                        PDFFileTap.Tapped += (s, e) =>
                        {
                            Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));
                        };
                        PdfImage.GestureRecognizers.Add(PDFFileTap);
                        // Exactly one view per non-image attachment goes into the list: the video
                        // icon for ".mp4" and the document icon otherwise.
                        Attachment_Image_List.Add(ext == ".mp4" ? VideoImage : PdfImage);
                    }
                }
            }
            // Own message: the content column comes first and the avatar column after it, inside
            // the end-aligned container.
            if (userid == _loginDetails.UserId)
            {
                // A bubble appears only when there is text other than an empty HTML wrapper.
                // Otherwise only the sender's name is shown.
                if(!string.IsNullOrEmpty(msg.Trim()) && msg.Trim()!= "<html><body></body></html>")
                {
                   Horizontal_stack_.Children.Add(chat_into);
                }
                else
                {
                    Label label1 = new Label { Text = name };
                   Horizontal_stack_.Children.Add(label1);
                }
                // Attachment views are added below the bubble in the order the attachments arrive.
                if (item.Attachments.Count > 0) 
                {
                    if (Attachment_Image_List.Count > 0)
                    {
                        foreach (var childs in Attachment_Image_List)
                        {
                            Horizontal_stack_.Children.Add(childs);
                        }
                        _isImage = false;
                    }
                    else
                    {
                        if (ext == ".mp4")
                        {
                            Horizontal_stack_.Children.Add(VideoImage);
                        }
                        else if (ext == ".pdf")
                        {
                            Horizontal_stack_.Children.Add(PdfImage);
                        }
                        else
                        {
                            Horizontal_stack_.Children.Add(PdfImage);
                        }
                    }
                }
                // Staff see a red pending-approval note next to the time on their own unapproved
                // messages.
                if (Helpers.GallaVikPreferences.GetIsStaff() && !item.IsApproved)
                {
                    var h_stack = new StackLayout { Orientation = StackOrientation.Horizontal };
                    Label label1 = new Label { Text = AppResource.PendingApproval, TextColor = Colors.Red };
                    h_stack.Children.Add(label1);
                    h_stack.Children.Add(time_label);
                    Horizontal_stack_.Children.Add(h_stack);
                }
                else
                {
                    Horizontal_stack_.Children.Add(time_label);
                }
                // Adding the avatar after the column places it on the right edge.
                Image_stack.Children.Add(ImageStack);
                another_message_stack.Children.Add(Horizontal_stack_);
                another_message_stack.Children.Add(Image_stack);
                stacklayoutMessageView.Children.Add(another_message_stack);
            }
            else
            {
                // Other people's message: the avatar goes in first, so it sits to the left of the
                // content column.
                stacklayout.Children.Add(ImageStack);
                if (!string.IsNullOrEmpty(msg.Trim()) && msg.Trim() != "<html><body></body></html>")
                {
                    Horizontal_stack.Children.Add(messageText);
                }
                else
                {
                    var label1 = new Label { Text = name };
                    Horizontal_stack.Children.Add(label1);
                }
                if (item.Attachments.Count > 0)
                {
                    if (Attachment_Image_List.Count > 0)
                    {
                        foreach (var childs in Attachment_Image_List)
                        {
                            Horizontal_stack.Children.Add(childs);
                        }
                        _isImage = false;
                    }
                    else
                    {
                        if (ext == ".mp4")
                        {
                            Horizontal_stack.Children.Add(VideoImage);
                        }
                        else if (ext == ".pdf")
                        {
                            Horizontal_stack.Children.Add(PdfImage);
                        }
                        else
                        {
                            Horizontal_stack.Children.Add(PdfImage);
                        }
                    }
                }
                // On other people's messages the pending note depends on the admin flag rather
                // than the staff flag.
                if (Helpers.GallaVikPreferences.GetIsAdmin() && !item.IsApproved)
                {
                    var h_stack = new StackLayout{ Orientation = StackOrientation.Horizontal };
                    var label1 = new Label { Text = AppResource.PendingApproval, TextColor = Colors.Red };
                    h_stack.Children.Add(label1);
                    h_stack.Children.Add(time_label);
                    Horizontal_stack.Children.Add(h_stack);
                }
                else
                {
                    Horizontal_stack.Children.Add(time_label);
                }
                message_stack.Children.Add(stacklayout);
                message_stack.Children.Add(Horizontal_stack);
                stacklayoutMessageView.Children.Add(message_stack);
            }
            // A single tap selects the row. The bound message comes back in the handler as
            // e.Parameter.
            var longpress_Recognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                CommandParameter = item
            };

            longpress_Recognizer.Tapped += (s, e) =>
            {
                var tappedItem = e.Parameter as MessageModel;
                // Expects the cell to sit exactly five parents below its ContentPage, and uses
                // that page to change the toolbar.
                var page = Parent.Parent.Parent.Parent.Parent as ContentPage;
                // Already selected: remove the highlight and the entry. If one selection remains,
                // the options item is shown based on the approval of the message just deselected.
                if (AdminMessagingPage.listitemTapped.Keys.Contains(tappedItem.MessageId))
                {
                    stacklayoutMessageView.BackgroundColor = Colors.White;
                    AdminMessagingPage.listitemTapped.Remove(tappedItem.MessageId);
                    if (AdminMessagingPage.listitemTapped.Count == 1)
                    {
                        if (!tappedItem.IsApproved && !page.ToolbarItems.Contains(AdminMessagingPage.optionsToolBarItem))
                        {
                            page.ToolbarItems.Add(AdminMessagingPage.optionsToolBarItem);
                        }
                    }
                    else if (AdminMessagingPage.listitemTapped.Count <= 0)
                    {
                        // With nothing left selected, the toolbar is emptied.
                        page.ToolbarItems.Clear();
                    }
                }
                else
                {
                    // Newly selected: highlight the row and store whether it is an enterprise
                    // message as the entry's value.
                    stacklayoutMessageView.BackgroundColor = Color.FromArgb(Constant.SelectedMessageColor);
                    if (tappedItem.IsEnterpriseMessage)
                        AdminMessagingPage.listitemTapped.Add(tappedItem.MessageId, true);
                    else
                        AdminMessagingPage.listitemTapped.Add(tappedItem.MessageId, false);


                    // For the first selection the toolbar is reset to the delete item, plus
                    // options if the message is unapproved. For several selections the options
                    // item is removed and delete stays.
                    if (AdminMessagingPage.listitemTapped.Count == 1)
                    {
                        page.ToolbarItems.Clear();
                        page.ToolbarItems.Add(AdminMessagingPage.listitemDeleted);
                        if (!tappedItem.IsApproved && !page.ToolbarItems.Contains(AdminMessagingPage.optionsToolBarItem))
                        {
                            page.ToolbarItems.Add(AdminMessagingPage.optionsToolBarItem);
                        }
                    }
                    else
                    {
                        page.ToolbarItems.Remove(AdminMessagingPage.optionsToolBarItem);
                    }

                }
            };
            // Unsubscribing first stops repeated binds of the same cell from stacking up handlers.
            // The newest handler whitens the row built by that bind.
            MessagingCenter.Unsubscribe<string, string>(this, "ResetColor");
            MessagingCenter.Subscribe<string, string>(this, "ResetColor", (sender, arg) =>
            {
                stacklayoutMessageView.BackgroundColor = Colors.White;
            });
            // The grid wraps the row so a tap anywhere on it reaches the recognizer, and it
            // becomes the new View.
            var grid = new Grid();
            grid.Children.Add(stacklayoutMessageView);
            grid.GestureRecognizers.Add(longpress_Recognizer);
            View = grid;
        }
        catch (Exception exc)
        {

        }
    }

    /// <summary>
    /// On iOS the download goes through the IDownloader service. On other platforms the download
    /// manager is used behind a loading dialog, and a toast is shown if the download completes.
    /// </summary>
    public async void DownlodFile(string filePath)
    {
        try
        {
                if (Utility.IsIOS())
                {
                    DependencyService.Get<IDownloader>().DownloadFile(filePath);
                }
                else
                {
                    // Hands control back to the tap handler before the loading dialog appears.
                    await Task.Yield();
                    UserDialogs.Instance.ShowLoading(AppResource.Downloading, MaskType.Black);

                    // The background task only posts the work back to the main thread, so the
                    // await ends once the post is queued, not when the download finishes.
                    await Task.Run(() =>
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            // Saves under App.FilePath with the URL's file name, so
                            // ".../docs/report.pdf" becomes App.FilePath/report.pdf. The path is
                            // set before the download starts.
                            string PathFile = System.IO.Path.Combine(App.FilePath, System.IO.Path.GetFileName(filePath));
                            CrossDownloadManager.Current.PathNameForDownloadedFile = file => PathFile.ToString();
                            var downloader = CrossDownloadManager.Current;
                            var downloadFile = downloader.CreateDownloadFile(filePath);
                            downloader.Start(downloadFile, true);
                            isDownloading = true;
                            // Checks every 10 seconds, and the first check comes only after 10
                            // seconds, so the dialog stays up at least that long even for fast
                            // downloads.
                            while (isDownloading)
                            {
                                await Task.Delay(10000);
                                isDownloading = IsDownloading(downloadFile);
                            }
                            UserDialogs.Instance.HideHud();
                            // The toast is shown once polling stops, and only when the download
                            // completed.
                            if (downloadFile.Status == DownloadFileStatus.COMPLETED)
                            {
                                DependencyService.Get<IToast>().ShowToast(AppResource.FileDownloaded);							
                            }
                        });
                       
                    });
                }	
            }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Treats initialized, paused, pending and running as still in progress, and completed,
    /// cancelled, failed or a null file as finished. Any other status throws.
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
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Border of the user's own bubble. It is red only for staff on an unapproved message.
    /// </summary>
    Color GetFrameOutBorderColor(bool isApproved)
    {
        if (Helpers.GallaVikPreferences.GetIsStaff() && !isApproved)
        {
            return Colors.Red;
        }
        else
        {
            return Color.FromArgb(Constant.SmileMessageFrameOutline);
        }
    }

    /// <summary>
    /// Checked in order: the staff-unapproved grey wins over the sunrise-admin orange, and purple
    /// applies otherwise.
    /// </summary>
    Color GetFrameOutBackgroundColor(bool isApproved)
    {
        if (Helpers.GallaVikPreferences.GetIsStaff() && !isApproved)
        {
            return Color.FromArgb(Constant.MessageFrameColorGray);
        }
        else if (Helpers.GallaVikPreferences.GetIsSunrise() && Helpers.GallaVikPreferences.GetIsAdmin())
        {
            return Color.FromArgb(Constant.MessageFrameColorOrange);
        }
        else
        {
            return Color.FromArgb(Constant.MessageFrameColorPurple);
        }
    }

    /// <summary>
    /// Border of other people's bubbles. It is red only for an admin viewing an unapproved message.
    /// </summary>
    Color GetFrameInBorderColor(bool isApproved)
    {
        if (Helpers.GallaVikPreferences.GetIsAdmin() && !isApproved)
        {
            return Colors.Red;
        }
        else
        {
            return Color.FromArgb(Constant.SmileMessageFrameOutline);
        }
    }
}
