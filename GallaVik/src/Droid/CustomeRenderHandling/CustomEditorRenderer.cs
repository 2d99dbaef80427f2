/*
 * Gives each Android editor a transparent background framed by a gray outline with slightly
 * rounded corners, which replaces the native background once the platform control has been
 * created.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace GallaVik.Droid.CustomeRenderHandling
{
    public class CustomEditorRenderer : EditorRenderer
    {
        private readonly Context _context;

        public CustomEditorRenderer(Context context) : base(context)
        {
            _context = context;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.Editor> e)
        {
            base.OnElementChanged(e);
            // The drawable is applied only when a native control exists; otherwise the styling is
            // skipped.
            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(Color.Transparent.ToArgb());
                gd.SetCornerRadius(3f);
                // The stroke width and corner radius are in pixels, so the outline looks thinner
                // on denser screens.
                int strokeWidth = 2;
                gd.SetStroke(strokeWidth, Color.Gray);
                Control.SetBackground(gd);
            }
          
        }
    }
}
