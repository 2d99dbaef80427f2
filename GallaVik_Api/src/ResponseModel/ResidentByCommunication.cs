using System.Collections.Generic;
using Xamarin.Forms;

namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Residents By Communciation Model
  /// </summary>
  public class ResidentByCommunication
    {
        /// <summary>
        /// get/set the Resident Id
        /// </summary>
        public int ResidentId { get; set; }
        /// <summary>
        /// get/set the Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// get/set the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// get/set the Font Attribute
        /// </summary>
        public FontAttributes FontAttribute { get; set; }
       
        /// <summary>
        /// get/set the Last Contact
        /// </summary>
        public string LastContact { get; set; }
        /// <summary>
        /// get/set the ProfilePath
        /// </summary>
        public string ProfilePath { get; set; }
        /// <summary>
        /// get/set the Unread Messages
        /// </summary>
        public int UnReadMessages { get; set; }
        /// <summary>
        /// get/set the Unread Messages Count
        /// </summary>
        public int UnreadMessagesCount { get; set; }
        /// <summary>
        /// get/set the Is Resident User Exists
        /// </summary>
        public bool IsResidentUserExists { get; set; }
        /// <summary>
        /// get/set the Region
        /// </summary>
        public string Region { get; set; }
        /// <summary>
        /// get/set the Is FamilyUserExists
        /// </summary>
        public bool IsFamilyUserExists { get; set; }
        /// <summary>
        /// get/set the MobileTokens
        /// </summary>
        public List<GetMobileTokens> MobileTokens { get; set; }
        /// <summary>
        /// get/set the Tokens
        /// </summary>
        public List<GetMobileTokens> Tokens { get; set; }
    }
}
