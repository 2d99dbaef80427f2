/*
 * Builds the request URLs for the app's web API. Each method takes a base URL from the caller and
 * appends a query string with string.Format, so the class holds no state and its methods can be
 * called in any order. Some strings are URL-encoded with WebUtility.UrlEncode, and date strings go
 * through Utility.GetDateForAPI; the rest, including ID lists, go in as given. Methods whose
 * request data travels outside the query return the base URL unchanged. Each formatting method
 * writes its own '?', so a base URL that already carries a query would end up with a second one.
 */
using GallaVik.Helpers;
using System.Net;

namespace GallaVik.ApiHandler
{
    /// <summary>
    /// This class contains Get URL Apis for different Smile pages
    /// </summary>
    public class Get_API_Url
    {
        #region Login Api
        /// <summary>
        /// Username and deviceId are URL-encoded so that '&amp;', '=' or '+' in them cannot split
        /// or alter the query string.
        /// </summary>
        public string LoginApi(string BaseUrl, string username, string password, string deviceId)
        {
            // The password stays out of the URL, which logs keep; it goes in the request body, as
            // the Login page posts it.
            return string.Format("{0}?username={1}&deviceId={2}", BaseUrl, WebUtility.UrlEncode(username), WebUtility.UrlEncode(deviceId));
        }
        #endregion

        #region SSO Login Api
        /// <summary>
        /// For example, with base "B", code "a b", userid 7 and deviceId "d1" give
        /// "B?code=a+b&amp;userid=7&amp;deviceId=d1", because UrlEncode turns a space into '+'.
        /// </summary>
        public string SSOLoginApi(string BaseUrl, string code, int userid,string deviceId)
        {
            // The userid is an int and needs no encoding; code and deviceId are encoded.
            return string.Format("{0}?code={1}&userid={2}&deviceId={3}", BaseUrl, WebUtility.UrlEncode(code), userid, WebUtility.UrlEncode(deviceId));
        }
        #endregion

        #region UpComming
        /// <summary>
        /// The dates are converted but not URL-encoded afterwards, so the text GetDateForAPI
        /// returns is placed in the query exactly as returned.
        /// </summary>
        public string UpCommingEventApi(string BaseUsrl, long residentId, string fromDate, string toDate)
        {
            // Dates pass through Utility.GetDateForAPI so the server receives its expected format
            // rather than the caller's string.
            return string.Format("{0}?residentId={1}&fromDate={2}&toDate={3}", BaseUsrl, residentId, Utility.GetDateForAPI(fromDate), Utility.GetDateForAPI(toDate));
        }
        #endregion

        #region MemorableMoments
        /// <summary>
        /// For base "B", resident 5, itemType "Photo", page 1 and count 20, the result is
        /// "B?residentId=5&amp;itemType=Photo&amp;pageIndex=1&amp;totalCount=20". itemType is not
        /// encoded, so it must already be URL-safe.
        /// </summary>
        public string GetMemorableMoments(string BaseUsrl, long residentId, string itemType, long pageIndex, long count)
        {
            // The count goes out under the name totalCount, not count.
            return string.Format("{0}?residentId={1}&itemType={2}&pageIndex={3}&totalCount={4}", BaseUsrl, residentId, itemType, pageIndex, count);
        }
        #endregion

        #region SmileGallary
        /// <summary>
        /// Gallery items are selected by facility and division together. As in GetMemorableMoments,
        /// count is sent as totalCount and itemType goes in unencoded.
        /// </summary>
        public string GetSmileGallary(string BaseUsrl, long facilityId, string itemType, long pageIndex, long count, long divisionId)
        {
            return string.Format("{0}?facilityId={1}&itemType={2}&pageIndex={3}&totalCount={4}&divisionId={5}", BaseUsrl, facilityId, itemType, pageIndex, count, divisionId);
        }
        /// <summary>
        /// The admin variant drops facilityId and itemType and pages through one division only; for
        /// example, division 2, page 0 and count 10 give
        /// "B?divisionId=2&amp;pageIndex=0&amp;totalCount=10".
        /// </summary>
        public string GetSmileGallaryForAdmin(string BaseUsrl, long divisionId, long pageIndex, long count)
        {
            return string.Format("{0}?divisionId={1}&pageIndex={2}&totalCount={3}", BaseUsrl, divisionId, pageIndex, count);
        }
        #endregion

