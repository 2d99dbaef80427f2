/*
 * Builds a date header cell entirely in code. On each binding context change it takes the first
 * GroupMessage of the bound collection and shows its HeaderDateFormat in a centred, light-blue
 * rounded frame inside a grid.
 */
using GallaVik.ResponseModel;
using System.Collections.ObjectModel;

namespace GallaVik.CustomeLayout;

public class SunriseGroupMessageHeaderTemplate : ViewCell
{
    protected override void OnBindingContextChanged()
    {
        try
        {
            ObservableCollection<GroupMessage> groupMessages = BindingContext as ObservableCollection<GroupMessage>;

            Frame frame = new Frame
            {
                BackgroundColor = Color.FromArgb("#e6f9ff"),
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 5, 10, 5),
                CornerRadius =5,
                HasShadow = false,
                Margin = new Thickness(2),

               
            };

            // If the context is not such a collection or is empty, reading HeaderDateFormat
            // throws, and the empty catch leaves the previous View in place.
            Label groupHeader = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, this),
                TextColor = Color.FromArgb("#666666"),

                Text= groupMessages.FirstOrDefault().HeaderDateFormat
            };
            
            frame.Content = groupHeader;
            Grid grid = new Grid { };
            
            grid.Children.Add(frame);

            // The whole view tree is rebuilt and replaced on every binding change.
            View = grid;
        }
        catch (Exception ex)
        {

        }

    }

}
