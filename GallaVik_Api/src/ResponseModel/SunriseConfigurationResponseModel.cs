using System;

namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Sunrise Configuration Response Model
  /// </summary>
    public class SunriseConfigurationResponseModel
    {
        /// <summary>
        ///get/set the Logo Url
        /// </summary>
        public String LogoUrl { get; set; }
        /// <summary>
        ///get/set the SunriseUpcomingColor1
        /// </summary>
        public String SunriseUpcomingColor1 { get; set; }
        /// <summary>
        ///get/set the SunriseUpcomingColor2
        /// </summary>
        public String SunriseUpcomingColor2 { get; set; }
        /// <summary>
        /// get/set the SunriseResidentUpcomingColor1
        /// </summary>
        public String SunriseResidentUpcomingColor1 { get; set; }
        /// <summary>
        ///get/set the SunriseResidentUpcomingColor2
        /// </summary>
        public String SunriseResidentUpcomingColor2 { get; set; }
        /// <summary>
        ///get/set the SmileUpcomingColor1
        /// </summary>
        public String SmileUpcomingColor1 { get; set; }
        /// <summary>
        ///get/set the SmileUpcomingColor2
        /// </summary>
        public String SmileUpcomingColor2 { get; set; }
        /// <summary>
        ///get/set the SmileUpcomingColor3
        /// </summary>
        public String SmileUpcomingColor3 { get; set; }
        /// <summary>
        ///get/set the MessageFrameColorGray
        /// </summary>
        public String MessageFrameColorGray { get; set; }
        /// <summary>
        ///get/set the MessageFrameColorOrange
        /// </summary>
        public String MessageFrameColorOrange { get; set; }
        /// <summary>
        ///get/set the MessageFrameColorPurple
        /// </summary>
        public String MessageFrameColorPurple { get; set; }
        /// <summary>
        /// get/set the SmileMessageOtherFrame
        /// </summary>
        public String SmileMessageOtherFrame { get; set; }
        /// <summary>
        /// get/set the SmileMessageFrameOutline
        /// </summary>
        public String SmileMessageFrameOutline { get; set; }
        /// <summary>
        ///get/set the CoolGray
        /// </summary>
        public String CoolGray { get; set; }
        /// <summary>
        /// get/set the SmileBlue
        /// </summary>
        public String SmileBlue { get; set; }
        /// <summary>
        /// get/set the BasePurple
        /// </summary>
        public String BasePurple { get; set; }
        /// <summary>
        /// get/set the MessageGray
        /// </summary>
        public String MessageGray { get; set; }
        /// <summary>
        /// get/set the MessageOrange
        /// </summary>
        public String MessageOrange { get; set; }
        /// <summary>
        /// get/set the SelectedMessagePurple
        /// </summary>
        public String SelectedMessagePurple { get; set; }
        /// <summary>
        /// get/set the BackgroundMessagePurple
        /// </summary>
        public String BackgroundMessagePurple { get; set; }
        /// <summary>
        ///get/set the SunriseBlue
        /// </summary>
        public String SunriseBlue { get; set; }


        /// <summary>
        /// get/set the SunriseOrange
        /// </summary>
        public String SunriseOrange { get; set; }

        /// <summary>
        /// get/set the Calendar Url
        /// </summary>
        public string CalendarUrl { get; set; }
        /// <summary>
        /// get/set the Messages Url
        /// </summary>
        public string MessagesUrl { get; set; }
        /// <summary>
        /// get/set the Resident Messages Url
        /// </summary>
        public string ResidentMessagesUrl { get; set; }
        /// <summary>
        ///get/set the MBS Report Url
        /// </summary>
        public string MBSReportUrl { get; set; }
        /// <summary>
        /// get/set the Memorable Moment Url
        /// </summary>
        public string MemorableMomentUrl { get; set; }

        /// <summary>
        /// get/set the Smile Gallery Url
        /// </summary>
        public string SmileGalleryUrl { get; set; }
        /// <summary>
        ///get/set the Lifestory Url
        /// </summary>
        public string LifestoryUrl { get; set; }
        /// <summary>
        /// get/set the Review Url
        /// </summary>
        public string ReviewUrl { get; set; }
        /// <summary>
        /// get/set the Menus Url
        /// </summary>
        public string MenusUrl { get; set; }
        /// <summary>
        /// get/set the Newsletters Url
        /// </summary>
        public string NewslettersUrl { get; set; }
        /// <summary>
        /// get/set the Activities Url
        /// </summary>
        public string ActivitiesUrl { get; set; }
        
        /// <summary>
        ///get/set the Game Url
        /// </summary>
        public string GameUrl { get; set; }
        
        /// <summary>
        ///get/set the StaffDirectoryUrl
        /// </summary>
        public string StaffDirectoryUrl { get; set; }
         /// <summary>
         ///get/set the Resident DirectoryUrl
         /// </summary>
        public string ResidentDirectoryUrl { get; set; }

        
        /// <summary>
        ///get/set the AlertEventUrl
        /// </summary>
        public string AlertEventUrl { get; set; }
        /// <summary>
        ///get/set the VirtualTourUrl
        /// </summary>
        public string VirtualTourUrl { get; set; }

        /// <summary>
        /// get/set the Club Url
        /// </summary>
        public string ClubUrl { get; set; }
        /// <summary>
        /// get/set the Maintainance Url
        /// </summary>
        public string MaintainanceUrl { get; set; }
        /// <summary>
        /// get/set the Social Record Url
        /// </summary>
        public string SocialRecordUrl { get; set; }

        /// <summary>
        ///Gets/Sets the isEmpty
        /// </summary>
        public Boolean IsEmpty { get; set; }

    }
}
