using GallaVik_Api.Helpers;
using System;
using System.Linq;

namespace GallaVik_Api.ApiHandler
{
    /// <summary>
    /// Each method returns the base address with its query values appended. The methods never call
    /// the server, and they never check whether the base address already holds a query string.
    /// </summary>
    public class Get_API_Url
    {
        public string LoginApi(string BaseUrl, string username, string password, string deviceId)
        {
            // Username and device id are URL-encoded, so a character such as '&' or '=' in them is
            // sent as "%26" or "%3D". The password stays out of the URL, which logs keep; it goes in
            // the request body.
            return string.Format(("{0}?username={1}&deviceId={2}"), BaseUrl, System.Net.WebUtility.UrlEncode(username), System.Net.WebUtility.UrlEncode(deviceId));
        }

        public string SSOLoginApi(string BaseUrl, string code, int userid, string deviceId)
        {
            // Only the code and the device id are encoded. userid is an int, so its digits need no
            // escaping.
            return string.Format(("{0}?code={1}&userid={2}&deviceId={3}"), BaseUrl, System.Net.WebUtility.UrlEncode(code), userid, System.Net.WebUtility.UrlEncode(deviceId));
        }

        public string UpCommingEventApi(string BaseUsrl, long residentId, string fromDate, string toDate)
        {
            // Both dates pass through Utility.GetDateForAPI, so callers hand over the app's own
            // date strings and this class does no date parsing itself.
            return string.Format(("{0}?residentId={1}&fromDate={2}&toDate={3}"), BaseUsrl, residentId,
                Utility.GetDateForAPI(fromDate),
                Utility.GetDateForAPI(toDate));
        }

        public string GetMemorableMoments(string BaseUsrl, long residentId, string itemType, long pageIndex, long count)
        {
            // The count argument is sent under the key totalCount.
            return string.Format(("{0}?residentId={1}&itemType={2}&pageIndex={3}&totalCount={4}"), BaseUsrl, residentId, itemType, pageIndex, count);
        }

        public string GetSmileGallary(string BaseUsrl, long facilityId, string itemType, long pageIndex, long count, long divisionId)
        {
            // pageIndex and totalCount page through the gallery. divisionId is added last.
            return string.Format(("{0}?facilityId={1}&itemType={2}&pageIndex={3}&totalCount={4}&divisionId={5}"), BaseUsrl, facilityId, itemType, pageIndex, count, divisionId);
        }

        public string GetSmileGallaryForAdmin(string BaseUsrl, long divisionId, long pageIndex, long count)
        {
            return string.Format(("{0}?divisionId={1}&pageIndex={2}&totalCount={3}"), BaseUsrl, divisionId, pageIndex, count);
        }


        public string GetMBSReport(string BaseUrl, int residentId)
        {
            return string.Format("{0}?residentId={1}", BaseUrl, residentId);
        }

        public string GetUserProfile(string BaseUsrl, long UserId)
        {
            return string.Format(("{0}?userId={1}"), BaseUsrl, UserId);
        }

        /// <summary>
        /// Some endpoints need no query values. This and the other one-line methods return the base
        /// address unchanged.
        /// </summary>
        public string GetCommunities(string BaseUsrl)
        {
            return BaseUsrl;
        }

        public string UpdateProfile(string BaseUsrl)
        {
            return BaseUsrl;
        }

        public string LogOut(string BaseUsrl)
        {
            return BaseUsrl;
        }

        public string GetMessages(string BaseUsrl, long residentId)
        {
            return string.Format(("{0}?residentId={1}"), BaseUsrl, residentId);
        }

        public string CheckRsvpLimitAndDeadline(string baseUrl, int activityId, string activityDate)
        {
            // The activity date goes through the same conversion as the calendar dates, so every
            // date parameter shares one format.
            return string.Format("{0}?activityId={1}&activityDate={2}", baseUrl, activityId, Utility.GetDateForAPI(activityDate));
        }

