/*
 * Shows an activity in a popup. The model becomes the binding context, and the close button and
 * name label take Sunrise colors for Sunrise family or admin users and default colors otherwise;
 * closing pops the popup.
 */
using System;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages {

    public partial class CalendarItemDescriptionPage : Mopups.Pages.PopupPage {

        public CalendarItemDescriptionPage(ActivityModel model) {
            InitializeComponent();
            BindingContext = model;
            if (Constant.IsSunriseFamilyOrAdmin) {
                btnClose.BackgroundColor = Color.FromArgb(Constant.SunriseBlue);
                lblName.TextColor = Color.FromArgb(Constant.SunriseBlue);
                // Returning here keeps the default colors below from overwriting the Sunrise ones.
                return;
            }
            btnClose.BackgroundColor = Color.FromArgb(Constant.SmileBlue);
            lblName.TextColor = Color.FromArgb(Constant.BaseColor);
        }

        private async void OnClose(object sender, EventArgs e) {
            await MopupService.Instance.PopAsync(true);
        }
    }
}
