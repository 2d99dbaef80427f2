/*
 * Renders HtmlFormattedLabel text as HTML: the label's markup is parsed into styled spans and
 * shown at a fixed 17 dip size, once, when the element is attached.
 */
using GallaVik.CustomeRenders;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;
using Label = Microsoft.Maui.Controls.Label;

namespace GallaVik.Droid.CustomeRenderHandling
{
    class HtmlFormattedLabelRenderer : LabelRenderer
    {
        private readonly Context _context;
        public HtmlFormattedLabelRenderer(Context context) : base(context)
        {
            _context = context;  
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // This is a direct cast, so a label of any other type throws here; a null Element
            // returns early.
            var view = (HtmlFormattedLabel)Element;
            if (view == null)
            {
                return;
            }
            // Null or empty text leaves the base renderer's plain text and size untouched.
            if (!string.IsNullOrEmpty(view.Text))
            {
                Control.SetText(Html.FromHtml(view.Text), TextView.BufferType.Spannable);
                Control.SetTextSize(ComplexUnitType.Dip, (float)17);
            }

        }

    }
}
