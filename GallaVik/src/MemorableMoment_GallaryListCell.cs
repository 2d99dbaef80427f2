/*
 * Turns a bound collection of memorable moments into one cell holding a vertical column of
 * tappable rows, each a square preview image beside a short title. Every item it renders is also
 * appended to MemorableMoment.ImageList, and a tap rebuilds the gallery from that whole list and
 * opens it at the tapped item.
 */
using System;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.Pages;

namespace GallaVik
{
    public class MemorableMoment_GallaryListCell : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
            try
            {
                var data = BindingContext as System.Collections.ObjectModel.ObservableCollection<MemorableMomentModel>;
                // Any other binding context, including null, gives the cell an empty layout
                // instead of leftover rows.
                if (data == null)
                {
                    View = new StackLayout();
                    return;
                }

                var masterStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 1,
                    Margin = new Thickness(0, 0, 0, 1),
                };

                foreach (var item in data)
                {
                    // The list grows each time a cell is rebound, so the gallery covers every item
                    // rendered so far, not only this collection.
                    MemorableMoment.ImageList.Add(item);
                    var horizontalStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 1
                    };

                    // The image is square with a side of a third of the screen width, so a width
                    // of 360 gives 120.
                    var image = new Microsoft.Maui.Controls.Image { HeightRequest = App.ScreenWidth / 3, WidthRequest = App.ScreenWidth / 3 };
                    image.Source = DomainUrl.PreviewImageUrl() + item.Name;

                    // Titles over 18 characters become their first 15 plus "....", so a
                    // 20-character title shows as 19 characters, while an 18-character title shows
                    // whole.
                    var label = new Microsoft.Maui.Controls.Label
                    {
                        HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        Text = (string.IsNullOrEmpty(item.Title)) ? AppResource.NoTitle : item.Title.Length > 18 ? item.Title.Substring(0, 15) + "...." : item.Title,
                    };

                    horizontalStack.Children.Add(image);
                    horizontalStack.Children.Add(label);


                    masterStack.Children.Add(horizontalStack);

                    horizontalStack.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Microsoft.Maui.Controls.Command(() =>
                        {
                            var objectList = MemorableMoment.ImageList.Select(x => new MemorableMomentModel { Attachment = DomainUrl.PreviewImageUrl() + x.Name, Title = x.Title, Id = x.Id }).ToList();
                            var attachment = objectList.Where(x => x.Id == item.Id).FirstOrDefault().Attachment;
                            // IndexOf returns the first entry with that URL, so items whose names
                            // repeat open at the earliest one.
                            var index = objectList.Select(x => x.Attachment).ToList().IndexOf(attachment);
                            var GalleryTemplate = new GalleryTemplate(objectList, index, 0, false);
                            App.Navigation.PushAsync(GalleryTemplate);
                        })
                    });
                }

                View = masterStack;
            }
            catch { }
        }
    }
}
