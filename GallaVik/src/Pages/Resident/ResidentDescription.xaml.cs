/*
 * Popup page whose markup bindings read from the Residents object handed to its constructor, with
 * a close handler that dismisses it through the shared Mopups service.
 */
using System;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Mopups.Services;
using GallaVik.ResponseModel;
using Button = Microsoft.Maui.Controls.Button;
using Frame = Microsoft.Maui.Controls.Frame;
using Grid = Microsoft.Maui.Controls.Grid;
using Image = Microsoft.Maui.Controls.Image;
using Label = Microsoft.Maui.Controls.Label;
using ScrollView = Microsoft.Maui.Controls.ScrollView;
using StackLayout = Microsoft.Maui.Controls.StackLayout;
using TextAlignment = Microsoft.Maui.TextAlignment;
namespace GallaVik.Pages.Resident;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ResidentDescription : PopupPage
{
    public ResidentDescription(Residents model)
    {
        InitializeComponent();
        BindingContext = model;
      
    }
    
    private async void OnClose(object sender,EventArgs e)
    {
        // PopAsync removes the topmost popup on the shared Mopups stack rather than this instance
        // by reference.
        await MopupService.Instance.PopAsync();
    }
}
