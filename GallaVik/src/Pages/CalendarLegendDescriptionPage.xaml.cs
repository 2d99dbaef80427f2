/*
 * Shows a list of legends in a popup, titled as program types or activity types depending on the
 * Sunrise preference, and pops itself on close.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using GallaVik.Helpers;

namespace GallaVik.Pages {

    public partial class CalendarLegendDescriptionPage : Mopups.Pages.PopupPage {

        public CalendarLegendDescriptionPage(List<Legend> list) {
            InitializeComponent();
            legendList.ItemsSource = list;
            // Height grows by 40 units per legend, so five legends give 200 and an empty list
            // gives zero height.
            legendList.HeightRequest = list.Count * 40;
            legendPageTitle.Text = GallaVikPreferences.GetIsSunrise() ? AppResource.ProgramTypes : AppResource.ActivityTypes;
            legendPageTitle.TextColor = Color.FromArgb(Constant.BaseColor);
        }

        private async void OnClose(object sender, EventArgs e) {
            await MopupService.Instance.PopAsync(true);
        }
    }
}