        public string DeleteMessageByAdmin(string baseUrl, string messageId, string enterpriseMessageIds, int divisionId)
        {
            return string.Format("{0}?messageIds={1}&&enterpriseMessageIds={2}&&divisionId={3}", baseUrl, messageId, enterpriseMessageIds, divisionId);
        }

        public string DeleteMessageForSunriseFamilyUser(string baseUrl, int userId, string messageIds, string enterprisemessageIds, int divisionId)
        {
            return string.Format("{0}?userId={1}&&messageIds={2}&enterpriseMessageIds={3}&divisionId={4}", baseUrl, userId, messageIds, enterprisemessageIds, divisionId);
        }

        public string DeleteMessageForFamilyUser(string baseUrl, int userId, string messageIds)
        {
            return string.Format("{0}?userId={1}&messageIds={2}", baseUrl, userId, messageIds);
        }

        public string SaveMobileAppToken(string baseUrl, int userId, string deviceType, string token, bool isActive,string oldToken=null)
        {
            // WebUtility.UrlEncode returns null for null, and string.Format writes null as
            // nothing. With the default oldToken the address therefore ends in "oldToken=" with an
            // empty value. isActive is written with bool.ToString, so the server receives "True"
            // or "False".
            return string.Format("{0}?userId={1}&deviceType={2}&token={3}&isActive={4}&oldToken={5}", baseUrl, userId, System.Net.WebUtility.UrlEncode(deviceType), System.Net.WebUtility.UrlEncode(token), isActive, System.Net.WebUtility.UrlEncode(oldToken));
        }

        public string PostGallary(string BaseUsrl)
        {
            return BaseUsrl;
        }

        public string GetUserConsent(string BaseUrl, int userId)
        {
            return String.Format(("{0}?userId={1}"), BaseUrl, userId);
        }

        public string GetResidentBio(string BaseUsrl, long residentId)
        {
            return string.Format(("{0}?residentId={1}"), BaseUsrl, residentId);

        }

        public string GetReview(string BaseUsrl, int UserId)
        {
            return string.Format(("{0}?userId={1}"), BaseUsrl, UserId);
        }

        public string GetNewsletterMenu(string BaseUsrl, int DivisionId)
        {
            return string.Format(("{0}?divisionId={1}"), BaseUsrl, DivisionId);
        }

        public string GetConfigurations(string BaseUsrl, int facilityId)
        {
            return string.Format(("{0}?facilityId={1}"), BaseUsrl, facilityId);
        }

        public string GetDynamicNewsletter(string BaseUsrl, int facilityId)
        {
            return string.Format(("{0}?facilityId={1}"), BaseUsrl, facilityId);
        }

        public string UpdateBio(string BaseUsrl)
        {
            return BaseUsrl;
        }

        public string GetCalender(string BaseUsrl, string fromDate, string toDate, long residentId)
        {
            // The parameter order differs from UpCommingEventApi. The dates come first and
            // residentId last, but each value stays tied to its named key.
            return string.Format(("{0}?fromDate={1}&toDate={2}&residentId={3}"),
                BaseUsrl, Utility.GetDateForAPI(fromDate), Utility.GetDateForAPI(toDate), residentId);
        }

        public string GetCalenderForSunriseResident(string BaseUsrl, string fromDate, string toDate, long residentId)
        {
            return string.Format(("{0}?fromDate={1}&toDate={2}&residentId={3}"),
                BaseUsrl, Utility.GetDateForAPI(fromDate), Utility.GetDateForAPI(toDate), residentId);
        }

        public string GetRemoveMaintainenceRequest(string BaseUsrl, string requestId)
        {
            return string.Format(("{0}?requestId={1}"), BaseUsrl, requestId);
        }
        public string GetMaintenanceRequests(string BaseUsrl, long residentId)
        {
            return string.Format(("{0}?residentId={1}"), BaseUsrl, residentId);
        }
        
