/*
 * Supplies the check-in page's group header: a data template whose factory builds a centered black
 * label showing each group's Key and wraps it in a cell.
 */
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ContentPage = Microsoft.Maui.Controls.ContentPage;
using Grid = Microsoft.Maui.Controls.Grid;

namespace GallaVik.Pages;

public partial class AdminCheckinPage : ContentPage, INotifyPropertyChanged
{
    #region Group header layout

    /// <summary>
    /// Builds the group header cell that shows the group key.
    /// </summary>
    /// <returns>Group header template.</returns>
    private DataTemplate CreateGroupHeaderTemplate()
    {
        // The factory runs for every header cell created, so each header gets its own label.
        return new DataTemplate(() =>
        {
            Label headerLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.Black
            };

            // Binding by name needs the group object to expose a Key property, or the label stays
            // blank.
            headerLabel.SetBinding(Label.TextProperty, "Key");
            Grid.SetColumn(headerLabel, 1);
            Grid.SetRow(headerLabel, 0);

            return new ViewCell { View = headerLabel };
        });
    }

    #endregion Group header layout
}
