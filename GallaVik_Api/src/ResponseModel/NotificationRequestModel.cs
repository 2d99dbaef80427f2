/*
 * Builds a push-notification payload whose text is chosen once in the constructor from the region,
 * the resident flag and the role. Tokens starts empty for callers to fill, and BadgeCount starts
 * at 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Notification Request Model
  /// </summary>
    public class NotificationRequestModel
    {
        /// <summary>
        ///Set Values for Initialize
        /// </summary>
        /// <param name="region"></param>
        /// <param name="isResident"></param>
        /// <param name="role"></param>
        public NotificationRequestModel(string region = null, bool isResident = false, string role = null)
        {
            // A null or empty region falls back to en-US, which picks the English-only text. Any
            // other region, such as fr-CA, gets the English text and the French text joined by " |
            // ".
            if (string.IsNullOrEmpty(region))
            {
                region = "en-US";
            }

            Tokens = new List<string>();
         
            if (isResident)
            {
                // Role is read only when isResident is true. The comparisons are exact and
                // case-sensitive, so "Resident" falls through to the community message.
                if (role.Equals("resident"))
                {
                    Message = region.Equals("en-US") ? "You have a Smile message from a resident" : "You have a Smile message from a resident | Vous avez un message Smile d'un habitant";
                }
                else if (role.Equals("group"))
                {
                    Message = region.Equals("en-US") ? "You have a Smile group message" : "You have a Smile group message | Vous avez un message de groupe Smile";
                }
                else
                {
                    Message = region.Equals("en-US") ? "You have a Smile message from the community " : "You have a Smile message from the community  | Vous avez un message Smile de la communauté";
                }
            }
            else 
            {
                // Senders who are not residents get the generic new-message text, and role is
                // ignored.
                Message = region.Equals("en-US") ?  "You have a new message" : "You have a new message | Vous avez un nouveau message";
            }
            // The badge is set to 1 here and is not counted from any data.
            BadgeCount = 1;
        }
        /// <summary>
        ///mobile tokens
        ///</summary>
        public List<string> Tokens { get; set; }

        /// <summary>
        ///Gets/Sets the message
        ///</summary>
        public string Message { get; set; }

        /// <summary>
        ///Gets/sets the size of the badge
        ///</summary>
        public int BadgeCount { get; set; }
    }
}
