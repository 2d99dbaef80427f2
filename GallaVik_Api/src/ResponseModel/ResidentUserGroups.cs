using System.Collections.Generic;
using Xamarin.Forms;

namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Resident User Groups Model
  /// </summary>
    public class ResidentUserGroups
    {
        /// <summary>
        /// get/set the Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        ///get/set the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// get/set the Is Owner
        /// </summary>
        public bool IsOwner { get; set; }

        /// <summary>
        /// get/set the Owner Id
        /// </summary>
        public int OwnerId { get; set; }
        /// <summary>
        /// get/set the Residents
        /// </summary>
        public List<int> Residents { get; set; }

        /// <summary>
        /// get/set the Tokens
        /// </summary>
        public List<GetMobileTokens> Tokens { get; set; }

        /// <summary>
        /// get/set the URL
        /// </summary>
        public string URL { get; set; }
        
        /// <summary>
        /// get/set the Member Count
        /// </summary>
        public int MemberCount { get; set; }
        /// <summary>
        ///get/set the Unread Count
        /// </summary>
        public int UnreadCount { get; set; }
        /// <summary>
        /// get/set the Font Attribute
        /// </summary>
        public FontAttributes FontAttribute { get; set; }
    }
}