        #region Meal By Specs

        public string GetMBSReport(string BaseUrl, int residentId)
        {
            return string.Format("{0}?residentId={1}", BaseUrl, residentId);
        }
        #endregion

        #region Profile Page

        /// <summary>
        /// The query name is fixed in the format string, not taken from the parameter, so UserId 9
        /// goes out as "B?userId=9".
        /// </summary>
        public string GetUserProfile(string BaseUsrl, long UserId)
        {
            return string.Format("{0}?userId={1}", BaseUsrl, UserId);
        }
        #endregion

        #region Comunities
        public string GetCommunities(string BaseUsrl)
        {
            // Returns the base URL unchanged; any data for this call travels in the body or
            // headers, not the query string.
            return BaseUsrl;
        }
        #endregion

        #region UpdateProfile
        /// <summary>
        /// Like GetCommunities, this is a pass-through: the result is the very string passed in, so
        /// a null base URL comes back as null.
        /// </summary>
        public string UpdateProfile(string BaseUsrl)
        {
            return BaseUsrl;
        }
        #endregion

        #region LogOut
        /// <summary>
        /// Logout is a pass-through as well; no user, device or token identifier is added to the
        /// URL.
        /// </summary>
        public string LogOut(string BaseUsrl)
        {
            return BaseUsrl;
        }
        #endregion

        #region Messages
        public string GetMessages(string BaseUsrl, long residentId)
        {
            return string.Format("{0}?residentId={1}", BaseUsrl, residentId);
        }
        #endregion

        #region Activity Rsvp
        /// <summary>
        /// The activity id is paired with the activity date, and the date text is normalised by
        /// GetDateForAPI, as in the calendar requests.
        /// </summary>
        public string CheckRsvpLimitAndDeadline(string baseUrl, int activityId, string activityDate)
        {
            return string.Format("{0}?activityId={1}&activityDate={2}", baseUrl, activityId, Utility.GetDateForAPI(activityDate));
        }
        #endregion

        #region DeleteMessageByAdmin
        /// <summary>
        /// The single messageId parameter is sent under the plural name messageIds. Neither ID
        /// string is encoded, so a list such as "4,7" is inserted verbatim.
        /// </summary>
        public string DeleteMessageByAdmin(string baseUrl,string messageId, string enterpriseMessageIds, int divisionId)
        {
            // Parameters are joined with "&&", which leaves an empty pair between them; query
            // parsers usually skip it.
            return string.Format("{0}?messageIds={1}&&enterpriseMessageIds={2}&&divisionId={3}", baseUrl, messageId, enterpriseMessageIds, divisionId);
        }
        #endregion

        #region DeleteMessageForSunriseFamilyUser
        public string DeleteMessageForSunriseFamilyUser(string baseUrl, int userId, string messageIds, string enterprisemessageIds, int divisionId)
            {
                // Mixes "&&" and "&" separators. The ID lists are inserted as they are, not
                // URL-encoded, so the caller must supply text that is already URL-safe.
                return string.Format("{0}?userId={1}&&messageIds={2}&enterpriseMessageIds={3}&divisionId={4}", baseUrl, userId, messageIds, enterprisemessageIds, divisionId);
            }
        #endregion

        #region DeleteMessageForFamilyUser
        /// <summary>
        /// The family-user delete carries only the user and the ID list; user 3 with "4,7" gives
        /// "B?userId=3&amp;messageIds=4,7".
        /// </summary>
        public string DeleteMessageForFamilyUser(string baseUrl, int userId, string messageIds)
        {
            return string.Format("{0}?userId={1}&messageIds={2}", baseUrl, userId, messageIds);
        }
        #endregion

        #region mobileappToken
        /// <summary>
        /// deviceType, token and oldToken are each encoded, so a push token containing '+' or '/'
        /// is not altered in the query; for example, "a+b" is sent as "a%2Bb".
        /// </summary>
        public string SaveMobileAppToken(string baseUrl, int userId, string deviceType, string token, bool isActive, string oldToken = null)
        {
            // A null oldToken formats as an empty string, yielding "oldToken=". The bool is
            // formatted as "True" or "False".
            return string.Format("{0}?userId={1}&deviceType={2}&token={3}&isActive={4}&oldToken={5}", baseUrl, userId, WebUtility.UrlEncode(deviceType), WebUtility.UrlEncode(token), isActive, WebUtility.UrlEncode(oldToken));
        }
        #endregion
           
