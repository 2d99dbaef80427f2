/*
 * Frame holding an activity indicator, scaled to 1.5 on platforms other than Android and kept at
 * normal size there.
 */
using Microsoft.Maui.Controls.Xaml;
using GallaVik.Helpers;

namespace GallaVik.CustomeLayout;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProgressIndicator : Frame
{
    public ProgressIndicator()
    {
        InitializeComponent();
        actInd.Scale = Utility.IsAndroid() ? 1 : 1.5;
    }
}