        /// <summary>
        /// For Enterprise Admin
        /// </summary>
        public string GetCalenderForAdmin(string BaseUsrl, string fromDate, string toDate, long divisionId)
        {
            // This takes a divisionId where the resident calendars take a residentId. The dates
            // are converted the same way.
            return string.Format(("{0}?fromDate={1}&toDate={2}&divisionId={3}"),
             BaseUsrl, Utility.GetDateForAPI(fromDate), Utility.GetDateForAPI(toDate), divisionId);
        }

        public string GetAdminResidentsForMessaging(string BaseUsrl, long divisionId)
        {
            return string.Format(("{0}?divisionId={1}"),
             BaseUsrl, divisionId);
        }

        public string GetSunriseAdminResidentsForMessaging(string BaseUsrl, int moduleId, long divisionId, int groupId)
        {
            // An overload of the method below. It adds a module and a group to the division
            // filter.
            return string.Format(("{0}?moduleId={1}&divisionId={2}&groupId={3}"),
             BaseUsrl, moduleId, divisionId, groupId);
        }

        public string GetSunriseDirectory(string BaseUsrl, long divisionId, int groupId)
        {
            return string.Format(("{0}?divisionId={1}&groupId={2}"),
             BaseUsrl, divisionId, groupId);
        }

        public string GetSunriseDirectoryForResident(string BaseUsrl, long divisionId, int groupId, int role)
        {
            // moduleKey is always 2 here. Callers cannot choose another value, so it must stay in
            // step with whatever the server expects for this directory.
            return string.Format(("{0}?divisionId={1}&groupId={2}&role={3}&moduleKey=2"),
             BaseUsrl, divisionId, groupId, role);
        }

        /// <summary>
        /// An overload that sends only the division, with no module or group.
        /// </summary>
        public string GetSunriseAdminResidentsForMessaging(string BaseUsrl, long divisionId)
        {
            return string.Format(("{0}?divisionId={1}"),
             BaseUsrl, divisionId);
        }


        

        public string GetCheckInForAdmin(string BaseUsrl, int activityId, string checkInDate)
        {
            // The check-in date is converted through Utility.GetDateForAPI like the other dates.
            return string.Format(("{0}?activityId={1}&checkInDate={2}"),
             BaseUsrl, activityId, Utility.GetDateForAPI(checkInDate));
        }
        public string GetRsvpForAdmin(string BaseUsrl, int activityId, string checkInDate)
        {
            // This builds the same query as GetCheckInForAdmin, with the same keys in the same
            // order.
            return string.Format(("{0}?activityId={1}&checkInDate={2}"),
             BaseUsrl, activityId, Utility.GetDateForAPI(checkInDate));
        }

        /// <summary>
        /// To get Resident from admin's division
        /// </summary>
        public string GetResidentListFromDivision(string BaseUsrl, long divisionId)
        {
            return string.Format(("{0}?divisionId={1}"),
             BaseUsrl, divisionId);
        }

        public string UpdatePassword(string BaseUsrl)
        {
            return BaseUsrl;
        }

        public string ForgotPassword(string baseUrl, string email)
        {
            // The email is encoded, so a '+' in an address reaches the server as "%2B" and is not
            // read as a space.
            return string.Format("{0}?email={1}", baseUrl, System.Net.WebUtility.UrlEncode(email));
        }

        public string CreateRsvp(string baseUrl)
        {
            return baseUrl;
        }

        public string GetExistingRsvps(string BaseUsrl, int residentId, int activityId, string activityDate)
        {
            return string.Format(("{0}?residentId={1}&activityId={2}&activityDate={3}"),
             BaseUsrl, residentId, activityId, Utility.GetDateForAPI(activityDate));
        }

        public string DeleteRsvp(string BaseUsrl, int rsvpId)
        {
            return string.Format(("{0}?rsvpId={1}"),
             BaseUsrl, rsvpId);
        }

        public string HideGalleryForUser(string BaseUsrl, int userId, string itemIds)
        {
            // itemIds goes into the query as given, so the caller controls its separator.
            return string.Format(("{0}?userId={1}&itemIds={2}"),
             BaseUsrl, userId, itemIds);
        }