        #region  Post Gallary 
        /// <summary>
        /// Posting to the gallery adds nothing to the URL; the base string is returned as passed.
        /// </summary>
        public string PostGallary(string BaseUsrl) {
            return BaseUsrl;
        }
        #endregion

        #region Newsletter
        /// <summary>
        /// Consent is looked up per user; user 12 gives "B?userId=12".
        /// </summary>
        public string GetUserConsent(string BaseUrl, int userId)
        {
            return string.Format("{0}?userId={1}", BaseUrl, userId);
        }
        #endregion

        #region Resident Bio
        public string GetResidentBio(string BaseUsrl, long residentId)
        {
            return string.Format("{0}?residentId={1}", BaseUsrl, residentId);
        }
        #endregion

        #region Get Review
        public string GetReview(string BaseUsrl, int UserId)
        {
            return string.Format("{0}?userId={1}", BaseUsrl, UserId);
        }
        #endregion

        #region Newslater Menu
        /// <summary>
        /// The query name divisionId is fixed in lower camel case regardless of the parameter's
        /// spelling; division 4 gives "B?divisionId=4".
        /// </summary>
        public string GetNewsletterMenu(string BaseUsrl, int DivisionId)
        {
            return string.Format("{0}?divisionId={1}", BaseUsrl, DivisionId);
        }
        #endregion

        #region GetConfiguration
        public string GetConfigurations(string BaseUsrl, int facilityId)
        {
            return string.Format("{0}?facilityId={1}", BaseUsrl, facilityId);
        }
        #endregion

        #region Get Dynamic Newsletter
        /// <summary>
        /// This builds exactly the same query as GetConfigurations; only the base URL the caller
        /// passes tells the two requests apart.
        /// </summary>
        public string GetDynamicNewsletter(string BaseUsrl, int facilityId)
        {
            return string.Format("{0}?facilityId={1}", BaseUsrl, facilityId);
        }
        #endregion

        #region Update Bio
        /// <summary>
        /// Bio updates are another pass-through, whereas GetResidentBio adds residentId for
        /// reading.
        /// </summary>
        public string UpdateBio(string BaseUsrl)
        {
            return BaseUsrl;
        }
        #endregion

        #region Events
        /// <summary>
        /// Uses the same two converted dates as UpCommingEventApi, but residentId comes last;
        /// resident 8 yields "B?fromDate=...&amp;toDate=...&amp;residentId=8", with the dates as
        /// GetDateForAPI returns them.
        /// </summary>
        public string GetCalender(string BaseUsrl, string fromDate, string toDate, long residentId)
        {
            return string.Format("{0}?fromDate={1}&toDate={2}&residentId={3}", BaseUsrl, Utility.GetDateForAPI(fromDate), Utility.GetDateForAPI(toDate), residentId);
        }

        /// <summary>
        /// The body matches GetCalender character for character, so both return identical URLs for
        /// the same base and arguments.
        /// </summary>
        public string GetCalenderForSunriseResident(string BaseUsrl, string fromDate, string toDate, long residentId)
        {
            return string.Format("{0}?fromDate={1}&toDate={2}&residentId={3}", BaseUsrl, Utility.GetDateForAPI(fromDate), Utility.GetDateForAPI(toDate), residentId);
        }
        #endregion

        #region Block Maintaince Requests
        /// <summary>
        /// requestId is a string inserted without encoding, so any character in it reaches the
        /// query raw.
        /// </summary>
        public string GetRemoveMaintainenceRequest(string BaseUsrl, string requestId)
        {
            return string.Format("{0}?requestId={1}", BaseUsrl, requestId);
        }
        #endregion

        #region GetMaintenanceRequests
        public string GetMaintenanceRequests(string BaseUsrl, long residentId)
        {
            return string.Format("{0}?residentId={1}", BaseUsrl, residentId);
        }
        #endregion

