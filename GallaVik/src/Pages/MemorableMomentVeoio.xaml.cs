/*
 * Shows a paged grid of memorable-moment videos for the logged-in resident, or for the resident an
 * admin has selected, fetched page by page from the memorable moments API. The constructor wires
 * the grid to VideoList and loads the first page. Load-more, pull-to-refresh, tapping the
 * no-records panel and a reload flag checked on appearing all run LoadItems. LoadItems appends
 * each returned batch to VideoList through SetSmilyListGridItems. Tapping a grid item opens a
 * video preview.
 */
using Controls.UserDialogs.Maui;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Maui.Media;
using System.Threading.Tasks;
using System.Windows.Input;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using GallaVik.ApiHandler;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MemorableMomentVedio : ContentPage
{
	string _baseUrl;
	string _itemType = "video";
	/// <summary>
	/// Number of the next page LoadMoreVideo will request; it starts at 1 and moves forward one
	/// page per load-more.
	/// </summary>
	long _pageIndex = 1;
	long _count = 15;
	static public List<int> EmptyVideoTapped = new List<int>();

	LoginDetailsModel _loginDetails;
	MemorableMomentModel _objMemorableMomentModel;

	/// <summary>
	/// Bound as the grid's FlowItemsSource, so items added or cleared here show up in the grid
	/// directly.
	/// </summary>
	ObservableCollection<MemorableMomentModel> VideoList = new ObservableCollection<MemorableMomentModel>();

	private StackLayout noRecordLayout;
	public ICommand LoadMoreCommand
	{
		get { return loadMoreCommand ?? (loadMoreCommand = new Command(async () => await LoadMoreVideo())); }
	}

	Command loadMoreCommand;
	public MemorableMomentVedio()
	{
		try
		{
			_loginDetails = GallaVikPreferences.GetLoginDetails();
			InitializeComponent();
			this.Title = App.MMTitle;
			HintSection.IsVisible = Constant.IsSunriseFamilyOrAdmin;
			// Runs before noRecordLayout is created further down.
			LoadMoreVideo();
			noRecordLayout = new StackLayout { IsVisible = false, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Vertical };

			var iconNoFound = new Image { Source = "norecordfound.png" };

			var lblNorecord = new Label { Text = AppResource.NoRecordsFound + "\n " + AppResource.TapToRefresh, TextColor = Colors.Gray, HorizontalTextAlignment = TextAlignment.Center };
			lblNorecord.FontSize = Device.GetNamedSize(NamedSize.Medium, lblNorecord);

			ListViewVideo.FlowItemsSource = VideoList;
			ListViewVideo.LoadMoreCommand = LoadMoreCommand;
			ListViewVideo.Refreshing += ListViewVideo_Refreshing;
			// A minimum column width of a third of the screen gives about three columns.
			ListViewVideo.FlowColumnMinWidth = App.ScreenWidth / 3;
			ListViewVideo.FlowItemTapped += ListViewVideo_FlowItemTapped;

			noRecordLayout.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					// Requests page 1 again without clearing VideoList or resetting _pageIndex.
					LoadItems(1, _count);
				}),
				NumberOfTapsRequired = 1
			});

			noRecordLayout.Children.Add(iconNoFound);
			noRecordLayout.Children.Add(lblNorecord);
			mainLayout.Children.Add(noRecordLayout);
		}
		catch (Exception ex)
		{
		}
	}

	public async Task LoadMoreVideo()
	{
		// Post-increment requests the current page and moves the counter on. The first call asks
		// for page 1 and leaves _pageIndex at 2.
		LoadItems(_pageIndex++, _count);
	}

	public async void LoadItems(long pageIndex, long count)
	{
		try
		{


			_baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMemorableMoments;
			var requestModel = GenricHeaderSetting.SetHeader();

			UserDialogs.Instance.ShowLoading(@AppResource.LoadingVideos, MaskType.Black);

			int SelectedResidentId = _loginDetails.ResidentId;
			if (GallaVikPreferences.GetIsAdmin())
			{
				// For admins the resident comes from the admin menu's selection, not from the
				// login details.
				SelectedResidentId = AdminMemorableMomentsMenu.SelectedResidentId;
			}

			_objMemorableMomentModel = await RestApi.Instance.GetAsyncData_GetApi<MemorableMomentModel>(new Get_API_Url().GetMemorableMoments(_baseUrl, SelectedResidentId, _itemType, pageIndex, count), true, requestModel, _objMemorableMomentModel);

			// Accepts either the literal "Success" or the localized success text.
			if ((_objMemorableMomentModel.Status == "Success" || _objMemorableMomentModel.Status == @AppResource.Success))//If Success
			{
				GallaVikPreferences.SetCDNUrl(_objMemorableMomentModel.BaseUrl);
				if (_objMemorableMomentModel.MemorableMoments.Count > 0)
				{
					SetSmilyListGridItems(_objMemorableMomentModel.MemorableMoments);
					if (VideoList != null && VideoList.Count > 0)
					{
						ListViewVideo.IsVisible = true;
						noRecordLayout.IsVisible = false;
					}
				}
				else
				{
					// The no-records panel appears only when nothing is loaded and page 1 was
					// requested. An empty later page keeps the current grid as it is.
					if (VideoList.Count == 0 && pageIndex == 1)
					{
						ListViewVideo.IsVisible = false;
						noRecordLayout.IsVisible = true;
					}
					// Undoes the increment from the load-more call, so the next load-more asks for
					// the same page again. For example, asking for page 3 sets _pageIndex to 4,
					// and an empty reply brings it back to 3.
					_pageIndex--;
				}
				UserDialogs.Instance.HideHud();
			}
			else
			{
				UserDialogs.Instance.HideHud();
				if (VideoList.Count == 0 && pageIndex == 1)
				{
					ListViewVideo.IsVisible = false;
					noRecordLayout.IsVisible = true;
				}
			}
		}
		catch (Exception ex)
		{
			UserDialogs.Instance.HideHud();
			UserDialogs.Instance.Alert(ex.Message, @AppResource.Error, @AppResource.OK);
		}
	}

	void SetSmilyListGridItems(IList<MemorableMomentModel> BBSearchLists)
	{
		foreach (MemorableMomentModel objDetail in BBSearchLists)
		{
			objDetail.Title = string.IsNullOrEmpty(objDetail.Title) ? AppResource.NoTitle : objDetail.Title;
			// The thumbnail URL is the attachment domain plus the item's Name plus ".jpg".
			objDetail.ImageFile = DomainUrl.Attachment() + objDetail.Name + ".jpg";
			objDetail.Color = Color.FromArgb(Constant.BaseColor);
			VideoList.Add(objDetail);
		}
	}

	private void ListViewVideo_Refreshing(object sender, EventArgs e)
	{
		VideoList.Clear();
		_pageIndex = 1;
		// Loads page 1 and leaves _pageIndex at 2 for the next load-more. LoadItems is not
		// awaited, so the refresh indicator is cleared right away while the loading dialog stays
		// up.
		LoadItems(_pageIndex++, _count);
		ListViewVideo.IsRefreshing = false;
	}

	private void ListViewVideo_FlowItemTapped(object sender, ItemTappedEventArgs e)
	{
		var fileItem = e.Item as MemorableMomentModel;
		App.Navigation.PushAsync(new PreviewVideo(fileItem.Name, fileItem.Id.ToString(), fileItem.Title, fileItem.ExpiryDate));
	}

	protected override void OnAppearing()
	{
		// The shared Constant.ReloadPage flag is cleared first, so the reload runs only once per
		// time the flag is set.
		if (Constant.ReloadPage)
		{
			Constant.ReloadPage = false;
			VideoList.Clear();
			LoadItems(1, _count);
		}
	}
}
