/*
 * Builds one chat row for a group message list each time the cell's binding context changes, and
 * lays it out by whether the sender is the logged-in resident. The message HTML becomes formatted
 * spans headed by the sender's name. These sit in a rounded frame beside the sender's avatar, with
 * an image, video icon or document icon for the first attachment. Tapping an image opens a gallery
 * page and the video icon opens a preview. The document icon both opens the URL and starts
 * DownlodFile, which polls IsDownloading until the file leaves an active state. Tapping the row
 * toggles it in a static selection list shared with the message page, which drives that page's
 * toolbar.
 */
using Controls.UserDialogs.Maui;
using Plugin.DownloadManager;
using System.Xml.Linq;
using GallaVik.DependancyService;
using Plugin.DownloadManager.Abstractions;
using Application = Microsoft.Maui.Controls.Application;
using View = Microsoft.Maui.Controls.View;
using GallaVik.CustomeRenders;
using GallaVik.Converters;
using GallaVik.Helpers;
using GallaVik.ResponseModel;
using GallaVik.Model;
using GallaVik.Pages;

namespace GallaVik.CustomeLayout;

/// <summary>
/// The whole view tree is created in code inside OnBindingContextChanged and assigned to View at
/// the end, so every rebinding of a reused cell builds fresh controls.
/// </summary>
public class SunriseGroupMessageTemplate : ViewCell
{
    /// <summary>
    /// Full attachment URL: the attachment base URL plus the first attachment's relative path. The
    /// image tap command reads this field when tapped, so it holds the value of the latest binding.
    /// </summary>
    private string _attachmentPath;
    private string _extension;
    /// <summary>
    /// These fields hold the controls built for the latest attachment so the layout step further
    /// down can place them after the branch that created them.
    /// </summary>
    Microsoft.Maui.Controls.Image Attachment_Image;
    Microsoft.Maui.Controls.Image VideoImage;
    Microsoft.Maui.Controls.Image PdfImage;
    /// <summary>
    /// Extension of a non-image attachment; it is assigned only in the non-image branch and
    /// compared against ".mp4" and ".pdf" to pick the icon.
    /// </summary>
    string ext = string.Empty;

    /// <summary>
    /// Each entry is tested with a case-sensitive Contains on the extension, so "photo.JPG" matches
    /// ".JPG", while ".Png" matches none of the entries and is treated as a file.
    /// </summary>
    private static readonly string[] _validExtensions = { ".jpg", ".bmp", ".gif", ".png", ".jpeg", ".PNG", ".JPG" };

    /// <summary>
    /// Set to true by the extension loop and reset to false right after the image is placed in the
    /// row.
    /// </summary>
    private bool _isImage;

