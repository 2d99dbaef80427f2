/*
 * Defines the application shell and two list cells that build their content in code from a bound
 * collection instead of from a data template. DashboardItemListCell takes an
 * ObservableCollection<LoginModelRequest> and lays out one tile per item in a horizontal row,
 * overlaying a count badge read from App-level notification counts. Tapping a tile matches the
 * item's English or French name to a destination, which is either pushed through
 * Utility.PageNavigator or set as Application.Current.MainPage. The feedback tile first fetches a
 * review link from the API. GallaryListCell takes an ObservableCollection<SmileGalleryModel>, adds
 * every item to the static SmileGallary.ImageList, and opens a GalleryTemplate at the tapped
 * image's position in that shared list.
 */
using GallaVik.Pages;
using GallaVik.Pages.Sunrise;
using GallaVik.Pages.Admin;
using GallaVik.Pages.Resident;
using GallaVik.Model;
using GallaVik.Helpers;
using GallaVik.ResponseModel;
using GallaVik.ApiHandler;
using Controls.UserDialogs.Maui;
using System.Windows.Input;
using Microsoft.Maui.Controls.PlatformConfiguration;
using System.Collections.ObjectModel;

namespace GallaVik;

public partial class AppShell : Shell
{
    public AppShell()
    {
        // Loads the shell's XAML-declared structure; the shell has no other logic in code.
        InitializeComponent();
    }
}

/// <summary>
/// Home-screen row cell: each binding change discards the old view and builds a fresh row of tiles,
/// each with its own tap command.
/// </summary>
public class DashboardItemListCell : ViewCell
{

    /// <summary>
    /// Holds the latest review response; LoadData passes it into the API call and then overwrites
    /// it with the result, so it lives across taps on this cell.
    /// </summary>
    ReviewResponseModel _objReviewResponseModel = new ReviewResponseModel();

