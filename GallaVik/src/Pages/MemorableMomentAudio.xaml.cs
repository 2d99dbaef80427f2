/*
 * Shows a paged list of a resident's audio memorable moments, fetched from a REST endpoint, with
 * play/pause, download, share and hide-selected actions on each row. The constructor builds the
 * delete toolbar item and a tappable "no records" panel, starts loading the first page, and binds
 * the list view to _itemsList. LoadMoreAudio advances _pageIndex and calls LoadItems, which
 * appends the fetched rows to _itemsList and switches between the list and the empty panel.
 * Checkbox changes keep the static EmptyAudioTapped id list up to date, which decides whether the
 * delete icon shows and which ids Deleteicon_Clicked sends. Refreshing and a successful delete
 * both reset the list, page index and selection, then reload from page one.
 */
using System.Collections.ObjectModel;
using GallaVik.ApiHandler;
using GallaVik.ResponseModel;
using System.Threading.Tasks;
using GallaVik.Model;
using GallaVik.Helpers;
using Controls.UserDialogs.Maui;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Xaml;
using System.Collections.Generic;

namespace GallaVik.Pages;

/// <summary>
/// Class for Memorable Moment Audio
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MemorableMomentAudio : ContentPage
{
    /// <summary>
    /// Ids of the checked rows: an id is added when its box is checked and removed when it is
    /// unchecked. Its count decides whether the delete icon is in the toolbar.
    /// </summary>
    public static List<int> EmptyAudioTapped = new List<int>();
    /// <summary>
    /// _itemType "music" is sent as the item type of every fetch. _baseUrl starts as the moments
    /// endpoint, but Deleteicon_Clicked repoints it to the hide endpoint.
    /// </summary>
    private string _itemType = "music", _baseUrl;
    /// <summary>
    /// _pageIndex is the next page LoadMoreAudio will request, starting at 1; _count is the page
    /// size of 15.
    /// </summary>
    private long _pageIndex = 1, _count = 15;
    private LoginDetailsModel _loginDetails;
    /// <summary>
    /// LoadItems always builds its fetch URL from this field, so repointing _baseUrl for deletes
    /// does not change where rows are loaded from.
    /// </summary>
    private string _baseUsrl;
    private ObservableCollection<MemorableMomentModel> _itemsList = new ObservableCollection<MemorableMomentModel>();
    /// <summary>
    /// Holds the last response, which is passed back into the next fetch call as its last argument.
    /// </summary>
    private MemorableMomentModel _objMemorableMomentModel;
    private StackLayout noRecordLayout;
    private Image oldImage;
    private ToolbarItem deleteicon = new ToolbarItem();

    /// <summary>
    /// Constructor
    /// </summary>
    public MemorableMomentAudio()
	{
		_baseUrl = GallaVikPreferences.GetBaseUrl() + Helpers.Domain.GetMemorableMoments;
        _loginDetails = GallaVikPreferences.GetLoginDetails();
        // The id list is static, so it is emptied here so that a new page starts with no
        // selection.
        EmptyAudioTapped.Clear();
        _baseUsrl = GallaVikPreferences.GetBaseUrl() + Helpers.Domain.GetMemorableMoments;
        InitializeComponent();
        Title = App.MMTitle;
        HintSection.IsVisible = Helpers.Constant.IsSunriseFamilyOrAdmin;
        deleteicon = new ToolbarItem
        {
            IconImageSource = "deleteicon.png",
            Priority = 0,
            Order = ToolbarItemOrder.Primary
        };
        deleteicon.Clicked += Deleteicon_Clicked;
        // LoadItems awaits before it touches the list view or noRecordLayout, so the try block
        // below has set both up by the time they are used. This call moves _pageIndex from 1 to 2.
        LoadMoreAudio();
        try
        {
            noRecordLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };
            Image image = new Image() { Source = "norecordfound.png" };
            Label label = new Label
            {
                Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            // Binding to the observable collection makes rows added by LoadItems appear without
            // re-binding.
            ListViewAudio.ItemsSource = _itemsList;
            // The list view runs this command to fetch the next page when more rows are needed.
            ListViewAudio.LoadMoreCommand = LoadMoreCommand;
            ListViewAudio.Refreshing += ListViewAudio_Refreshing;
            noRecordLayout.GestureRecognizers.Add(
            new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // Tapping the empty panel asks for page 1 directly, without reading or
                    // advancing _pageIndex.
                    LoadItems(1, _count);
                }),
                NumberOfTapsRequired = 1
            });
            noRecordLayout.Children.Add(image);
            noRecordLayout.Children.Add(label);

            // The panel is added hidden; LoadItems makes it visible only when the first page comes
            // back empty or fails.
            mainLayout.Children.Add(noRecordLayout);
        }
        catch (Exception ){}
    }
    /// <summary>
    /// Load more audio command
    /// </summary>
    public System.Windows.Input.ICommand LoadMoreCommand => loadMoreCommand ?? (loadMoreCommand = new Command(async () => await LoadMoreAudio()));

    /// <summary>
    /// Backing field for LoadMoreCommand, created on first access.
    /// </summary>
    Command loadMoreCommand;

    /// <summary>
    /// Method to Fetch More Items in the List on Load More tap.
    /// </summary>
    /// <returns></returns>
    public async Task LoadMoreAudio()
    {
        // The post-increment sends the current page and then advances it. For example, with
        // _pageIndex 2, page 2 is requested and the field becomes 3. LoadItems is async void, so
        // this returns before the fetch completes.
        LoadItems(_pageIndex++, _count);
    }

    /// <summary>
    /// Method to load items for first time
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="count"></param>
    public async void LoadItems(long pageIndex, long count)
    {
        try
        {
            var objHeaderModel = Helpers.GenricHeaderSetting.SetHeader();
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.LoadingAudio, MaskType.Black);
            var residentId = _loginDetails.ResidentId;
            // An admin sees the resident picked in AdminMemorableMomentsMenu rather than their own
            // resident id.
            if (GallaVikPreferences.GetIsAdmin())
            {
                residentId = AdminMemorableMomentsMenu.SelectedResidentId;
            }
            // The URL combines the moments endpoint, resident id, "music", page number and page
            // size.
            _objMemorableMomentModel = await RestApi.Instance.GetAsyncData_GetApi<MemorableMomentModel>(new Get_API_Url().GetMemorableMoments(_baseUsrl, residentId, _itemType, pageIndex, count), true, objHeaderModel, _objMemorableMomentModel);
            // Success is accepted either as the literal text or as the localized resource string.
            if (_objMemorableMomentModel.Status == "Success" || _objMemorableMomentModel.Status == AppResource.Success)
            {
                // The base URL from the response is stored as the CDN URL.
                GallaVikPreferences.SetCDNUrl(_objMemorableMomentModel.BaseUrl);
                if (_objMemorableMomentModel.MemorableMoments.Count > 0)
                {
                    if (_itemsList.Count == 0)
                    {
                        _itemsList.Clear();
                    }
                    // Every returned row is reset before being shown: unchecked, with the base
                    // color and the play icon. OpenCloseAudio reads that icon to know the row is
                    // not playing. Rows with no title get a placeholder name.
                    for (var i = 0; i < _objMemorableMomentModel.MemorableMoments.Count; i++)
                    {
                        _objMemorableMomentModel.MemorableMoments[i].ShowExpiryDate = GallaVikPreferences.GetIsSunrise();
                        _objMemorableMomentModel.MemorableMoments[i].Color = Color.FromArgb(Helpers.Constant.BaseColor);
                        _objMemorableMomentModel.MemorableMoments[i].IsChecked = false;
                        _objMemorableMomentModel.MemorableMoments[i].AudioIcon = Helpers.Constant.AudioIcon;
                        if (string.IsNullOrEmpty(_objMemorableMomentModel.MemorableMoments[i].Title))
                        {
                            _objMemorableMomentModel.MemorableMoments[i].Title = AppResource.NoAudioName;
                        }
                        _itemsList.Add(_objMemorableMomentModel.MemorableMoments[i]);
                    }
                    if (_itemsList != null && _itemsList.Count > 0)
                    {
                        ListViewAudio.IsVisible = true;
                        noRecordLayout.IsVisible = false;
                    }
                }
                else
                {
                    if (_itemsList.Count == 0 && pageIndex == 1)
                    {
                        ListViewAudio.IsVisible = false;
                        noRecordLayout.IsVisible = true;
                    }
                    // An empty page moves the field back by one, so the next load-more asks for
                    // the same page again. For example, requesting page 3 leaves _pageIndex at 4,
                    // and this sets it back to 3.
                    _pageIndex--;
                }
                UserDialogs.Instance.HideHud();
            }
            else
            {
                // On a non-success status, the empty panel replaces the list only if nothing is
                // loaded yet and page 1 was asked for. Otherwise the existing rows stay, and the
                // status text is shown as a toast.
                if (_itemsList.Count == 0 && pageIndex == 1)
                {
                    ListViewAudio.IsVisible = false;
                    noRecordLayout.IsVisible = true;
                }
                DependencyService.Get<DependancyService.IToast>().ShowToast(_objMemorableMomentModel.Status);
                UserDialogs.Instance.HideHud();
            }
        }
        catch (Exception exc)
        {
            // Any failure hides the loader and shows the exception message in an alert.
            UserDialogs.Instance.HideHud();
            UserDialogs.Instance.Alert(exc.Message, AppResource.Error, AppResource.OK);
        }
    }
    /// <summary>
    /// Plays or pauses the tapped audio.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    private async void OpenCloseAudio(object sender, TappedEventArgs args)
    {
        try
        {
            var p = (sender as Image);
            var url = Helpers.DomainUrl.Attachment();

            // The tap parameter carries the row id, which is matched against the loaded rows.
            var attachmentDetails = _itemsList.Where(x => x.Id.Equals((int)args.Parameter)).SingleOrDefault();
            var name = attachmentDetails.Name;
            url += name;
            // The image's current file acts as the play state. The play icon means the row is
            // idle, so it starts playback and switches to the pause icon. Any other icon pauses
            // and switches back.
            if ((p.Source as FileImageSource).File == Helpers.Constant.AudioIcon)
            {
                p.Source = Helpers.Constant.PauseIcon;
                DependencyService.Get<DependancyService.IAudio>().PlayAudioFile(url);
            }
            else
            {
                p.Source = Helpers.Constant.AudioIcon;

                DependencyService.Get<DependancyService.IAudio>().Pause(url);
            }
        }
        catch (Exception ) { }
    }
    /// <summary>
    /// Events to be performed on refreshing list
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ListViewAudio_Refreshing(object sender, EventArgs e)
    {

        // The list is cleared before page 1 is fetched so refreshed rows are not appended after
        // the old ones. _pageIndex is reset here, so later load-more calls continue from page 2.
        EmptyAudioTapped.Clear();
        // The selection is cleared above, so the delete icon is removed along with it.
        ToolbarItems.Clear();
        _itemsList.Clear();
        _pageIndex = 1;
        LoadMoreAudio();
        // The refresh spinner is stopped at once; LoadItems shows its own loading dialog while it
        // fetches.
        ListViewAudio.IsRefreshing = false;
    }
    /// <summary>
    /// Removes the audio.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private async void Deleteicon_Clicked(object sender, EventArgs e)
    {
        // Nothing is sent unless at least one row is checked; otherwise the user is asked to
        // select audio.
        if (EmptyAudioTapped.Count > 0)
        {
            var answer = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
            {
                Message = AppResource.DeleteAudioWarning,
                OkText = AppResource.Delete,
                CancelText = AppResource.Cancel
            });
            if (answer)
            {
                try
                {
                    string attachmentIds = "";
                    // _baseUrl is repointed to the hide endpoint for this request.
                    _baseUrl = GallaVikPreferences.GetBaseUrl() + Helpers.Domain.HideMemorableMomentsForUser;
                    foreach (var attachmentid in EmptyAudioTapped)
                    {
                        attachmentIds = attachmentIds + attachmentid.ToString() + ",";
                    }
                    // Trims the trailing comma. For example, ids [4, 9] build "4,9," and become
                    // "4,9". The count check above guarantees there is at least one character to
                    // remove.
                    attachmentIds = attachmentIds.Remove(attachmentIds.Length - 1);
                    UserDialogs.Instance.ShowLoading();
                    var objHeaderModel = Helpers.GenricHeaderSetting.SetHeader();
                    // Any non-null response counts as success. The user id comes from the freshly
                    // built request header.
                    if (await RestApi.Instance.GetAsyncData(new Get_API_Url().HideGalleryForUser(_baseUrl, objHeaderModel.UserId, attachmentIds), true, objHeaderModel) != null)
                    {
                        // The source is detached while the collection is reset, then attached
                        // again after page 1 is requested. That request moves _pageIndex to 2.
                        ListViewAudio.ItemsSource = null;
                        UserDialogs.Instance.Alert(AppResource.AudioDeleteSuccess);
                        EmptyAudioTapped.Clear();
                        _pageIndex = 1;
                        _itemsList.Clear();
                        LoadMoreAudio();
                        ListViewAudio.ItemsSource = _itemsList;
                    }
                    UserDialogs.Instance.HideHud();
                }
                catch (Exception ) { UserDialogs.Instance.HideHud(); }
            }
        }
        else
        {
            UserDialogs.Instance.Alert(AppResource.SelectAudioToDelete);
        }
    }

    /// <summary>
    /// Downloads the tapped audio file.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The tap event data holding the item id.</param>
    private async void DownloadImage_Click(object sender, EventArgs args)
    {
        try
        {
            // The tap parameter is the row id, read back as an int to find the row.
            var id = ((TappedEventArgs)args).Parameter.ToString();
            var image = _itemsList.Where(x => x.Id == Convert.ToInt32(id)).SingleOrDefault();
            // The attachment path is preferred; the row name is used when it is empty.
            if (!string.IsNullOrEmpty(image.Attachment))
            {
                DownloadHelper.DownloadFile(Helpers.DomainUrl.Attachment() + image.Attachment);
            }
            else { DownloadHelper.DownloadFile(Helpers.DomainUrl.Attachment() + image.Name); }
        } catch (Exception){ }
    }

    /// <summary>
    /// Shares the link of the tapped audio.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Event args</param>
    private async void ShareImage_Click(object sender, EventArgs args)
    {
        var id = ((TappedEventArgs)args).Parameter.ToString();
        var image = _itemsList.Where(x => x.Id == Convert.ToInt32(id)).SingleOrDefault();
        // Uses the same choice as download: the attachment path if present, otherwise the name,
        // appended to the attachment base URL.
        string url = Helpers.DomainUrl.Attachment() + (!string.IsNullOrEmpty(image.Attachment) ? image.Attachment : image.Name);
        GallaVik.DependancyService.IShareContent s = DependencyService.Get<GallaVik.DependancyService.IShareContent>();
        s.ShareString(url);
    }

    /// <summary>
    /// Event to be fired on check change
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        try
        {
            // The row's id comes from the checkbox's binding context.
            var id = ((MemorableMomentModel)((CheckBox)sender).BindingContext).Id;
            if (e.Value == true)
            {
                EmptyAudioTapped.Add(Convert.ToInt32(id));
            }
            else
            {
                EmptyAudioTapped.Remove(Convert.ToInt32(id));
            }
            // The icon is added only when the count reaches exactly 1; the toolbar is cleared
            // first so the icon is not added twice. Counts of 2 or more leave the toolbar as it
            // is, and 0 removes the icon.
            if (EmptyAudioTapped.Count > 0 && EmptyAudioTapped.Count == 1)
            {
                ToolbarItems.Clear();
                ToolbarItems.Add(deleteicon);
            }
            else if (EmptyAudioTapped.Count == 0)
            {
                ToolbarItems.Clear();
            }
        }
        catch { }
    }
}