        #region Events For Admin
        /// <summary>
        /// The admin calendar swaps residentId for divisionId and otherwise follows GetCalender's
        /// parameter order and date handling.
        /// </summary>
        public string GetCalenderForAdmin(string BaseUsrl, string fromDate, string toDate, long divisionId)
        {
            return string.Format("{0}?fromDate={1}&toDate={2}&divisionId={3}", BaseUsrl, Utility.GetDateForAPI(fromDate), Utility.GetDateForAPI(toDate), divisionId);
        }
        #endregion

        #region Family Messaging
        /// <summary>
        /// This query has the same shape, "B?divisionId=n", as the two-argument
        /// GetSunriseAdminResidentsForMessaging overload.
        /// </summary>
        public string GetAdminResidentsForMessaging(string BaseUsrl, long divisionId)
        {
            return string.Format("{0}?divisionId={1}",BaseUsrl, divisionId);
        }
        #endregion

        #region SuriseMessagingResident
        /// <summary>
        /// A call that passes only the base URL and divisionId binds to the two-argument overload
        /// instead, which sends neither moduleId nor groupId.
        /// </summary>
        public string GetSunriseAdminResidentsForMessaging(string BaseUsrl,int moduleId , long divisionId,int groupId)
        {
            return string.Format("{0}?moduleId={1}&divisionId={2}&groupId={3}", BaseUsrl, moduleId, divisionId, groupId);
        }
        #endregion

        #region SunriseDirectory
        /// <summary>
        /// groupId is sent even when it is 0; division 4 with group 0 gives
        /// "B?divisionId=4&amp;groupId=0".
        /// </summary>
        public string GetSunriseDirectory(string BaseUsrl, long divisionId, int groupId)
        {
            return string.Format("{0}?divisionId={1}&groupId={2}", BaseUsrl, divisionId, groupId);
        }
        #endregion

        #region SunriseDirectoryForResident
        /// <summary>
        /// Extends the GetSunriseDirectory query with role and the constant moduleKey; division 4,
        /// group 1 and role 3 give "B?divisionId=4&amp;groupId=1&amp;role=3&amp;moduleKey=2".
        /// </summary>
        public string GetSunriseDirectoryForResident(string BaseUsrl, long divisionId, int groupId, int role)
        {
            // moduleKey is fixed at 2 for every resident directory request.
            return string.Format("{0}?divisionId={1}&groupId={2}&role={3}&moduleKey=2", BaseUsrl, divisionId, groupId , role);
        }
        #endregion

        /// <summary>
        /// An overload of the three-argument method above that sends only divisionId.
        /// </summary>
        public string GetSunriseAdminResidentsForMessaging(string BaseUsrl, long divisionId)
        {
            return string.Format("{0}?divisionId={1}", BaseUsrl, divisionId);
        }

        #region Check In For Admin
        /// <summary>
        /// The check-in date is converted with GetDateForAPI. GetRsvpForAdmin builds the same
        /// query, so only the base URL separates the two.
        /// </summary>
        public string GetCheckInForAdmin(string BaseUsrl, int activityId, string checkInDate)
        {
            return string.Format("{0}?activityId={1}&checkInDate={2}", BaseUsrl, activityId, Utility.GetDateForAPI(checkInDate));
        }
        #endregion

        #region Rsvp For Admin
        public string GetRsvpForAdmin(string BaseUsrl, int activityId, string checkInDate)
        {
            // Sends the date under the name checkInDate, the same as the check-in request.
            return string.Format("{0}?activityId={1}&checkInDate={2}", BaseUsrl, activityId, Utility.GetDateForAPI(checkInDate));
        }
        #endregion

        #region GetResidentForDivision
        public string GetResidentListFromDivision(string BaseUsrl, long divisionId)
        {
            return string.Format("{0}?divisionId={1}", BaseUsrl, divisionId);
        }
        #endregion

        #region Update Password
        /// <summary>
        /// A pass-through, so no password value is ever placed in the URL.
        /// </summary>
        public string UpdatePassword(string BaseUsrl)
        {
            return BaseUsrl;
        }
        #endregion

        #region Forgot Password
        public string ForgotPassword(string baseUrl, string email)
        {
            // The email is encoded so that '+' in an address is not read as a space.
            return string.Format("{0}?email={1}", baseUrl, WebUtility.UrlEncode(email));
        }
        #endregion

