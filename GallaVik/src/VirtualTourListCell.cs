/*
 * Renders a bound collection of virtual tours as one cell of stacked rows, each showing the tour
 * image, or the bundled about.png when it has no URL, beside its shortened name. Tapping a row
 * looks the tour up again by latitude in SmileVirtualTourList.virtualList and pushes a
 * SmileVirtualTour page with that entry's coordinates and name.
 */
using System;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using GallaVik.Pages;
using GallaVik.ResponseModel;

namespace GallaVik
{
    public class VirtualTourListCell : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
            try
            {
                var data = BindingContext as System.Collections.ObjectModel.ObservableCollection<VirtualtourResponce>;
                // A binding context of any other type, or null, yields an empty layout.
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
                    var horizontalStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 2
                    };

                    var image = new Microsoft.Maui.Controls.Image { HeightRequest = App.ScreenWidth / 3, WidthRequest = App.ScreenWidth / 3 };
                    image.Source = string.IsNullOrEmpty(item.imgurl) ? "about.png" : item.imgurl;

                    var label = new Microsoft.Maui.Controls.Label
                    {
                        HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        Text = (string.IsNullOrEmpty(item.name)) ? AppResource.NoTitle : item.name.Length > 18 ? item.name.Substring(0, 15) + "...." : item.name,
                    };

                    horizontalStack.Children.Add(image);
                    horizontalStack.Children.Add(label);


                    masterStack.Children.Add(horizontalStack);

                    horizontalStack.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Microsoft.Maui.Controls.Command(() =>
                        {
                            // Latitude alone is the lookup key, so the page opened is built from
                            // the shared list's entry with this latitude rather than from this
                            // item.
                            var Id = item.lat;
                            try
                            {
                                var res = SmileVirtualTourList.virtualList.Where(x => x.lat == Id).SingleOrDefault();
                                // No match or more than one match makes this line throw, and the
                                // empty catch then leaves the current page in place.
                                App.Current.MainPage.Navigation.PushAsync(new SmileVirtualTour(res.lat, res.lng, res.name));
                            }
                            catch (Exception)
                            {
                            }

                        })
                    });
                }

                View = masterStack;
            }
            catch { }
        }
    }
}
