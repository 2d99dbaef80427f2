/*
 * Display configuration from the server: a logo URL, named colors for upcoming items and message
 * frames, and one URL per app feature, covering calendar, messages, reports, gallery, menus,
 * newsletters, activities, games, directories, alerts, tour, clubs, maintenance and social
 * records.
 */
namespace GallaVik.ResponseModel
{
    public class SunriseConfigurationResponseModel
    {
        /// <summary>
        /// Every color and URL here is a plain string. Nothing in this class checks that a color
        /// parses or that a URL is well formed.
        /// </summary>
        public string LogoUrl { get; set; }
        /// <summary>
        /// Upcoming colors come in numbered sets: two for each of the first two styles and three
        /// for SmileUpcomingColor. No member ties a set together.
        /// </summary>
        public string SunriseUpcomingColor1 { get; set; }
        public string SunriseUpcomingColor2 { get; set; }
        public string SunriseResidentUpcomingColor1 { get; set; }
        public string SunriseResidentUpcomingColor2 { get; set; }
        public string SmileUpcomingColor1 { get; set; }
        public string SmileUpcomingColor2 { get; set; }
        public string SmileUpcomingColor3 { get; set; }
        public string MessageFrameColorGray { get; set; }
        public string MessageFrameColorOrange { get; set; }
        public string MessageFrameColorPurple { get; set; }
        public string SmileMessageOtherFrame { get; set; }
        public string SmileMessageFrameOutline { get; set; }

        public string CoolGray { get; set; }
        public string SmileBlue { get; set; }
        public string BasePurple { get; set; }
        public string MessageGray { get; set; }
        public string MessageOrange { get; set; }
        public string SelectedMessagePurple { get; set; }
        public string BackgroundMessagePurple { get; set; }
        public string SunriseBlue { get; set; }
        public string SunriseOrange { get; set; }
        public string CalendarUrl { get; set; }
        public string MessagesUrl { get; set; }
        public string ResidentMessagesUrl { get; set; }
        public string MBSReportUrl { get; set; }
        public string MemorableMomentUrl { get; set; }
        public string SmileGalleryUrl { get; set; }
        public string LifestoryUrl { get; set; }
        public string ReviewUrl { get; set; }
        public string MenusUrl { get; set; }
        public string NewslettersUrl { get; set; }
        public string ActivitiesUrl { get; set; }
        public string GameUrl { get; set; }
        public string StaffDirectoryUrl { get; set; }
        public string ResidentDirectoryUrl { get; set; }
        public string AlertEventUrl { get; set; }
        public string VirtualTourUrl { get; set; }
        public string ClubUrl { get; set; }
        public string MaintainanceUrl { get; set; }
        public string SocialRecordUrl { get; set; }
        /// <summary>
        /// IsEmpty is a stored flag, not derived from the other members, so on its own it says
        /// nothing about whether the strings are set.
        /// </summary>
        public bool IsEmpty { get; set; }
    }
}
