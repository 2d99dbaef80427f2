using System.Collections.Generic;

namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Residents With UnreadMessages Model
  /// </summary>
    public class ResidentsWithUnreadMessage
    {
        /// <summary>
        /// get/set the Resident Id
        /// </summary>
        public int ResidentId { get; set; }
        /// <summary>
        /// get/set the Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// get/set the Last Contact
        /// </summary>
        public string LastContact { get; set; }
        /// <summary>
        /// get/set the Profile Path
        /// </summary>
        public string ProfilePath { get; set; }
        /// <summary>
        /// get/set the total number of Unread Messages
        /// </summary>
        public int UnReadMessages { get; set; }
        /// <summary>
        /// get/set the MobileTokens
        /// </summary>
        public List<GetMobileTokens> MobileTokens { get; set; }

       
    }
}
