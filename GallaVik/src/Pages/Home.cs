using System.Collections.ObjectModel;
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Mopups.Services;
using Newtonsoft.Json;

namespace GallaVik.Pages
{
    /// <summary>
    /// The dashboard: the role's menu entries as tiles, three to a row. A tile opens the same page
    /// as the flyout entry. The message tiles carry the unread counts as badges.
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

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The membership warning set at log-in is shown once; then Sunrise users who have
                // not given their consent get the consent popup.
                if (App.ShowExpirationWarning)
                {
                    App.ShowExpirationWarning = false;
                    await DisplayAlert(AppResource.ExpirationWarningTitle, App.ExpirationWarning, AppResource.OK);
                }
                if (GallaVikPreferences.GetIsSunrise() && !App.IsUserConsentDone)
                {
                    await MopupService.Instance.PushAsync(new UserConsentPopup());
                }
                await LoadNotificationCount();
            }
            catch (Exception)
            {
            }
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

        /// <summary>
        /// Fills the badges: App.NotificationCount for the Messages (Family Chat) tile and, for Sunrise
        /// admins, App.ResidentMessageNotificationCount for the Resident Chat tile. An empty count
        /// shows no badge. The tokens in the reply are the ones the message pages push to.
        /// </summary>
        async Task LoadNotificationCount()
        {
            var header = GenricHeaderSetting.SetHeader();
            var login = GallaVikPreferences.GetOriginalLoginDetails();
            var id = GallaVikPreferences.GetResidentOrDivisionId();
            var api = new Get_API_Url();
            GenericWrapper<NotificationModel> count = null;
            if (GallaVikPreferences.GetIsAdmin())
            {
                if (GallaVikPreferences.GetIsSunrise())
                {
                    string adminUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetAdminNotificationCount;
                    count = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(api.AdminFamilyMessageNotificationCount(adminUrl, id), true, header, count);
                    var residentCount = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(api.AdminResidentMessageNotificationCount(adminUrl, id), true, header, null);
                    App.ResidentMessageNotificationCount = CountText(residentCount?.Result?.UnreadMessagesCount ?? 0);
                }
                else
                {
                    count = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(api.NonSunriseAdminNotificationCount(GallaVikPreferences.GetBaseUrl() + Domain.GetNonSunriseAdminNotificationCount, login.RoleId, id, login.UserId, login.FacilityId), true, header, count);
                }
                App.NotificationCount = CountText(count?.Result?.UnreadMessagesCount ?? 0);
            }
            else
            {
                if (!GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsFamilyUser())
                {
                    var request = new FamilyNotificationCountRequestModel
                    {
                        DivisionId = login.MappedItems.FirstOrDefault(x => x.ResidentId == id)?.DivisionId ?? 0,
                        RoleId = login.RoleId,
                        UserId = login.UserId,
                        FacilityId = login.FacilityId,
                        Residents = new List<int> { id }
                    };
                    count = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<NotificationModel>>(GallaVikPreferences.GetBaseUrl() + Domain.GetNonSunriseFamilyNotificationCount, true, header, JsonConvert.SerializeObject(request), count);
                }
                else
                {
                    count = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<NotificationModel>>(api.NotificationCount(GallaVikPreferences.GetBaseUrl() + Domain.GetNotificationCount, id), true, header, count);
                }
                int unread = count?.Result?.UnreadMessagesCount ?? 0;
                // A Sunrise resident's Messages tile also covers the group chats.
                if (GallaVikPreferences.GetIsSunrise() && GallaVikPreferences.GetIsResident())
                {
                    var groups = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<GroupsUnreadCountModel>>(api.NotificationCountForGroup(GallaVikPreferences.GetBaseUrl() + Domain.GetNotificationCountForGroups, login.UserId), true, header, null);
                    unread += groups?.Result?.UnreadCount ?? 0;
                }
                App.NotificationCount = CountText(unread);
                if (count?.Result != null)
                {
                    App.AdminMobileTokens = count.Result.MobileTokens ?? new List<GetMobileTokens>();
                    if (!string.IsNullOrEmpty(count.Result.Region))
                        App.AdminRegion = count.Result.Region;
                }
            }
            ReloadDashboard();
        }

        static string CountText(int count) => count > 0 ? count.ToString() : string.Empty;
    }
}