        #region Create Rsvp
        /// <summary>
        /// Creating an RSVP adds nothing to the URL, unlike GetExistingRsvps and DeleteRsvp, which
        /// put ids in the query.
        /// </summary>
        public string CreateRsvp(string baseUrl)
        {
            return baseUrl;
        }
        #endregion

        #region GetExistingRsvps
        /// <summary>
        /// For example, resident 5 and activity 11 give
        /// "B?residentId=5&amp;activityId=11&amp;activityDate=...", where the date is
        /// GetDateForAPI's output.
        /// </summary>
        public string GetExistingRsvps(string BaseUsrl, int residentId, int activityId, string activityDate)
        {
            return string.Format("{0}?residentId={1}&activityId={2}&activityDate={3}", BaseUsrl, residentId, activityId, Utility.GetDateForAPI(activityDate));
        }
        #endregion

        #region DeleteRsvps
        public string DeleteRsvp(string BaseUsrl, int rsvpId)
        {
            return string.Format("{0}?rsvpId={1}", BaseUsrl, rsvpId);
        }
        #endregion

        #region HideGalleryForUser
        /// <summary>
        /// itemIds is a string inserted unencoded, so a comma list such as "3,9" stays as typed,
        /// while a space in it would reach the URL raw.
        /// </summary>
        public string HideGalleryForUser(string BaseUsrl, int userId, string itemIds)
        {
            return string.Format("{0}?userId={1}&itemIds={2}", BaseUsrl, userId, itemIds);
        }
        #endregion

        #region DeleteGalleryByAdmin
        public string DeleteGalleryByAdmin(string BaseUsrl, int galleryId)
        {
            return string.Format("{0}?galleryId={1}", BaseUsrl, galleryId);
        }
        #endregion

        #region Staff Directory
        public string GetStaffDirectory(string BaseUsrl, int facilityId)
        {
            return string.Format("{0}?facilityId={1}", BaseUsrl, facilityId);
        }
        #endregion

        #region Resident Directory
        public string GetResidentDirectory(string BaseUsrl, int divisionId)
        {
            return string.Format("{0}?divisionId={1}", BaseUsrl, divisionId);
        }
        #endregion

        #region User Resident User Groups
        /// <summary>
        /// Groups are listed for a user within one facility; both ids are required ints, so neither
        /// can be left out of the query.
        /// </summary>
        public string GetResidentUserGroups(string BaseUsrl, int userId, int facilityId)
        {
            return string.Format("{0}?userId={1}&facilityId={2}", BaseUsrl, userId, facilityId);
        }
        #endregion

        #region Remove Residents User Group
        public string RemoveResidentUserGroups(string BaseUsrl, string groupIds)
        {
            // Sends a list of group IDs under the singular name groupId, inserted without
            // encoding.
            return string.Format("{0}?groupId={1}", BaseUsrl, groupIds);
        }
        #endregion

        #region Rename Residents User Group
        /// <summary>
        /// Only name is encoded; group 6 renamed "Book club" gives
        /// "B?groupId=6&amp;name=Book+club".
        /// </summary>
        public string RenameResidentUserGroups(string BaseUsrl, int groupId, string name)
        {
            return string.Format("{0}?groupId={1}&name={2}", BaseUsrl, groupId, WebUtility.UrlEncode(name));
        }
        #endregion

        #region Exit Groups
        public string ExitResidentUserGroups(string BaseUsrl, int groupId, bool isOwner, int ownerId)
        {
            // isOwner formats as "True" or "False".
            return string.Format("{0}?groupId={1}&isOwner={2}&ownerId={3}", BaseUsrl, groupId, isOwner, ownerId);
        }
        #endregion
        #region Unread Message Count
        /// <summary>
        /// The three ids are written in the order residentId, moduleId, divisionId, and none of
        /// them has a default value.
        /// </summary>
        public string GetResidentsUnreadMessageCount(string BaseUsrl, int residentId, int moduleId, int divisionId)
        {
            return string.Format("{0}?residentId={1}&moduleId={2}&divisionId={3}", BaseUsrl,residentId,moduleId,divisionId);
        }
        #endregion

