using GallaVik.Helpers;

namespace GallaVik.Pages
{
    /// <summary>
    /// One card of the gallery viewer: the full image of the bound MemorableMomentModel, its
    /// title, and its expiry date when asked for.
    /// </summary>
    public class PreviewGallery : ContentView
    {
        public PreviewGallery(bool showExpiry)
        {
            var image = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.FillAndExpand };
            image.SetBinding(Image.SourceProperty, "Attachment");
            var title = new Label { TextColor = Colors.White, HorizontalTextAlignment = TextAlignment.Center };
            title.SetBinding(Label.TextProperty, "Title");
            var expiry = new Label { TextColor = Colors.White, HorizontalTextAlignment = TextAlignment.Center, IsVisible = showExpiry };
            expiry.SetBinding(Label.TextProperty, new Binding("ExpiryDate", stringFormat: AppResource.ExpiryDate + " {0:MM/dd/yyyy}"));
            Content = new StackLayout
            {
                BackgroundColor = Colors.Black,
                Children = { image, title, expiry }
            };
        }
    }
}
