/*
 * Styles Android pickers registered for CustomPicker with black text and a drop-down arrow image
 * drawn at the end of the field. The style is applied when the element is attached and again after
 * every property change on the element.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat;
using Microsoft.Maui.Controls.Platform;
using System.ComponentModel;
using GallaVik.Droid.CustomeRenderHandling;

// Register our CustomerPicker
[assembly: ExportRenderer(typeof(GallaVik.CustomeRenders.CustomPicker), typeof(CustomPickerRenderer))]

namespace GallaVik.Droid.CustomeRenderHandling
{
    internal class CustomPickerRenderer : PickerRenderer
    {
        private readonly Context _context;

        public CustomPickerRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.Picker> e)
        {
            base.OnElementChanged(e);
            // Runs after the base call so that the native control it creates already exists.
            SetControlStyle();
        }
        protected override void OnElementPropertyChanged(object sender,
                                                         PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Reapplied after each property change, which loads the arrow drawable again every
            // time.
            SetControlStyle();
        }

        /// <summary>
        /// Does nothing while no native control exists. The arrow goes in the relative end slot, so
        /// it sits on the right in left-to-right layouts and on the left in right-to-left ones.
        /// </summary>
        private void SetControlStyle()
        {
            if (Control != null)
            {
                // Change textColor of Picker to Color.Black
                Control.SetTextColor(Microsoft.Maui.Graphics.Colors.Black.ToAndroid());

                // Get image from resources folder
                Drawable smileDrop = Resources.GetDrawable(Resource.Drawable.ddarrow);
                smileDrop.SetBounds(5, 5, 5, 5);
                // Set image to right side of Picker
                Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, smileDrop, null);
            }
        }

    }
}