        #region Maintenance areas
        /// <summary>
        /// Maintenance locations, like the descriptions below, are fetched from the base URL alone;
        /// no resident or facility id narrows them here.
        /// </summary>
        public string MaintenanceLocations(string baseUrl)
        {
            return baseUrl;
        }
        #endregion

        #region Maintenance descriptions
        public string MaintenanceDescriptions(string baseUrl)
        {
            return baseUrl;
        }
        #endregion

        #region Ssave Maintenance Request
        /// <summary>
        /// For example, Id 0, resident 5, location 2, issue 9, active true and Status "In Progress"
        /// give
        /// "B?Id=0&amp;ResidentId=5&amp;MaintenanceLocationId=2&amp;MaintenanceIssueId=9&amp;IsActive=True&amp;Status=In+Progress";
        /// only Status is encoded.
        /// </summary>
        public string SaveMaintenanceRequest(string baseUrl, int Id, int ResidentId, int MaintenanceLocationId, int MaintenanceIssueId, bool IsActive, string Status)
        {
            // Parameter names are capitalised, unlike the rest of this class.
            return string.Format("{0}?Id={1}&ResidentId={2}&MaintenanceLocationId={3}&MaintenanceIssueId={4}&IsActive={5}&Status={6}", baseUrl, Id, ResidentId, MaintenanceLocationId, MaintenanceIssueId, IsActive, WebUtility.UrlEncode(Status));
        }
        #endregion

        #region Get Anouncement
        public string GetAdminMessages(string BaseUsrl, int residentId,int userId, int pageNumber, int pagecount)
        {
            // userId is sent under the name touserId.
            return string.Format("{0}?residentId={1}&touserId={2}&pageNumber={3}&pagecount={4}", BaseUsrl, residentId, userId, pageNumber, pagecount);
        }
        #endregion

        #region GetTwoWayMessages
        /// <summary>
        /// The sender and recipient go in as fromUserId and toUserId; page 2 of size 20 appends
        /// "&amp;pageNumber=2&amp;pagecount=20".
        /// </summary>
        public string GetTwoWayMessages(string BaseUsrl, int fromUserId, int toUserId, int pageNumber, int pagecount)
        {
            return string.Format("{0}?fromUserId={1}&toUserId={2}&pageNumber={3}&pagecount={4}", BaseUsrl, fromUserId, toUserId, pageNumber, pagecount);
        }
        #endregion

        #region GetMessagesUpdated
        /// <summary>
        /// Paging here uses pageNumber and pagecount, unlike the gallery requests, which send
        /// pageIndex and totalCount.
        /// </summary>
        public string GetMessagesUpdated(string BaseUsrl, int residentId, int moduleId, int pageNumber, int pagecount)
        {
            return string.Format("{0}?residentId={1}&moduleId={2}&pageNumber={3}&pagecount={4}", BaseUsrl, residentId, moduleId, pageNumber, pagecount);
        }
        #endregion

        #region GetGroupMessages
        public string GetGroupMessages(string BaseUsrl, int groupId, int pageNumber, int pagecount)
        {
            return string.Format("{0}?groupId={1}&pageNumber={2}&pagecount={3}", BaseUsrl, groupId, pageNumber, pagecount);
        }
        #endregion

        #region Game API        
        /// <summary>
        /// Game data is posted to the base URL unchanged.
        /// </summary>
        public string Place_Gamejson(string BaseUsrl)
        {
            return BaseUsrl;
        }
        #endregion

        #region Push Notification IOS
        public string SendNotificationToIOS(string baseUrl, string token, string message,int badgeCount=1)
        {
            // badgeCount defaults to 1.
            return string.Format("{0}?token={1}&message={2}&badgeCount={3}", baseUrl, WebUtility.UrlEncode(token), WebUtility.UrlEncode(message), badgeCount);
        }
        #endregion

        #region Push Notification Android
        /// <summary>
        /// Builds the same query as SendNotificationToIOS, with token and message encoded and
        /// badgeCount defaulting to 1; the target platform comes only from the base URL.
        /// </summary>
        public string SendPushNotificationToANDROID(string baseUrl, string token, string message, int badgeCount = 1)
        {
            return string.Format("{0}?token={1}&message={2}&badgeCount={3}", baseUrl, WebUtility.UrlEncode(token), WebUtility.UrlEncode(message), badgeCount);
        }
        #endregion