    /// <summary>
    /// Loop flag for the polling in DownlodFile; it is set back to true before each polling loop
    /// starts.
    /// </summary>
    bool isDownloading = true;
    LoginDetailsModel _loginDetails;
    protected override void OnBindingContextChanged()
    {
        try
        {
            // Login details are read again on each binding. UserId drives alignments, while
            // ResidentId later decides which side of the row the message goes on.
            _loginDetails = GallaVik.Helpers.GallaVikPreferences.GetLoginDetails();
            // If the binding context is not a GroupMessage, item is null and the next line throws;
            // the outer catch then leaves View as it was.
            var item = BindingContext as GroupMessage;
            long id = item.FromResidentId;
            var imagepath = DomainUrl.Attachment() + item.ProfilePath;
            // 12-hour time with the leading zero removed, e.g. "09:05 PM" becomes "9:05 PM".
            var datetime = item.MessageTimeStamp.ToString("hh:mm tt");
            if (datetime.StartsWith("0"))
            {
                datetime = datetime.Remove(0, 1);
            }
            // The formatted message is written back onto the bound model itself, so the item keeps
            // the converted text.
            item.Message = Helpers.Utility.GetHtmlFormattedString(item.Message);

            // Outer row that receives either the resident-side or the other-side layout; its
            // background color also shows whether the row is selected.
            StackLayout stacklayoutMessageView = new StackLayout()
            {
                Orientation = Microsoft.Maui.Controls.StackOrientation.Horizontal,
                Margin = new Thickness(0, 3, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Start-aligned container used when the sender is not the logged-in resident: avatar
            // first, then the bubble.
            StackLayout stkLayAdmin = new StackLayout()
            {
                Orientation = Microsoft.Maui.Controls.StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // End-aligned container used for the resident's own messages: bubble first, then
            // avatar.
            StackLayout stkLayResident = new StackLayout()
            {
                Orientation = Microsoft.Maui.Controls.StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout stkLayAdmin1 = new StackLayout() { Margin = new Thickness(3, 0, 0, 0), VerticalOptions = LayoutOptions.FillAndExpand };
            StackLayout stkLayCalendar = new StackLayout() { Orientation = StackOrientation.Vertical };
            StackLayout stkLayDate = new StackLayout() { Orientation = StackOrientation.Vertical };
            StackLayout stkLayDate1 = new StackLayout() { Margin = new Thickness(0, 0, 3, 0), VerticalOptions = LayoutOptions.FillAndExpand };

            var htmlLabel = new HtmlFormattedLabel
            {
                Text = (item.Message == null) ? string.Empty : item.Message.Trim(),
                HorizontalTextAlignment = (id == _loginDetails.UserId) ? Microsoft.Maui.TextAlignment.Start : Microsoft.Maui.TextAlignment.Start,
                VerticalTextAlignment = (id == _loginDetails.UserId) ? Microsoft.Maui.TextAlignment.Center : Microsoft.Maui.TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Two identical time labels exist because a MAUI view can have only one parent.
            // lblTime goes into the other-side bubble and lblCalTime into the resident-side
            // bubble.
            Microsoft.Maui.Controls.Label lblTime = new Microsoft.Maui.Controls.Label
            {
                HorizontalTextAlignment = (id == _loginDetails.UserId) ? Microsoft.Maui.TextAlignment.End : Microsoft.Maui.TextAlignment.Start,
                FontSize = Helpers.Constant.HeaderFontSize,
                VerticalOptions = LayoutOptions.End,
                TextColor = Microsoft.Maui.Graphics.Colors.Gray,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.End,
                Text = datetime
            };
            Microsoft.Maui.Controls.Label lblCalTime = new Microsoft.Maui.Controls.Label
            {
                HorizontalTextAlignment = (id == _loginDetails.UserId) ? Microsoft.Maui.TextAlignment.End : Microsoft.Maui.TextAlignment.Start,
                FontSize = Helpers.Constant.HeaderFontSize,
                VerticalOptions = LayoutOptions.End,
                TextColor = Microsoft.Maui.Graphics.Colors.Gray,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.End,
                Text = datetime
            };
            //outerborder
            Microsoft.Maui.Controls.Shapes.RoundRectangle roundRectangle = new Microsoft.Maui.Controls.Shapes.RoundRectangle { HeightRequest = 40, WidthRequest = 40, CornerRadius = 75 };
            // Avatar: a 40x40 image clipped by a bordered rounded rectangle whose corner radius
            // exceeds half its size.
            StackLayout stkLaybtn = new StackLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
            Microsoft.Maui.Controls.Border border = new Microsoft.Maui.Controls.Border
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                WidthRequest = 40,
                StrokeShape = roundRectangle,
                StrokeThickness = 0.5,
                Margin = 00,
            };

            //Inner image
            Microsoft.Maui.Controls.Image image = new Microsoft.Maui.Controls.Image
            {
                Source = imagepath,
                WidthRequest = 40,
                HeightRequest = 40,
            };
            border.Content = image;
            stkLaybtn.Children.Add(border);

            // Trimmed message used both as converter input and, later, to decide whether a bubble
            // is shown at all.
            string cleanString = item.Message == null ? string.Empty : item.Message.Trim();
            string send = item?.SenderName;
            HtmlLabelConverter converter = new HtmlLabelConverter();
            // Converter called directly with no target type, parameter or culture; the cast
            // requires it to return a FormattedString.
            FormattedString result = (FormattedString)converter.Convert(cleanString, null, null, null);
            #region set 2 lines (name,message)
            FormattedString fstResident = new Microsoft.Maui.Controls.FormattedString();
            // Sender name becomes a bold first line followed by a blank line, e.g. "Sam" becomes
            // "Sam\n\n" ahead of the message spans.
            if (!string.IsNullOrEmpty(send))
            {
                fstResident.Spans.Add(new Microsoft.Maui.Controls.Span { Text = send + "\n\n", FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold }); //string
            }
            // The converted spans are added by reference after the name line.
            foreach (var span in result.Spans)
            {
                fstResident.Spans.Add(span);
            }
            #endregion
            //Message Label
            var labelMsg = new HtmlFormattedLabel()
            {
                FormattedText = fstResident
            };
            //Stacklayout for text with (name,msg,time)
            StackLayout StkMainView = new StackLayout();
            StkMainView.Children.Add(labelMsg);
            StkMainView.Children.Add(lblTime);
            //Admin Stacklayout 
            StackLayout StkMainAdmin = new StackLayout();
            // Both bubbles are built with the same FormattedString, but only one of them is placed
            // in the row, chosen by the sender check below.
            StkMainAdmin.Children.Add(new HtmlFormattedLabel() { FormattedText = fstResident });
            StkMainAdmin.Children.Add(lblCalTime);

            // Other-side bubble: its color depends on whether the user is a Sunrise resident.
            // Width is capped at 85% of the screen, and a right margin of 50 keeps it off the far
            // edge.
            Microsoft.Maui.Controls.Frame backGroundView = new Microsoft.Maui.Controls.Frame
            {
                BackgroundColor = (Helpers.GallaVikPreferences.GetIsSunrise() && Helpers.GallaVikPreferences.GetIsResident()) ? (Microsoft.Maui.Graphics.Color.FromArgb(Constant.MessageFrameColorGray)) : (Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileMessageOtherFrame)),
                Content = StkMainView,
                BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileMessageFrameOutline),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                CornerRadius = 10,
                MaximumWidthRequest = App.ScreenWidth * 0.85,
                Margin = new Thickness(5, 5, 50, 5)
            };

            // Resident-side bubble, end-aligned, colored orange or purple by the same Sunrise
            // resident check.
            Microsoft.Maui.Controls.Frame backGroundAdmin = new Microsoft.Maui.Controls.Frame
            {
                BackgroundColor = (Helpers.GallaVikPreferences.GetIsSunrise() && Helpers.GallaVikPreferences.GetIsResident()) ? (Microsoft.Maui.Graphics.Color.FromArgb(Constant.MessageFrameColorOrange)) : (Microsoft.Maui.Graphics.Color.FromArgb(Constant.MessageFrameColorPurple)),
                Content = StkMainAdmin,
                BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SmileMessageFrameOutline),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 10,
                MaximumWidthRequest = App.ScreenWidth * 0.85,
                Margin = new Thickness(5, 5, 5, 5)
            };

            // Only the first attachment is rendered. The count check also gates the attachment
            // placement in both layout branches below.
            if (item.Attachments.Count > 0)
            {
                var fileName = item.Attachments[0].Attachment;
                _attachmentPath = DomainUrl.Attachment() + item.Attachments[0].Attachment;
                _extension = Path.GetExtension(_attachmentPath);

                // The loop does not stop at the first match; any matching entry sets the flag.
                foreach (var extension in _validExtensions)
                {
                    if (_extension.Contains(extension))
                    {
                        _isImage = true;
                    }
                }

                if (_isImage)
                {
                    Attachment_Image = new Microsoft.Maui.Controls.Image
                    {
                        HorizontalOptions = (id == _loginDetails.UserId) ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                        Source = _attachmentPath,
                        HeightRequest = 180,
                        WidthRequest = 200,
                    };

                    // Tapping the image opens GalleryTemplate with a one-item list at index 0;
                    // exceptions raised while building or pushing the page are swallowed.
                    Attachment_Image.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => {
                        List<MemorableMomentModel> list = new List<MemorableMomentModel>();
                        try
                        {
                            list.Add(new MemorableMomentModel { Attachment = _attachmentPath });
                            GalleryTemplate page = new GalleryTemplate(list, 0, 2, false);
                            App.Navigation.PushAsync(page);
                        }
                        catch (Exception) { }
                    } ) });

                }
                else
                {
                    // The label's Text carries the full URL that the tap handlers below read.
                    var Attachment_Label = new Microsoft.Maui.Controls.Label
                    {
                        Text = _attachmentPath,
                        TextColor = Microsoft.Maui.Graphics.Colors.CadetBlue,
                    };
                    var PathValue = Attachment_Label.Text;


                    // Icon used for PDFs and for every other extension that is neither an image
                    // nor ".mp4".
                    PdfImage = new Microsoft.Maui.Controls.Image()
                    {
                        HorizontalOptions = (id == _loginDetails.UserId) ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                        Source = "pdf.png",
                        WidthRequest = 50,
                        HeightRequest = 50,
                    };

                    TapGestureRecognizer TGRpdfImage = new TapGestureRecognizer();
                    // Together with the recognizer added further down, one tap on this icon both
                    // starts the download and opens the URL in the browser.
                    TGRpdfImage.Tapped += (s, e) =>
                    {
                        DownlodFile(PathValue);
                    };
                    PdfImage.GestureRecognizers.Add(TGRpdfImage);

                    VideoImage = new Microsoft.Maui.Controls.Image()
                    {
                        HorizontalOptions = (id == _loginDetails.UserId) ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                        Source = "video.png",
                        WidthRequest = 50,
                        HeightRequest = 50,
                    };

                    // Taken from the full URL, e.g. ".../clip.mp4" gives ".mp4". The later
                    // comparisons are case-sensitive, so ".MP4" falls through to the document
                    // icon.
                    ext = Path.GetExtension(PathValue);


                    TapGestureRecognizer TGRlabelAttachment_Label = new TapGestureRecognizer();
                    TGRlabelAttachment_Label.Tapped += (s, e) =>
                    {
                        // Records an analytics event with the tapped URL in braces before opening
                        // it in the system browser.
                        Utility.TrackCustomEvent("Sunrise Group Messages", "Clicked {" + Attachment_Label.Text + "} link within messages");
                        Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));
                    };
                    Attachment_Label.GestureRecognizers.Add(TGRlabelAttachment_Label);

