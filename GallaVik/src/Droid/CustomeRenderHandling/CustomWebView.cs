/*
 * Registers a renderer for CustomWebView that, once the native web view exists, sets its layer
 * type to none so it draws without an offscreen hardware or software layer.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Webkit;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;
using GallaVik.Droid.CustomeRenderHandling;

[assembly: ExportRenderer(typeof(GallaVik.CustomeRenders.CustomWebView), typeof(CustomWebView))]
namespace GallaVik.Droid.CustomeRenderHandling
{
    public class CustomWebView : WebViewRenderer
    {
        public CustomWebView(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.WebView> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // No paint is passed because a paint only affects how an offscreen layer is
                // composited.
                Control.SetLayerType(LayerType.None, (Paint)null);
            }
        }
    }
}
