/*
 * Enables nested scrolling on the native Android list when a new list element is attached, so the
 * list can work together with scrolling parents.
 */
using Android.Content;
using Android.Views;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;

namespace GallaVik.Droid.CustomeRenderHandling
{
    public class ExtendedListView : ListViewRenderer
    {
        private readonly Context _context;

        public ExtendedListView(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.ListView> e)
        {
            base.OnElementChanged(e);
            // When the element is detached (NewElement is null), the control is left as it is.
            if (e.NewElement == null)
                return;
            if (Control != null)
            {

                // Any exception from setting the flag is ignored, so the renderer still finishes
                // its setup.
                try
                {
                    Control.NestedScrollingEnabled = true;
                }
                catch { }
            }
        }
    }
}