        public string DeleteGalleryByAdmin(string BaseUsrl, int galleryId)
        {
            return string.Format(("{0}?galleryId={1}"),
             BaseUsrl, galleryId);
        }

        public string GetStaffDirectory(string BaseUsrl, int facilityId)
        {
            return string.Format(("{0}?facilityId={1}"),
             BaseUsrl, facilityId);
        }

        public string GetResidentDirectory(string BaseUsrl, int divisionId)
        {
            return string.Format(("{0}?divisionId={1}"),
             BaseUsrl, divisionId);
        }

        public string GetResidentUserGroups(string BaseUsrl, int userId, int facilityId)
        {
            return string.Format(("{0}?userId={1}&facilityId={2}"), BaseUsrl, userId, facilityId);
        }

        public string RemoveResidentUserGroups(string BaseUsrl, string groupIds)
        {
            // groupIds is a single string sent under the key groupId, so any list format is the
            // caller's to build.
            return string.Format(("{0}?groupId={1}"), BaseUsrl, groupIds);
        }

        public string RenameResidentUserGroups(string BaseUsrl, int groupId, string name)
        {
            // The group name is user-typed text, so it is encoded. For example "Book Club & Tea"
            // becomes "Book+Club+%26+Tea".
            return string.Format(("{0}?groupId={1}&name={2}"), BaseUsrl, groupId, System.Net.WebUtility.UrlEncode(name));
        }

        public string ExitResidentUserGroups(string BaseUsrl, int groupId, bool isOwner, int ownerId)
        {
            // isOwner is written as "True" or "False".
            return string.Format(("{0}?groupId={1}&isOwner={2}&ownerId={3}"), BaseUsrl, groupId, isOwner, ownerId);
        }
        public string GetResidentsUnreadMessageCount(string BaseUsrl, int residentId, int moduleId, int divisionId)
        {
            return String.Format(("{0}?residentId={1}&moduleId={2}&divisionId={3}"), BaseUsrl, residentId, moduleId, divisionId);
        }


        public string MaintenanceLocations(string baseUrl)
        {
            return baseUrl;
        }

        public string MaintenanceDescriptions(string baseUrl)
        {
            return baseUrl;
        }

        public string SaveMaintenanceRequest(string baseUrl, int Id, int ResidentId, int MaintenanceLocationId, int MaintenanceIssueId, bool IsActive, string Status)
        {
            // Only Status is encoded. The other values are ints and a bool, and the bool is
            // written as "True" or "False".
            return string.Format("{0}?Id={1}&ResidentId={2}&MaintenanceLocationId={3}&MaintenanceIssueId={4}&IsActive={5}&Status={6}", baseUrl, Id, ResidentId, MaintenanceLocationId, MaintenanceIssueId, IsActive, System.Net.WebUtility.UrlEncode(Status));
        }
        public string GetAdminMessages(string BaseUsrl, int residentId, int userId, int pageNumber, int pagecount)
        {
            // userId is sent under the key touserId.
            return string.Format(("{0}?residentId={1}&touserId={2}&pageNumber={3}&pagecount={4}"), BaseUsrl, residentId, userId, pageNumber, pagecount);
        }

        public string GetTwoWayMessages(string BaseUsrl, int fromUserId, int toUserId, int pageNumber, int pagecount)
        {
            return string.Format(("{0}?fromUserId={1}&toUserId={2}&pageNumber={3}&pagecount={4}"), BaseUsrl, fromUserId, toUserId, pageNumber, pagecount);
        }

        public string GetMessagesUpdated(string BaseUsrl, int residentId, int moduleId, int pageNumber, int pagecount)
        {
            return string.Format(("{0}?residentId={1}&moduleId={2}&pageNumber={3}&pagecount={4}"), BaseUsrl, residentId, moduleId, pageNumber, pagecount);
        }

