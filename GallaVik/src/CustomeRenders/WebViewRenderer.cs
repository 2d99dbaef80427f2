/*
 * Plain WebView subclass adding no behaviour beyond its parameterless constructor.
 */
namespace GallaVik.CustomeRenders
{
    public class WebViewRenderer : Microsoft.Maui.Controls.WebView
    {
		public WebViewRenderer()
		{
		}
    }
}
