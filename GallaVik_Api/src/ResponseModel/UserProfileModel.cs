using System.Collections.Generic;
using System.ComponentModel;

namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// User Profile Model
  /// </summary>
    public class UserProfileModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set Initial Values
        /// </summary>
        public UserProfileModel()
        {
            // MessagePreferences starts as an empty, non-null list, so a profile with no
            // preferences serializes as an empty array rather than null, and Key/Value pairs can
            // be added without a null check. All the other reference properties start null, and
            // the int ones start at 0.
            MessagePreferences = new List<MessagePreference>();
        }
        /// <summary>
        /// get/set the UserId
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// get/set the UserName
        /// </summary>
        public string UserName { get; set; }
       
        /// <summary>
        /// get/set the Email Notification
        /// </summary>
        public int EmailNotification { get; set; }

        /// <summary>
        ///  get/set the Email
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// get/set the profile Path
        /// </summary>
        public string ProfilePath { get; set; }
        /// <summary>
        /// get/set the Mobile Number
        /// </summary>
        public string MobileNumber { get; set; }
        /// <summary>
        /// get/set the About Me
        /// </summary>
        public string AboutMe { get; set; }
        /// <summary>
        /// get/set the Image File
        /// </summary>
        public string ImageFile { get; set; }
        /// <summary>
        /// get/set the EmailNotification Id
        /// </summary>
        public int EmailNotificationId { get; set; }
        /// <summary>
        ///get/set the Extension
        /// </summary>
        public string Extension { get; set; }
        /// <summary>
        /// get/set the Status
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// get/set the Path
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        ///  get/set the Absolute Path For Image
        /// </summary>
        public string AbsolutePathForImage { get; set; }
        /// <summary>
        ///  get/set the Message Preferences
        /// </summary>
        public List<MessagePreference> MessagePreferences { get; set; }

        // Set Property Changed
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
