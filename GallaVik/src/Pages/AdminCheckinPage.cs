/*
 * Builds the check-in page in code: a comment editor, three tappable checkbox rows, a participant
 * list that starts hidden, an activity list and a bottom Check-in button. Named elements go into
 * the name scope and fields, and nested loaders supply list headers and rows lazily.
 */
#pragma warning disable CS0618 // Type or member is obsolete
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace GallaVik.Pages;

public partial class AdminCheckinPage : ContentPage, INotifyPropertyChanged
{
    private Frame _frame1;
    private Editor txtComments;
    private StackLayout ActivityResidentWrapperButtons, ParticipantResidentWrapper, participantContainer, ActivityResidentWrapper;
    private CheckBox chkAll, chkNone, chkCancel;
    private Label participantResidentLabel, lblResidentTitle;
    private Image participantHeaderArrow;
    private ListView ParticipantResidentsList, ActivityResidentsList;
    private Button btnCheckin;

    /// <summary>
    /// Builds the page in code; named fields get assigned before any handler wiring.
    /// </summary>
    private void InitializeComponent()
    {
        string title = AppResource.SmileCalendar;
        string comments = AppResource.Comments;
        Color baseColorForXaml = GallaVik.Helpers.Constant.BaseColorForXaml;

        var label1 = new Label();
        var editor1 = new Editor();
        var frame1 = new Frame();

        var tapGestureRecognizer = new TapGestureRecognizer();

        var chkAll = new CheckBox();

        string allResidents = AppResource.AllResidents;

        var label2 = new Label();

        var stackLayout1 = new StackLayout();
        var tapGestureRecognizer1 = new TapGestureRecognizer();

        var chkNone = new CheckBox();

        string noAttendance = AppResource.NoAttendance;

        var label3 = new Label();

        var stackLayout2 = new StackLayout();
        var tapGestureRecognizer2 = new TapGestureRecognizer();

        var chkCancel = new CheckBox();

        string canceled = AppResource.Canceled;

        var label4 = new Label();

        var stackLayout3 = new StackLayout();

        var stackLayout4 = new StackLayout();
        var tapGestureRecognizer3 = new TapGestureRecognizer();

        string showParticipantResidents = AppResource.ShowParticipantResidents;

        var participantResidentLabel = new Label();

        var headerArrow = new Image();

        var stackLayout5 = new StackLayout();
        var dataTemplate = new DataTemplate();

        var dataTemplate1 = new DataTemplate();

        var participantResidentsList = new ListView();

        var participantResidentWrapper = new StackLayout();

        string residents = AppResource.Residents;

        var lblResidentTitle = new Label();
        var dataTemplate2 = new DataTemplate();

        var dataTemplate3 = new DataTemplate();

        var activityResidentsList = new ListView();

        var activityResidentWrapper = new StackLayout();

        var stackLayout6 = new StackLayout();

        var scrollView = new ScrollView();

        string checkIn = AppResource.CheckIn;

        var btnCheckin = new Button();

        var stackLayout7 = new StackLayout();

        var grid = new Grid();

        var contentView = new ContentView();

        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope((BindableObject)this, (INameScope)nameScope);
        ((INameScope)nameScope).RegisterName("_frame1", (object)frame1);
        if (((Element)frame1).StyleId == null)
            ((Element)frame1).StyleId = "_frame1";
        ((INameScope)nameScope).RegisterName("txtComments", (object)editor1);
        if (((Element)editor1).StyleId == null)
            ((Element)editor1).StyleId = "txtComments";
        ((INameScope)nameScope).RegisterName("ActivityResidentWrapperButtons", (object)stackLayout4);
        if (((Element)stackLayout4).StyleId == null)
            ((Element)stackLayout4).StyleId = "ActivityResidentWrapperButtons";
        ((INameScope)nameScope).RegisterName("chkAll", (object)chkAll);
        if (((Element)chkAll).StyleId == null)
            ((Element)chkAll).StyleId = "chkAll";
        ((INameScope)nameScope).RegisterName("chkNone", (object)chkNone);
        if (((Element)chkNone).StyleId == null)
            ((Element)chkNone).StyleId = "chkNone";
        ((INameScope)nameScope).RegisterName("chkCancel", (object)chkCancel);
        if (((Element)chkCancel).StyleId == null)
            ((Element)chkCancel).StyleId = "chkCancel";
        ((INameScope)nameScope).RegisterName("ParticipantResidentWrapper", (object)participantResidentWrapper);
        if (((Element)participantResidentWrapper).StyleId == null)
            ((Element)participantResidentWrapper).StyleId = "ParticipantResidentWrapper";
        ((INameScope)nameScope).RegisterName("participantContainer", (object)stackLayout5);
        if (((Element)stackLayout5).StyleId == null)
            ((Element)stackLayout5).StyleId = "participantContainer";
        ((INameScope)nameScope).RegisterName("participantResidentLabel", (object)participantResidentLabel);
        if (((Element)participantResidentLabel).StyleId == null)
            ((Element)participantResidentLabel).StyleId = "participantResidentLabel";
        ((INameScope)nameScope).RegisterName("participantHeaderArrow", (object)headerArrow);
        if (((Element)headerArrow).StyleId == null)
            ((Element)headerArrow).StyleId = "participantHeaderArrow";
        ((INameScope)nameScope).RegisterName("ParticipantResidentsList", (object)participantResidentsList);
        if (((Element)participantResidentsList).StyleId == null)
            ((Element)participantResidentsList).StyleId = "ParticipantResidentsList";
        ((INameScope)nameScope).RegisterName("ActivityResidentWrapper", (object)activityResidentWrapper);
        if (((Element)activityResidentWrapper).StyleId == null)
            ((Element)activityResidentWrapper).StyleId = "ActivityResidentWrapper";
        ((INameScope)nameScope).RegisterName("lblResidentTitle", (object)lblResidentTitle);
        if (((Element)lblResidentTitle).StyleId == null)
            ((Element)lblResidentTitle).StyleId = "lblResidentTitle";
        ((INameScope)nameScope).RegisterName("ActivityResidentsList", (object)activityResidentsList);
        if (((Element)activityResidentsList).StyleId == null)
            ((Element)activityResidentsList).StyleId = "ActivityResidentsList";
        ((INameScope)nameScope).RegisterName("btnCheckin", (object)btnCheckin);
        if (((Element)btnCheckin).StyleId == null)
            ((Element)btnCheckin).StyleId = "btnCheckin";
        this._frame1 = frame1;
        this.txtComments = editor1;
        this.ActivityResidentWrapperButtons = stackLayout4;
        this.chkAll = chkAll;
        this.chkNone = chkNone;
        this.chkCancel = chkCancel;
        this.ParticipantResidentWrapper = participantResidentWrapper;
        this.participantContainer = stackLayout5;
        this.participantResidentLabel = participantResidentLabel;
        this.participantHeaderArrow = headerArrow;
        this.ParticipantResidentsList = participantResidentsList;
        this.ActivityResidentWrapper = activityResidentWrapper;
        this.lblResidentTitle = lblResidentTitle;
        this.ActivityResidentsList = activityResidentsList;
        this.btnCheckin = btnCheckin;
        this.SetValue(ContentPage.TitleProperty, (object)title);


        ((BindableObject)contentView).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)grid).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)stackLayout7).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)stackLayout7).SetValue(StackBase.SpacingProperty, (object)1.0);

        ((BindableObject)scrollView).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)stackLayout6).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);

        ((BindableObject)label1).SetValue(Label.TextProperty, (object)comments);
        ((BindableObject)label1).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.Start);
        ((BindableObject)label1).SetValue(Label.HorizontalTextAlignmentProperty, (object)TextAlignment.Center);
        ((BindableObject)label1).SetValue(Label.VerticalTextAlignmentProperty, (object)TextAlignment.Start);
        ((BindableObject)label1).SetValue(Label.TextColorProperty, (object)baseColorForXaml);
        ((Layout)stackLayout6).Children.Add((IView)label1);

        ((BindableObject)frame1).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)frame1).SetValue(Microsoft.Maui.Controls.Frame.HasShadowProperty, (object)false);
        ((BindableObject)frame1).SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, (object)new Thickness(0.0));
        ((BindableObject)frame1).SetValue(View.MarginProperty, (object)new Thickness(10.0));
        ((BindableObject)editor1).SetValue(VisualElement.BackgroundColorProperty, (object)Colors.White);
        ((BindableObject)editor1).SetValue(VisualElement.MaximumHeightRequestProperty, (object)100.0);
        ((BindableObject)editor1).SetValue(VisualElement.MinimumHeightRequestProperty, (object)50.0);
        ((BindableObject)editor1).SetValue(Editor.AutoSizeProperty, (object)EditorAutoSizeOption.TextChanges);
        ((BindableObject)editor1).SetValue(InputView.MaxLengthProperty, (object)200);
        ((BindableObject)editor1).SetValue(Editor.PlaceholderProperty, (object)"200 character limit");
        ((BindableObject)editor1).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)editor1).SetValue(InputView.KeyboardProperty, (object)Keyboard.Chat);
        ((BindableObject)editor1).SetValue(View.MarginProperty, (object)new Thickness(0.0));

        ((BindableObject)frame1).SetValue(ContentView.ContentProperty, (object)editor1);
        ((Layout)stackLayout6).Children.Add((IView)frame1);
        ((BindableObject)stackLayout4).SetValue(VisualElement.MinimumHeightRequestProperty, (object)0.0);
        ((BindableObject)stackLayout4).SetValue(StackBase.SpacingProperty, (object)0.0);

        ((BindableObject)stackLayout1).SetValue(StackLayout.OrientationProperty, (object)StackOrientation.Horizontal);
        ((BindableObject)tapGestureRecognizer).SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, (object)1);
        tapGestureRecognizer.Tapped += new EventHandler<TappedEventArgs>(this.AllCheckbox_Tapped);
        ((View)stackLayout1).GestureRecognizers.Add((IGestureRecognizer)tapGestureRecognizer);
        chkAll.CheckedChanged += new EventHandler<CheckedChangedEventArgs>(this.chkAll_CheckedChanged);
        ((BindableObject)chkAll).SetValue(View.MarginProperty, (object)new Thickness(15.0, 0.0, 0.0, 0.0));
        ((Layout)stackLayout1).Children.Add((IView)chkAll);
        ((BindableObject)label2).SetValue(Label.TextProperty, (object)allResidents);
        ((BindableObject)label2).SetValue(Label.FontSizeProperty, (object)Device.GetNamedSize(NamedSize.Small, label2.GetType()));
        ((BindableObject)label2).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.Center);
        ((BindableObject)label2).SetValue(Label.LineBreakModeProperty, (object)LineBreakMode.TailTruncation);
        ((Layout)stackLayout1).Children.Add((IView)label2);
        ((Layout)stackLayout4).Children.Add((IView)stackLayout1);
        ((BindableObject)stackLayout2).SetValue(StackLayout.OrientationProperty, (object)StackOrientation.Horizontal);
        ((BindableObject)tapGestureRecognizer1).SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, (object)1);
        tapGestureRecognizer1.Tapped += new EventHandler<TappedEventArgs>(this.NoneCheckbox_Tapped);
        ((View)stackLayout2).GestureRecognizers.Add((IGestureRecognizer)tapGestureRecognizer1);
        chkNone.CheckedChanged += new EventHandler<CheckedChangedEventArgs>(this.chkNone_CheckedChanged);
        ((BindableObject)chkNone).SetValue(View.MarginProperty, (object)new Thickness(15.0, 0.0, 0.0, 0.0));
        ((Layout)stackLayout2).Children.Add((IView)chkNone);
        ((BindableObject)label3).SetValue(Label.TextProperty, (object)noAttendance);
        ((BindableObject)label3).SetValue(Label.FontSizeProperty, (object)Device.GetNamedSize(NamedSize.Small, label3.GetType()));
        ((BindableObject)label3).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.Center);
        ((BindableObject)label3).SetValue(Label.LineBreakModeProperty, (object)LineBreakMode.TailTruncation);
        ((Layout)stackLayout2).Children.Add((IView)label3);
        ((Layout)stackLayout4).Children.Add((IView)stackLayout2);
        ((BindableObject)stackLayout3).SetValue(StackLayout.OrientationProperty, (object)StackOrientation.Horizontal);
        ((BindableObject)tapGestureRecognizer2).SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, (object)1);
        tapGestureRecognizer2.Tapped += new EventHandler<TappedEventArgs>(this.CancelCheckbox_Tapped);
        ((View)stackLayout3).GestureRecognizers.Add((IGestureRecognizer)tapGestureRecognizer2);
        chkCancel.CheckedChanged += new EventHandler<CheckedChangedEventArgs>(this.chkCancel_CheckedChanged);
        ((BindableObject)chkCancel).SetValue(View.MarginProperty, (object)new Thickness(15.0, 0.0, 0.0, 0.0));
        ((Layout)stackLayout3).Children.Add((IView)chkCancel);
        ((BindableObject)label4).SetValue(Label.TextProperty, (object)canceled);
        ((BindableObject)label4).SetValue(Label.FontSizeProperty, (object)Device.GetNamedSize(NamedSize.Small, label4.GetType()));
        ((BindableObject)label4).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.Center);
        ((BindableObject)label4).SetValue(Label.LineBreakModeProperty, (object)LineBreakMode.TailTruncation);
        ((Layout)stackLayout3).Children.Add((IView)label4);
        ((Layout)stackLayout4).Children.Add((IView)stackLayout3);
        ((Layout)stackLayout6).Children.Add((IView)stackLayout4);


        ((BindableObject)participantResidentWrapper).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)tapGestureRecognizer3).SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, (object)1);
        tapGestureRecognizer3.Tapped += new EventHandler<TappedEventArgs>(this.ParticipantListHeader_Tapped);
        ((View)participantResidentWrapper).GestureRecognizers.Add((IGestureRecognizer)tapGestureRecognizer3);
        ((BindableObject)stackLayout5).SetValue(StackLayout.OrientationProperty, (object)StackOrientation.Horizontal);
        ((BindableObject)stackLayout5).SetValue(StackBase.SpacingProperty, (object)0.0);
        ((BindableObject)participantResidentLabel).SetValue(Label.TextProperty, (object)showParticipantResidents);
        ((BindableObject)participantResidentLabel).SetValue(Label.FontSizeProperty, (object)Device.GetNamedSize(NamedSize.Medium, participantResidentLabel.GetType()));
        ((BindableObject)participantResidentLabel).SetValue(Label.TextColorProperty, (object)Colors.White);
        ((BindableObject)participantResidentLabel).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.CenterAndExpand);
        ((BindableObject)participantResidentLabel).SetValue(Label.HorizontalTextAlignmentProperty, (object)TextAlignment.Center);
        ((Layout)stackLayout5).Children.Add((IView)participantResidentLabel);
        ((BindableObject)headerArrow).SetValue(Image.SourceProperty, (object)ImageSource.FromFile("ic_arrow_down"));
        ((BindableObject)headerArrow).SetValue(VisualElement.HeightRequestProperty, (object)20.0);
        ((BindableObject)headerArrow).SetValue(VisualElement.WidthRequestProperty, (object)30.0);
        ((BindableObject)headerArrow).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.End);
        ((Layout)stackLayout5).Children.Add((IView)headerArrow);
        ((Layout)participantResidentWrapper).Children.Add((IView)stackLayout5);
        ((BindableObject)participantResidentsList).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)participantResidentsList).SetValue(ListView.IsGroupingEnabledProperty, (object)true);
        ((BindableObject)participantResidentsList).SetValue(ListView.SeparatorVisibilityProperty, (object)SeparatorVisibility.None);
        ((BindableObject)participantResidentsList).SetValue(ListView.HasUnevenRowsProperty, (object)false);
        ((BindableObject)participantResidentsList).SetValue(VisualElement.IsVisibleProperty, (object)false);
        ((BindableObject)participantResidentsList).SetValue(ListView.RowHeightProperty, (object)40);
        ((BindableObject)participantResidentsList).SetValue(VisualElement.BackgroundColorProperty, (object)Colors.White);
        ((BindableObject)participantResidentsList).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        var participantGroupHeaderLoader = new AdminCheckinPage.ParticipantGroupHeaderTemplateLoader();
        participantGroupHeaderLoader.parentValues = new object[9]
        {
            dataTemplate,
            participantResidentsList,
            participantResidentWrapper,
            stackLayout6,
            scrollView,
            stackLayout7,
            grid,
            contentView,
            this
        };
        participantGroupHeaderLoader.root = this;
        dataTemplate.LoadTemplate = new Func<object>(participantGroupHeaderLoader.LoadDataTemplate);
        ((BindableObject)participantResidentsList).SetValue(ListView.GroupHeaderTemplateProperty, (object)dataTemplate);
        var participantItemLoader = new AdminCheckinPage.ParticipantItemTemplateLoader();
        participantItemLoader.parentValues = new object[9]
        {
            dataTemplate1,
            participantResidentsList,
            participantResidentWrapper,
            stackLayout6,
            scrollView,
            stackLayout7,
            grid,
            contentView,
            this
        };
        participantItemLoader.root = this;
        dataTemplate1.LoadTemplate = new Func<object>(participantItemLoader.LoadDataTemplate);
        ((BindableObject)participantResidentsList).SetValue(ListView.ItemTemplateProperty, (object)dataTemplate1);
        ((Layout)participantResidentWrapper).Children.Add((IView)participantResidentsList);
        ((Layout)stackLayout6).Children.Add((IView)participantResidentWrapper);
        ((BindableObject)activityResidentWrapper).SetValue(VisualElement.MinimumHeightRequestProperty, (object)0.0);
        ((BindableObject)lblResidentTitle).SetValue(Label.TextProperty, (object)residents);
        ((BindableObject)lblResidentTitle).SetValue(Label.FontSizeProperty, (object)Device.GetNamedSize(NamedSize.Medium, lblResidentTitle.GetType()));
        ((BindableObject)lblResidentTitle).SetValue(View.MarginProperty, (object)new Thickness(0.0, 5.0, 0.0, 0.0));
        ((BindableObject)lblResidentTitle).SetValue(Label.TextColorProperty, (object)Colors.White);
        ((BindableObject)lblResidentTitle).SetValue(Label.HorizontalTextAlignmentProperty, (object)TextAlignment.Center);
        ((Layout)activityResidentWrapper).Children.Add((IView)lblResidentTitle);
        ((BindableObject)activityResidentsList).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        ((BindableObject)activityResidentsList).SetValue(ListView.IsGroupingEnabledProperty, (object)true);
        ((BindableObject)activityResidentsList).SetValue(ListView.SeparatorVisibilityProperty, (object)SeparatorVisibility.None);
        ((BindableObject)activityResidentsList).SetValue(ListView.HasUnevenRowsProperty, (object)false);
        ((BindableObject)activityResidentsList).SetValue(ListView.RowHeightProperty, (object)40);
        ((BindableObject)activityResidentsList).SetValue(VisualElement.MinimumHeightRequestProperty, (object)0.0);
        ((BindableObject)activityResidentsList).SetValue(VisualElement.BackgroundColorProperty, (object)Colors.White);
        ((BindableObject)activityResidentsList).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        var activityGroupHeaderLoader = new AdminCheckinPage.ActivityGroupHeaderTemplateLoader();
        activityGroupHeaderLoader.parentValues = new object[9]
        {
            dataTemplate2,
            activityResidentsList,
            activityResidentWrapper,
            stackLayout6,
            scrollView,
            stackLayout7,
            grid,
            contentView,
            this
        };
        activityGroupHeaderLoader.root = this;
        dataTemplate2.LoadTemplate = new Func<object>(activityGroupHeaderLoader.LoadDataTemplate);
        ((BindableObject)activityResidentsList).SetValue(ListView.GroupHeaderTemplateProperty, (object)dataTemplate2);
        var activityItemLoader = new AdminCheckinPage.ActivityItemTemplateLoader();
        activityItemLoader.parentValues = new object[9]
        {
            dataTemplate3,
            activityResidentsList,
            activityResidentWrapper,
            stackLayout6,
            scrollView,
            stackLayout7,
            grid,
            contentView,
            this
        };
        activityItemLoader.root = this;
        dataTemplate3.LoadTemplate = new Func<object>(activityItemLoader.LoadDataTemplate);
        ((BindableObject)activityResidentsList).SetValue(ListView.ItemTemplateProperty, (object)dataTemplate3);
        ((Layout)activityResidentWrapper).Children.Add((IView)activityResidentsList);
        ((Layout)stackLayout6).Children.Add((IView)activityResidentWrapper);

        scrollView.Content = (View)stackLayout6;
        ((Layout)stackLayout7).Children.Add((IView)scrollView);


        ((BindableObject)btnCheckin).SetValue(Button.TextProperty, (object)checkIn);
        ((BindableObject)btnCheckin).SetValue(Button.FontSizeProperty, (object)Device.GetNamedSize(NamedSize.Small, btnCheckin.GetType()));
        ((BindableObject)btnCheckin).SetValue(Button.TextColorProperty, (object)Colors.White);
        ((BindableObject)btnCheckin).SetValue(VisualElement.HeightRequestProperty, (object)40.0);
        ((BindableObject)btnCheckin).SetValue(View.MarginProperty, (object)new Thickness(25.0, 0.0, 25.0, 0.0));
        ((BindableObject)btnCheckin).SetValue(View.HorizontalOptionsProperty, (object)LayoutOptions.FillAndExpand);
        btnCheckin.Clicked += new EventHandler(this.Button_Clicked);
        ((BindableObject)btnCheckin).SetValue(View.VerticalOptionsProperty, (object)LayoutOptions.End);
        ((Layout)stackLayout7).Children.Add((IView)btnCheckin);
        ((Layout)grid).Children.Add((IView)stackLayout7);
        ((BindableObject)contentView).SetValue(ContentView.ContentProperty, (object)grid);
        this.SetValue(ContentPage.ContentProperty, (object)contentView);
    }

    private class ParticipantGroupHeaderTemplateLoader
    {
        internal object[] parentValues;
        internal AdminCheckinPage root;
        /// <summary>
        /// Each header load builds a fresh template from the page and instantiates its content.
        /// </summary>
        internal object LoadDataTemplate() => root.CreateGroupHeaderTemplate().CreateContent();
    }

    /// <summary>
    /// Adds nothing, so activity headers match participant headers.
    /// </summary>
    private class ActivityGroupHeaderTemplateLoader : ParticipantGroupHeaderTemplateLoader { }

    private class ParticipantItemTemplateLoader
    {
        internal object[] parentValues;
        internal AdminCheckinPage root;
        /// <summary>
        /// Each row in either list is a new AdminCheckinViewcell.
        /// </summary>
        internal object LoadDataTemplate() => new CustomeLayout.AdminCheckinViewcell();
    }

    private class ActivityItemTemplateLoader : ParticipantItemTemplateLoader { }
}
