/*
 * Builds each life-story row in code whenever its binding context changes, replacing the cell's
 * View with a new layout. A LifeStory flagged IsStoryTitle becomes a section header showing only
 * its StoryLabel text. Any other entry gets the label plus a framed, scrollable editor bound to
 * Value. Login preferences decide whether that editor accepts input, and the Sunrise preference
 * changes the colors and the header style.
 */
using System;
using GallaVik;
using Microsoft.Maui.Controls;
using GallaVik.Helpers;

namespace GallaVik.CustomeLayout
{
    public class BioTemplate : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
            try
            {
                bool isEditable = false;
                    
                var loginDetails= GallaVikPreferences.GetLoginDetails();                    
                
                
                // Editing is allowed for any non-family user, and for a family user only when the
                // login details carry a UserPermission with CanAdd. loginDetails is read only in
                // the family-user case.
                if (!GallaVikPreferences.GetIsFamilyUser() || (loginDetails.UserPermission != null && loginDetails.UserPermission.CanAdd))
                {                                        
                    isEditable = true;                                       
                }

                // A context that is not a LifeStory leaves model null, so the first member access
                // throws and the catch leaves the existing View in place.
                var model = this.BindingContext as ResponseModel.LifeStory;


                var panel = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(15, 20, 15, 5),
                    Spacing = 2
                };

                var lbl = new Label()
                {
                    FontSize = model.IsStoryTitle ? 20 : 18,
                    TextColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };

                var label = lbl;
                // The path resolves against the LifeStory once the panel becomes the cell's View
                // and inherits the cell's BindingContext.
                label.SetBinding(Label.TextProperty, "StoryLabel");

                var descriptionFrame = new Frame()
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    CornerRadius = 10,
                    HasShadow = false,
                    BackgroundColor = GallaVikPreferences.GetIsSunrise() ? Colors.LightGray : Colors.White,
                    BorderColor = Colors.Gray
                };

                var txtDescription = new Editor()
                {
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsEnabled = isEditable,
                    BackgroundColor = Colors.Transparent,
                    MinimumHeightRequest = 70,
                };

                var entry = txtDescription;
                // Editor.Text binds two-way by default, so text typed here is written back to the
                // model's Value.
                entry.SetBinding(Editor.TextProperty, "Value");

                if (model.IsStoryTitle)
                {
                    lbl.TextColor = Colors.White;
                    lbl.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    var headerPanel = new StackLayout()
                    {
                        BackgroundColor = Color.FromArgb(Constant.SelectedBaseColor)
                    };
                    // In the Sunrise theme the header panel is built but never added. The label
                    // goes straight into the panel as a bold, left-aligned CoolGray title.
                    if (GallaVikPreferences.GetIsSunrise())
                    {
                        headerPanel.BackgroundColor = Colors.Transparent;
                        lbl.TextColor = Color.FromArgb(Constant.CoolGray);
                        lbl.HorizontalOptions = LayoutOptions.StartAndExpand;
                        lbl.FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label));
                        lbl.HorizontalTextAlignment = TextAlignment.Start;
                        lbl.FontAttributes = FontAttributes.Bold;
                        panel.Children.Add(lbl);
                    }
                    else
                    {
                        // Outside Sunrise, the centered white label gets vertical margin inside
                        // the colored header band.
                        lbl.Margin = new Thickness(0, 15, 0, 15);
                        headerPanel.Children.Add(lbl);
                        panel.Children.Add(headerPanel);
                    }

                }                
                else
                {                                        
                    panel.Children.Add(lbl);
                    // The ScrollView limits the auto-growing editor to 70 units, matching its
                    // minimum height, so long text scrolls instead of stretching the row.
                    descriptionFrame.Content = new ScrollView { Content = entry, HeightRequest = 70 };
                    panel.Children.Add(descriptionFrame);
                }
                // Assigned last, so an exception earlier in the method never installs a half-built
                // layout.
                View = panel;
            }
            catch (Exception e)
            {

            }
        }
    }
}