        #region NotificationCount
        public string NotificationCount(string BaseUsrl,int residentId)
        {
            return string.Format("{0}?residentId={1}", BaseUsrl, residentId);
        }
        #endregion

        #region NotificationCountForGroup
        /// <summary>
        /// Keyed by userId, where NotificationCount keys by residentId.
        /// </summary>
        public string NotificationCountForGroup(string BaseUsrl, int userId)
        {
            return string.Format("{0}?userId={1}", BaseUsrl, userId);
        }
        #endregion

        #region AdmindNotificationCount
        public string AdminFamilyMessageNotificationCount(string BaseUsrl, int divisionId)
        {
            // moduleId is fixed at 1 here and at 2 in the next method; otherwise the two URLs are
            // the same.
            return string.Format("{0}?divisionId={1}&moduleId=1", BaseUsrl,divisionId);
        }

        /// <summary>
        /// For example, division 3 gives "B?divisionId=3&amp;moduleId=2".
        /// </summary>
        public string AdminResidentMessageNotificationCount(string BaseUsrl, int divisionId)
        {
            return string.Format("{0}?divisionId={1}&moduleId=2", BaseUsrl, divisionId);
        }
        #endregion

        #region NonSunriseAdminNotificationCount
        /// <summary>
        /// The four ids are written in the order roleId, divisionId, userId, facilityId; 2, 3, 10
        /// and 1 give "B?roleId=2&amp;divisionId=3&amp;userId=10&amp;facilityId=1".
        /// </summary>
        public string NonSunriseAdminNotificationCount(string BaseUsrl, int roleId, int divisionId, int userId, int facilityId)
        {
            return string.Format("{0}?roleId={1}&divisionId={2}&userId={3}&facilityId={4}", BaseUsrl, roleId, divisionId,userId, facilityId);
        }
        #endregion

        #region MarkReadByR2C
        public string MarkReadByR2C(string BaseUsrl, int moduleId, int toResidentId, int loggedInUserId, int roleId)
        {
            // toResidentId is sent as residentId here, but as toResidentId in MarkReadByR2R.
            return string.Format("{0}?moduleId={1}&residentId={2}&loggedInUserId={3}&roleId={4}", BaseUsrl, moduleId, toResidentId, loggedInUserId, roleId);
        }
        #endregion

        #region MarkReadByNonSunrise
        /// <summary>
        /// Builds the same query as MarkReadByNonSunriseFamily; only the base URL distinguishes the
        /// admin mark from the family mark.
        /// </summary>
        public string MarkReadByNonSunriseAdmin(string BaseUsrl, int residentId, int userId)
        {
            return string.Format("{0}?residentId={1}&userId={2}", BaseUsrl, residentId, userId);
        }
        #endregion

        #region MarkReadByR2R
        public string MarkReadByR2R(string BaseUsrl, int moduleId, int toResidentId, int loggedInUserId)
        {
            return string.Format("{0}?moduleId={1}&toResidentId={2}&loggedInUserId={3}", BaseUsrl, moduleId, toResidentId, loggedInUserId);
        }
        #endregion

        #region MarkGroupAsRead
        public string MarkGroupAsRead(string BaseUsrl, int userId,int groupId)
        {
            // The format string ends with a space after groupId, so the URL carries a trailing
            // space.
            return string.Format("{0}?userId={1}&groupId={2} ", BaseUsrl, userId, groupId);
        }
        #endregion

        #region MarkReadByNonSunriseFamily
        public string MarkReadByNonSunriseFamily(string BaseUsrl, int residentId, int userId)
        {
            return string.Format("{0}?residentId={1}&userId={2}", BaseUsrl, residentId, userId);
        }
        #endregion

        #region GetRandomImage
        /// <summary>
        /// residentId is an int and facilityId a long; both are written as plain digits.
        /// </summary>
        public string GetRandomImageFromMMorGallery(string BaseUsrl, int residentId, long facilityId)
        {
            return string.Format("{0}?residentId={1}&facilityId={2}", BaseUsrl, residentId, facilityId);
        }
        #endregion

    }
}