                    TapGestureRecognizer TGRVideoImage = new TapGestureRecognizer();
                    TGRVideoImage.Tapped += (s, e) =>
                    {
                        // The preview page receives the relative attachment path (fileName), not
                        // the full URL.
                        App.Navigation.PushAsync(new PreviewVideo(fileName, null, string.Empty, null));
                    };
                    VideoImage.GestureRecognizers.Add(TGRVideoImage);

                    TapGestureRecognizer TGChatSendPDFSingleTap = new TapGestureRecognizer();
                    TGChatSendPDFSingleTap.Tapped += (s, e) =>
                    {
                        Browser.Default.OpenAsync(new Uri(Attachment_Label.Text));
                    };
                    PdfImage.GestureRecognizers.Add(TGChatSendPDFSingleTap);
                }
            }


            // Messages sent by this resident go to the right, with the avatar placed after the
            // bubble.
            if (id == _loginDetails.ResidentId)
            {
                // A bubble is shown only when the message is non-empty and not an empty HTML
                // document; otherwise only a plain label with the sender name appears.
                if (!string.IsNullOrEmpty(cleanString.Trim()) && cleanString.Trim() != "<html><body></body></html>")
                { stkLayDate.Children.Add(backGroundAdmin); }
                else
                { stkLayDate.Children.Add(new Microsoft.Maui.Controls.Label { Text = send }); }

                if (item.Attachments.Count > 0)
                {
                    if (_isImage)
                    {
                        stkLayDate.Children.Add(Attachment_Image);
                        // Reset so the next binding of this reused cell starts with no image flag
                        // set.
                        _isImage = false;
                    }
                    else if (ext == ".mp4")
                    {
                        stkLayDate.Children.Add(VideoImage);
                    }
                    else if (ext == ".pdf")
                    {
                        stkLayDate.Children.Add(PdfImage);
                    }
                    else
                    {
                        // Any unrecognized extension also shows the document icon.
                        stkLayDate.Children.Add(PdfImage);
                    }
                }

                stkLayDate1.Children.Add(stkLaybtn);
                stkLayResident.Children.Add(stkLayDate);
                stkLayResident.Children.Add(stkLayDate1);
                stacklayoutMessageView.Children.Add(stkLayResident);
            }
            else
            {
                // Other senders' messages: avatar first, then the bubble or the name-only label.
                stkLayAdmin1.Children.Add(stkLaybtn);
                if (!string.IsNullOrEmpty(cleanString.Trim()) && cleanString.Trim() != "<html><body></body></html>")
                { stkLayCalendar.Children.Add(backGroundView); }
                else { stkLayCalendar.Children.Add(new Microsoft.Maui.Controls.Label { Text = send }); }

                // Same attachment choice as the resident branch, placed under the other-side
                // bubble.
                if (item.Attachments.Count > 0)
                {
                    if (_isImage)
                    {
                        stkLayCalendar.Children.Add(Attachment_Image);
                        _isImage = false;
                    }
                    else if (ext == ".mp4")
                    {
                        stkLayCalendar.Children.Add(VideoImage);
                    }
                    else if (ext == ".pdf")
                    {
                        stkLayCalendar.Children.Add(PdfImage);
                    }
                    else
                    {
                        stkLayCalendar.Children.Add(PdfImage);
                    }
                }

                stkLayAdmin.Children.Add(stkLayAdmin1);
                stkLayAdmin.Children.Add(stkLayCalendar);
                stacklayoutMessageView.Children.Add(stkLayAdmin);
            }


            // The item travels as CommandParameter and comes back in the handler as e.Parameter.
            var TGRstacklayoutMessageView = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                CommandParameter = item
            };
            TGRstacklayoutMessageView.Tapped += (s, e) =>
            {
                try
                {
                    var rItem = e.Parameter as GroupMessage;
                    // This assumes the cell sits exactly five parents below its ContentPage (list,
                    // two stack layouts, content view). If that does not hold, the cast yields
                    // null and the exception is swallowed by the catch below.
                    ContentPage parentPage = this.Parent.Parent.Parent.Parent.Parent as ContentPage;

                    // listitemTapped is a static collection of selected message ids shared by all
                    // cells and the page; a tap toggles this message's id in or out.
                    if (Pages.Sunrise.SunriseGroupMessagePage.listitemTapped.Contains(rItem.Id))
                    {
                        stacklayoutMessageView.BackgroundColor = Colors.White;
                        Pages.Sunrise.SunriseGroupMessagePage.listitemTapped.Remove((rItem.Id));

                        // When the last selection is removed, the toolbar is cleared and
                        // DeleteOrSendInProgress goes back to false.
                        if (Pages.Sunrise.SunriseGroupMessagePage.listitemTapped.Count <= 0)
                        {
                            parentPage.ToolbarItems.Clear();
                            GallaVik.Pages.Sunrise.SunriseGroupMessagePage.DeleteOrSendInProgress = false;

                        }
                    }
                    else
                    {
                        // Selecting highlights the row and adds its id. Only the first selection
                        // installs the delete and copy toolbar items; later selections leave the
                        // toolbar as it is.
                        GallaVik.Pages.Sunrise.SunriseGroupMessagePage.DeleteOrSendInProgress = true;

                        stacklayoutMessageView.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.SelectedBaseColor);
                        Pages.Sunrise.SunriseGroupMessagePage.listitemTapped.Add(rItem.Id);

                        if (Pages.Sunrise.SunriseGroupMessagePage.listitemTapped.Count == 1)
                        {
                            parentPage.ToolbarItems.Clear();
                            parentPage.ToolbarItems.Add(Pages.Sunrise.SunriseGroupMessagePage.listitemDeleted);
                            parentPage.ToolbarItems.Add(Pages.Sunrise.SunriseGroupMessagePage.copyTool);
                        }
                    }
                }
                catch (Exception) { }
            };

            // The page can send "ResetColor" to clear the highlight on every cell. Each binding
            // change replaces this cell's previous subscription.
            MessagingCenter.Unsubscribe<string, string>(this, "ResetColor");
            // The handler captures the row built in this call, so after the Unsubscribe above only
            // the current row is reset.
            MessagingCenter.Subscribe<string, string>(this, "ResetColor", (sender, arg) =>
            {
                stacklayoutMessageView.BackgroundColor = Colors.White;
            });

            // The Grid wrapper lets the row tap recognizer cover the whole row. View is assigned
            // only here, so an exception in any earlier step leaves the previous view in place.
            Grid gridBase = new Grid();
            gridBase.Children.Add(stacklayoutMessageView);
            gridBase.GestureRecognizers.Add(TGRstacklayoutMessageView);
            View = gridBase;
        }
        catch (Exception) { }
    }

    /// <summary>
    /// async void, so callers cannot await it. On iOS the platform downloader handles the file and
    /// the method returns at once. Elsewhere it shows a loading dialog, starts the download manager
    /// and polls until the download finishes.
    /// </summary>
    public async void DownlodFile(string filePath)
    {
        try
        {
            if (Utility.IsIOS())
            {
                DependencyService.Get<IDownloader>().DownloadFile(filePath);
                return;
            }
            // Yield makes the rest of the method run after the caller has returned control.
            await Task.Yield();
            { UserDialogs.Instance.ShowLoading(AppResource.Downloading, MaskType.Black); }
            // The background task only posts work to the main thread; it completes once that work
            // is queued, not when the download ends.
            await Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Saved under App.FilePath with the URL's file name, e.g.
                    // ".../docs/report.pdf" becomes App.FilePath/report.pdf.
                    var PathFile = Path.Combine(App.FilePath, Path.GetFileName(filePath));
                    // The resolver is set on the shared download manager instance, so any later
                    // download replaces it.
                    CrossDownloadManager.Current.PathNameForDownloadedFile = (x) => {
                        return PathFile;
                    };
                    var downloadManager = CrossDownloadManager.Current;
                    var file = downloadManager.CreateDownloadFile(filePath);
                    downloadManager.Start(file, true);

                    isDownloading = true;
                    // Polls every 10 seconds. The await inside the main-thread callback lets the
                    // UI keep running between checks.
                    while (isDownloading)
                    {
                        await Task.Delay(10000);
                        isDownloading = IsDownloading(file);
                    }

                    { UserDialogs.Instance.HideHud(); }
                    // The loop exits only when isDownloading is false, which covers COMPLETED,
                    // CANCELED and FAILED alike, so the toast follows any of them.
                    if (!isDownloading)
                    {
                        DependencyService.Get<IToast>().ShowToast(AppResource.FileDownloaded);
                    }

                });
            });

        }
        catch (Exception) { }
    }

    /// <summary>
    /// Maps a download status to "still active". A null file counts as finished, and any status not
    /// listed throws ArgumentOutOfRangeException.
    /// </summary>
    public bool IsDownloading(IDownloadFile File)
    {
        if(File == null)
        {
            return false;
        }

        switch (File.Status)
        {
            case DownloadFileStatus.INITIALIZED:
            case DownloadFileStatus.PENDING:
            case DownloadFileStatus.RUNNING:
            case DownloadFileStatus.PAUSED:
                return true;
            case DownloadFileStatus.COMPLETED:
            case DownloadFileStatus.CANCELED:
            case DownloadFileStatus.FAILED:
                return false;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