    protected override void OnBindingContextChanged()
    {
        try
        {
            // A null context or any other type gives an empty layout, so a recycled cell never
            // keeps tiles from its previous row.
            if (!(BindingContext is ObservableCollection<LoginModelRequest> source))
            {
                View = new StackLayout();
                return;
            }
            // Android keeps a 5-unit inset on each side; other platforms use -6, so the row
            // reaches slightly past the cell's left and right edges.
            StackLayout parent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 2,
                Margin = Utility.IsAndroid() ? new Thickness(5, 0, 5, 5) : new Thickness(-6, 0, -6, 5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Tablets fit about five and a half tiles per screen width; iPads and phones both use
            // a third. For example, a ScreenWidth of 390 gives 130 per tile, and a tablet width of
            // 1100 gives 200.
            var WidthRequest = Utility.IsTablet() ? App.ScreenWidth / 5.5 : (Utility.IsIPad() ? App.ScreenWidth / 3 : App.ScreenWidth / 3);


            // The foreach variable is fresh on each pass, so each tap command below captures its
            // own item.
            foreach (LoginModelRequest item in source)
            {
                StackLayout stackLayout1 = new StackLayout() { WidthRequest = WidthRequest, Orientation = StackOrientation.Vertical, Spacing = 1 };
                Image child1 = new Image
                {
                    HeightRequest = 80.0,
                    WidthRequest = 80.0,
                    Source = (ImageSource)item.Image,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // A null or empty name shows AppResource.NoTitle, but the tap switch still reads
                // the raw item.Name. The label is fixed at 85 wide and cuts long names at the end.
                Label child2 = new Label() { HorizontalTextAlignment = TextAlignment.Center, Text = string.IsNullOrEmpty(item.Name) ? AppResource.NoTitle : item.Name, LineBreakMode = LineBreakMode.TailTruncation, WidthRequest = 85 };
                stackLayout1.Children.Add((IView)child1);
                stackLayout1.Children.Add((IView)child2);
                // The general count badge wins when both notification flags are set, and an empty
                // count string shows no badge.
                if (item.ShowNotification && !string.IsNullOrEmpty(App.NotificationCount))
                {
                    // The badge frame and the tile share the Grid's single cell. The frame's
                    // Start/End alignment pins it to the top-right corner, and the 100 height
                    // leaves room for the 80-high image plus the label.
                    Grid grid = new Grid();
                    grid.HeightRequest = 100.0;
                    Frame frame = new Frame()
                    {
                        HeightRequest = 20.0,
                        WidthRequest = 20.0,
                        Padding = (Thickness)1.0,
                        BackgroundColor = Color.FromArgb(Constant.BaseColor),
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.End
                    };
                    Label label = new Label() { Text = App.NotificationCount, TextColor = Colors.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
                    // The frame is 20 by 20. On iOS a radius of 10 makes it a circle without a
                    // shadow. Other platforms use radius 100 with a 10-unit right margin to pull
                    // the badge in from the edge.
                    if (Utility.IsIOS())
                    {
                        frame.HasShadow = false;
                        frame.CornerRadius = 10f;
                        label.FontSize = 15;
                    }
                    else
                    {
                        frame.Margin = new Thickness(0, 0, 10, 0);
                        frame.CornerRadius = 100f;
                    }
                    frame.Content = label;
                    grid.Children.Add(frame);
                    grid.Children.Add(stackLayout1);
                    parent.Children.Add(grid);
                }
                // To Handle Notification For Messages
                else if (item.ShowResidentMessageNotification && !string.IsNullOrEmpty(App.ResidentMessageNotificationCount))
                {
                    // Same badge layout as above, driven by the resident message count instead.
                    Grid grid = new Grid();
                    grid.HeightRequest = 100.0;
                    Frame frame = new Frame()
                    {
                        HeightRequest = 20.0,
                        WidthRequest = 20.0,
                        Padding = (Thickness)1.0,
                        BackgroundColor = Color.FromArgb(Constant.BaseColor),
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.End
                    };
                    Label label = new Label() { Text = App.ResidentMessageNotificationCount, TextColor = Colors.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
                    if (Utility.IsIOS())
                    {
                        frame.HasShadow = false;
                        frame.CornerRadius = 10f;
                        label.FontSize = 15;
                    }
                    else
                    {
                        frame.Margin = new Thickness(0, 0, 10, 0);
                        frame.CornerRadius = 100f;
                    }
                    frame.Content = label;
                    grid.Children.Add(frame);
                    grid.Children.Add(stackLayout1);
                    parent.Children.Add(grid);
                }
                else
                {
                    // Without a badge, the tile goes straight into the row with no wrapping Grid.
                    parent.Children.Add((IView)stackLayout1);
                }
              
                // The recognizer sits on the inner tile, not on the Grid, so the tap area is the
                // image and label column.
                stackLayout1.GestureRecognizers.Add((IGestureRecognizer)new TapGestureRecognizer()
                {
                    Command = (ICommand)new Command(() =>
                    {
                        try
                        {
                            // Names are matched exactly, in either language, and any name not
                            // listed does nothing. Each branch records an analytics event before
                            // navigating.
                            switch (item.Name)
                            {
                                case "Activités":
                                case "Activities":
                                    Utility.TrackPageEvent("Activities");
                                    // PageNavigator pushes onto the current navigation. The
                                    // branches that assign Application.Current.MainPage swap the
                                    // whole root page instead.
                                    PageNavigator((Page)new ActivityTabbed());
                                    break;
                                case "Mon calendrier":
                                case "My Calendar":
                                    Utility.TrackPageEvent("My Calendar");
                                    PageNavigator((Page)new MyCalendar());
                                    break;
                                case "Calendrier":
                                case "Calendar":
                                    Utility.TrackPageEvent("Calendar");
                                    PageNavigator((Page)new Calender());
                                    break;
                                case "Signaler":
                                case "MBS Report":
                                case "Report":
                                    Utility.TrackPageEvent("Report");
                                    PageNavigator((Page)new MBSReport());
                                    break;
                                case "Family Chat":
                                case "Messages":
                                case "Chat familial":
                                case "Message Panel":
                                case "Community Chat":
                                    // Admins get a root master page, Sunrise or resident
                                    // directory, depending on the Sunrise flag. Sunrise residents
                                    // get the tabbed messaging page. Everyone else, including
                                    // non-Sunrise residents, gets Message(0).
                                    if (GallaVikPreferences.GetIsAdmin())
                                    {
                                        Utility.TrackPageEvent("Admin - Messages");
                                        if (GallaVikPreferences.GetIsSunrise())
                                            Application.Current.MainPage =(Page)new SunriseAdminFamilyMessageMasterPage(true);
                                        else
                                            Application.Current.MainPage = (Page)new ResidentDirectoryMasterPageForAdmin(true);
                                    }
                                    else if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsResident())
                                    {
                                        Utility.TrackPageEvent("Resident - Messages");
                                        PageNavigator(new ResidentMessagingTabbedPage());
                                    }
                                    else
                                    {
                                        Utility.TrackPageEvent("Family - Messages");
                                        PageNavigator((Page)new Message(0));
                                    }
                                    break;
                                case "Chat résident":
                                case "Resident Chat":
                                case "Resident Messages":
                                    // Non-admins leave without tracking. Admins are tracked, but
                                    // only Sunrise admins are taken to the resident message page.
                                    if (!GallaVikPreferences.GetIsAdmin())
                                        break;
                                    Utility.TrackPageEvent("Admin - Resident Messages");
                                    if (!GallaVikPreferences.GetIsSunrise())
                                        break;
                                    Application.Current.MainPage = (Page)new SunriseAdminResidentMessageMasterPage(true);
                                    break;
                                case "Life Story":
                                case "Histoire de vie":
                                    Utility.TrackPageEvent("Life Story");
                                    // Only Sunrise admins or staff replace the root with the life
                                    // story master page. All other users push ResidentBio with an
                                    // empty string and 0.
                                    if (GallaVikPreferences.GetIsSunrise() && (GallaVikPreferences.GetIsAdmin() || GallaVikPreferences.GetIsStaff()))
                                        Application.Current.MainPage = (Page)new LifestoryMasterPage();
                                    else
                                        PageNavigator((Page)new ResidentBio("", 0));
                                    break;
                                case "Entretien":
                                case "Maintenance":
                                    Utility.TrackPageEvent("Maintenance");
                                    PageNavigator((Page)new MaintainaceList());
                                    break;
                                case "Nos moments":
                                case "Our Moments":
                                case "Our Moments Album":
                                case "Moments mémorables":
                                case "Memorable Moments":
                                    Utility.TrackPageEvent("Memorable Moments");
                                    // Admins get a root menu page; everyone else pushes the tabbed
                                    // moments page.
                                    if (GallaVikPreferences.GetIsAdmin())
                                        Application.Current.MainPage = (Page)new AdminMemorableMomentsMenu();
                                    else
                                        PageNavigator((Page)new MemorableMomentTabbed(""));
                                    break;
                                case "Our Community":
                                case "Smile Gallery":
                                case "Notre résidence":
                                case "Galerie de sourire":
                                case "Galerie":
                                case "Gallery":
                                    Utility.TrackPageEvent("Gallery");
                                    // Admins push the admin gallery tabs; others push SmileGallary
                                    // with false.
                                    if (GallaVikPreferences.GetIsAdmin())
                                        PageNavigator((Page)new AdminSmileGalleryTabbedPage());
                                    else
                                        PageNavigator((Page)new SmileGallary(false));
                                    break;
                                case "Newsletter":
                                case "Annonces":
                                case "Bulletin":
                                case "Announcements":
                                    Utility.TrackPageEvent("Newsletter");
                                    PageNavigator((Page)new NewsLettersEventPage(true));
                                    break;
                                case "Bulletin Board":
                                case "Tableau d'affichage":
                                case "Community Sticky":
                                    Utility.TrackPageEvent("Announcement and Menu");
                                    PageNavigator((Page)new MenuAnnouncementTabbedPage());
                                    break;
                                case "Menu":
                                    Utility.TrackPageEvent("Menu");
                                    PageNavigator((Page)new MenuItemEventPage(true));
                                    break;
                                case "Brain Games":
                                case "Des jeux d'entraînement cérébral":
                                    Utility.TrackPageEvent("Brain Games");
                                    PageNavigator((Page)new SmileGameLinkPage());
                                    break;
                                case "Staff Directory":
                                case "Répertoire personnel":
                                case " Service Directory":
                                    Utility.TrackPageEvent("Staff Directory");
                                    // Every matching user replaces the root page here, with no
                                    // role check.
                                    Application.Current.MainPage = (Page)new StaffDirectoryMasterPage(true);
                                    break;
                                case "Directory":
                                case "Annuaire":
                                    Utility.TrackPageEvent("Directory");
                                    PageNavigator((Page)new AllResidentDirectory());
                                    break;
                                case "Calender Event":
                                case "Événement de calendrier":
                                case "Community Events":
                                    Utility.TrackPageEvent("Calender Event");
                                    PageNavigator((Page)new SmileEventsheduler());
                                    break;
                                case "Tour virtuel":
                                case "Virtual Tour":
                                    Utility.TrackPageEvent("Virtual Tour");
                                    PageNavigator((Page)new SmileVirtualTourList());
                                    break;
                                case "Dossier social":
                                case "My Social Record":
                                case "Social Record":
                                    Utility.TrackPageEvent("Social Record");
                                    break;
                                case "Feedback":
                                case "Review":
                                case "Rétroaction":
                                case "La revue":
                                    Utility.TrackPageEvent("Review");
                                    // LoadData is async void, so the command returns at its first
                                    // await, and the request finishes later on its own.
                                    LoadData();
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    })
                });
            }
            // The view is assigned only after every tile is built. If an exception occurs partway
            // through, the catch swallows it and the cell keeps its earlier View.
            View = (View)parent;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Sends every push in this cell through the shared Utility navigator.
    /// </summary>
    private void PageNavigator(Page page)
    {
        Utility.PageNavigator(page);
    }

    /// <summary>
    /// Fetches the user's review link, decodes part of it and opens it in smile_Review, or shows an
    /// alert when no usable link exists. Being async void, it catches everything itself and hides
    /// the loading indicator on the failure path too.
    /// </summary>
    public async void LoadData()
    {
        try
        {

            // The header supplies the UserId for the URL and is also passed to the request.
            HeaderModel objHeaderModel = GenricHeaderSetting.SetHeader();
            // Yields so the rest runs as a later continuation rather than inside the tap handler's
            // call.
            await Task.Yield();
            UserDialogs.Instance.ShowLoading(AppResource.Loading);
           
            // The URL is the stored base URL plus Domain.Review, combined with the user id by
            // GetReview; the previous response object is passed along with true.
            _objReviewResponseModel = await RestApi.Instance.GetAsyncData_GetApi<ReviewResponseModel>(new Get_API_Url().GetReview($"{GallaVikPreferences.GetBaseUrl() + Domain.Review}", objHeaderModel.UserId), true, objHeaderModel, _objReviewResponseModel);
            // Accepts either the literal "Success" or the localized success string.
            if (_objReviewResponseModel.Status == "Success" || _objReviewResponseModel.Status == AppResource.Success)
            {
                // A link still containing "%23", an encoded '#', is treated the same as a missing
                // link and leads to an alert.
                if (_objReviewResponseModel.ReviewLink != null && !_objReviewResponseModel.ReviewLink.Contains("%23"))
                {
                    if (_objReviewResponseModel.ReviewLink.Contains("%3a"))
                        _objReviewResponseModel.ReviewLink = _objReviewResponseModel.ReviewLink.Replace("%3a", ":");

                    if (_objReviewResponseModel.ReviewLink.Contains("%2f"))
                        _objReviewResponseModel.ReviewLink = _objReviewResponseModel.ReviewLink.Replace("%2f", "/");
                    PageNavigator(new smile_Review(_objReviewResponseModel.ReviewLink));
                }
                else if (Constant.IsSunriseFamilyOrAdmin)
                {
                    // Which alert text appears depends on Constant.IsSunriseFamilyOrAdmin, both
                    // here and in the non-success branch below.
                    UserDialogs.Instance.Alert(AppResource.NoFeedBackLinkAvailable, AppResource.Error, AppResource.OK);
                }
                else
                {
                    UserDialogs.Instance.Alert(AppResource.NoReviewLinkAvailable, AppResource.Error, AppResource.OK);
                }
            }
            else if (Constant.IsSunriseFamilyOrAdmin)
            {
                UserDialogs.Instance.Alert(AppResource.NoFeedBackLinkAvailable, AppResource.Error, AppResource.OK);
            }
            else
            {
                UserDialogs.Instance.Alert(AppResource.NoReviewLinkAvailable, AppResource.Error, AppResource.OK);
            }
            // Reached on every path that does not throw; the catch below covers the rest.
            UserDialogs.Instance.HideHud();

        }

        catch (Exception)
        {
            UserDialogs.Instance.HideHud();
        }




    }

}

/// <summary>
/// Gallery row cell: each binding change rebuilds a horizontal row of square thumbnails that open a
/// full gallery viewer when tapped.
/// </summary>
public class GallaryListCell : ViewCell
{
    protected override void OnBindingContextChanged()
    {
        try
        {
            // Any other context, including null, gives an empty layout.
            if (!(BindingContext is ObservableCollection<SmileGalleryModel> source))
            {
                View = new StackLayout();
                return;
            }
            StackLayout stackLayout1 = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                Margin = new Thickness(0, 0, 0, 1)
            };
            foreach (SmileGalleryModel item in source)
            {
                // The tap handler below reads this static list, so the viewer spans every item
                // added so far, not just this row.
                SmileGallary.ImageList.Add(item);
                StackLayout stackLayout2 = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 1
                };
                // Each thumbnail is a third of the screen width square; a width of 390 gives 130
                // by 130, so three fill a row. The URL is the gallery image base plus the item's
                // Name.
                Image child1 = new Image
                {
                    HeightRequest = (App.ScreenWidth / 3),
                    WidthRequest = (App.ScreenWidth / 3),
                    Source = (ImageSource)(DomainUrl.GallaryImageUrl() + item.Name)
                };
                // Titles longer than 18 characters are cut to 15 plus "....". A 20-character title
                // shows as 19 characters, while titles of 16 to 18 characters show in full.
                Label child2 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = string.IsNullOrEmpty(item.Title) ? AppResource.NoTitle : (item.Title.Length > 18 ? item.Title.Substring(0, 15) + "...." : item.Title)
                };
                stackLayout2.Children.Add((IView)child1);
                stackLayout2.Children.Add((IView)child2);
                stackLayout1.Children.Add((IView)stackLayout2);
                stackLayout2.GestureRecognizers.Add((IGestureRecognizer)new TapGestureRecognizer()
                {
                    Command = (ICommand)new Command(() =>
                    {
                        // Rebuilds the viewer list from the whole shared list at tap time, using
                        // preview URLs instead of thumbnail URLs.
                        List<MemorableMomentModel> list = SmileGallary.ImageList.Select<SmileGalleryModel, MemorableMomentModel>((Func<SmileGalleryModel, MemorableMomentModel>)(x => new MemorableMomentModel()
                        {
                            Attachment = DomainUrl.PreviewImageUrl() + x.Name,
                            Title = x.Title,
                            Id = x.Id
                        })).ToList<MemorableMomentModel>();
                        // Takes the first entry with the tapped item's Id; the item was added to
                        // the shared list above.
                        string Uri = list.Where<MemorableMomentModel>((Func<MemorableMomentModel, bool>)(x => x.Id == item.Id)).FirstOrDefault<MemorableMomentModel>().Attachment;
                        // The start index is the first position holding that attachment URL; if
                        // the tapped image is the third entry, the index is 2.
                        int index = list.Select<MemorableMomentModel, string>((Func<MemorableMomentModel, string>)(x => x.Attachment)).ToList<string>().IndexOf(Uri);
                        // The viewer gets the full list and the start index; the remaining
                        // arguments are passed as fixed values.
                        GalleryTemplate galleryTemplate = new GalleryTemplate((List<MemorableMomentModel>)list, index, 1, false);
                        // Pushes onto App.Navigation without awaiting the returned task.
                        App.Navigation.PushAsync((Page)galleryTemplate);
                    })
                });
            }
            // Assigned only once every tile is built; an exception leaves the cell's earlier View
            // in place.
            View = (View)stackLayout1;
        }
        catch
        {
        }
    }
}
