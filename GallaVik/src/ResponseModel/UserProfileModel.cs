/*
 * A user's profile: name, email, mobile number, about text, an image file with its extension,
 * paths for the profile image, email notification settings and message preferences as key and text
 * pairs.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GallaVik.ResponseModel
{
    public class UserProfileModel : INotifyPropertyChanged
    {
        public UserProfileModel()
        {
            // MessagePreferences starts empty, so it can be enumerated without a null check.
            MessagePreferences = new List<MessagePreference>();
        }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int EmailNotification { get; set; }
        public string Email { get; set; }
        public string ProfilePath { get; set; }
        public string MobileNumber { get; set; }
        public string AboutMe { get; set; }
        public string ImageFile { get; set; }
        public int EmailNotificationId { get; set; }
        public string Extension { get; set; }
        public string Status { get; set; }
        public string BaseUrl { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// ProfilePath, Path and AbsolutePathForImage are separate strings, and nothing here builds
        /// any of them from BaseUrl.
        /// </summary>
        public string AbsolutePathForImage { get; set; }
        public List<MessagePreference> MessagePreferences { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class MessagePreference
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }
}