        public string GetGroupMessages(string BaseUsrl, int groupId, int pageNumber, int pagecount)
        {
            return string.Format(("{0}?groupId={1}&pageNumber={2}&pagecount={3}"), BaseUsrl, groupId, pageNumber, pagecount);
        }

        public string Place_Gamejson(string BaseUsrl)
        {
            return BaseUsrl;
        }

        public string SendNotificationToIOS(string baseUrl, string token, string message, int badgeCount = 1)
        {
            // The message is URL-encoded, so spaces and punctuation in the text arrive intact.
            // badgeCount defaults to 1 when the caller leaves it out.
            return string.Format("{0}?token={1}&message={2}&badgeCount={3}", baseUrl, System.Net.WebUtility.UrlEncode(token), System.Net.WebUtility.UrlEncode(message), badgeCount);
        }

        public string SendPushNotificationToANDROID(string baseUrl, string token, string message, int badgeCount = 1)
        {
            // This builds the same query shape as the iOS variant, so a change to one usually
            // means a change to the other.
            return string.Format("{0}?token={1}&message={2}&badgeCount={3}", baseUrl, System.Net.WebUtility.UrlEncode(token), System.Net.WebUtility.UrlEncode(message), badgeCount);
        }
        public string NotificationCount(string BaseUsrl, int residentId)
        {
            return String.Format(("{0}?residentId={1}"), BaseUsrl, residentId);

        }
        public string NotificationCountForGroup(string BaseUsrl, int userId)
        {
            return string.Format(("{0}?userId={1}"), BaseUsrl, userId);

        }
        public string AdminFamilyMessageNotificationCount(string BaseUsrl, int divisionId)
        {
            // moduleId is fixed at 1 here and at 2 in the next method. The two methods differ only
            // in that constant.
            return string.Format("{0}?divisionId={1}&moduleId=1", BaseUsrl, divisionId);
        }
        public string AdminResidentMessageNotificationCount(string BaseUsrl, int divisionId)
        {
            return string.Format("{0}?divisionId={1}&moduleId=2", BaseUsrl, divisionId);
        }
        public string NonSunriseAdminNotificationCount(string BaseUsrl, int roleId, int divisionId, int userId, int facilityId)
        {
            return string.Format("{0}?roleId={1}&divisionId={2}&userId={3}&facilityId={4}", BaseUsrl, roleId, divisionId, userId, facilityId);
        }
        public string MarkReadByR2C(string BaseUsrl, int moduleId, int toResidentId, int loggedInUserId,int roleId)
        {
            // toResidentId is sent under the key residentId. The next-but-one method sends it as
            // toResidentId instead.
            return string.Format("{0}?moduleId={1}&residentId={2}&loggedInUserId={3}&roleId={4}", BaseUsrl, moduleId, toResidentId, loggedInUserId,roleId);
        }
        public string MarkReadByNonSunriseAdmin(string BaseUsrl, int residentId, int userId)
        {
            return string.Format("{0}?residentId={1}&userId={2}", BaseUsrl, residentId, userId);
        }
        public string MarkReadByR2R(string BaseUsrl, int moduleId, int toResidentId, int loggedInUserId)
        {
            // The key here is toResidentId, unlike MarkReadByR2C.
            return string.Format("{0}?moduleId={1}&toResidentId={2}&loggedInUserId={3}", BaseUsrl, moduleId, toResidentId, loggedInUserId);
        }
        public string MarkGroupAsRead(string BaseUsrl, int userId, int groupId)
        {
            return string.Format("{0}?userId={1}&groupId={2} ", BaseUsrl, userId, groupId);
        }

        public string MarkReadByNonSunriseFamily(string BaseUsrl, int residentId, int userId)
        {
            return string.Format("{0}?residentId={1}&userId={2}", BaseUsrl, residentId, userId);
        }

        public string GetRandomImageFromMMorGallery(string BaseUsrl, int residentId, long facilityId)
        {
            return string.Format(("{0}?residentId={1}&facilityId={2}"), BaseUsrl, residentId, facilityId);
        }
    }
}
