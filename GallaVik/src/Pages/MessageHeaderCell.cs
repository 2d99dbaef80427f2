using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using GallaVik.ResponseModel;

namespace GallaVik.Pages
{
    /// <summary>
    /// List cell that shows one centred date badge, built in code whenever its binding context
    /// changes.
    /// </summary>
    public class MessageHeaderCell : ViewCell
    {
        /// <summary>
        /// Rebuilds the whole view from the new context and replaces any earlier View.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            // A context that is not an ObservableCollection<MessageModel>, or is empty, makes the
            // header-text read throw; the catch then leaves View as it was.
            try
            {
                var toReturn = this.BindingContext as ObservableCollection<MessageModel>;

                var BackgroundFrame = new Frame
                {
                    BackgroundColor = Color.FromArgb("#e6f9ff"),
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(10, 3, 10, 3),
                    CornerRadius = 5,
                    HasShadow = false,
                    Margin = 2
                };

                // The text comes from the first message only, so it labels the whole group.
                var DateLabel = new Label()
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, this),
                    TextColor = Color.FromArgb("#666666"),
                    Text = toReturn.FirstOrDefault().HeaderDateFormat,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center
                };

                BackgroundFrame.Content = DateLabel;

                // The grid lets the frame's Center option place the badge mid-row.
                var MessageGrid = new Grid();
                MessageGrid.Children.Add(BackgroundFrame);
                this.View = MessageGrid;

            }
            catch (Exception)
            {
            }

        }
    }
}
