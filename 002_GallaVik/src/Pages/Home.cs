using System.Collections.ObjectModel;
using GallaVik.Helpers;
using GallaVik.ResponseModel;

namespace GallaVik.Pages
{
    /// <summary>
    /// The dashboard: the role's menu entries as tiles, three to a row. A tile opens the same page
    /// as the flyout entry.
    /// </summary>
    public class Home : ContentPage
    {
        readonly ListView dashboardList;

        public Home()
        {
            Title = AppResource.SmileMenu;
            dashboardList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(typeof(DashboardItemListCell))
            };
            Content = dashboardList;
            ReloadDashboard();
        }

        /// <summary>
        /// Rebuilds the tiles; a Sunrise admin sees the chat entries that the chosen division allows.
        /// </summary>
        public void ReloadDashboard()
        {
            IEnumerable<LoginModelRequest> items = Login.DashboardData;
            if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsAdmin())
            {
                if (!GallaVikPreferences.GetShowFamilyChat())
                    items = items.Where(x => x.Name != AppResource.FamilyChat);
                if (!GallaVikPreferences.GetShowResidentChat())
                    items = items.Where(x => x.Name != AppResource.ResidentMessages);
            }
            dashboardList.ItemsSource = items.Chunk(3).Select(row => new ObservableCollection<LoginModelRequest>(row)).ToList();
        }
    }
}
