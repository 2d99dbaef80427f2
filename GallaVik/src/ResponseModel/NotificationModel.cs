/*
 * Push notification data. NotificationModel carries a region, an unread count and token lists,
 * while NotificationRequestModel builds the outgoing payload and picks its text from the region,
 * the sender kind and the role.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class NotificationModel
    {
        public string Region { get; set; }
        public int UnreadMessagesCount { get; set; }
        public List<GetMobileTokens> MobileTokens { get; set; }
        public List<GetMobileTokens> Tokens { get; set; }
    }

    public class NotificationRequestModel
    {
        public NotificationRequestModel(string region = null, bool isResident = false, string role = null)
        {
            // A null or empty region is treated as en-US.
            if (string.IsNullOrEmpty(region))
                region = "en-US";

            // Tokens starts empty and is not filled by the constructor.
            Tokens = new List<string>();

            // When the sender is not a resident, the generic new-message text is used. When the
            // sender is a resident, the text depends on the role: resident, group, or any other
            // role. Any region other than exactly en-US gets the English text followed by a French
            // one after a vertical bar; for example, region fr-CA with isResident true and role
            // group gives the bilingual group text.
            if (isResident)
            {
                // Role matching is ordinal and case-sensitive, so a role of Resident falls through
                // to the community text.
                if (string.Equals(role, "resident"))
                {
                    Message = region.Equals("en-US") ?
                        $"You have a Smile message from a resident" :
                        $"You have a Smile message from a resident | Vous avez un message Smile d'un habitant";
                }
                else if (string.Equals(role, "group"))
                {
                    Message = region.Equals("en-US") ?
                        $"You have a Smile group message" :
                        $"You have a Smile group message | Vous avez un message de groupe Smile";
                }
                else
                {
                    Message = region.Equals("en-US") ?
                        $"You have a Smile message from the community " :
                        $"You have a Smile message from the community  | Vous avez un message Smile de la communauté";
                }
            }
            else
            {
                Message = region.Equals("en-US") ?
                    "You have a new message" :
                    "You have a new message | Vous avez un nouveau message";
            }

            // BadgeCount is always 1 after construction.
            BadgeCount = 1;
        }

        public List<string> Tokens { get; set; }
        public string Message { get; set; }
        public int BadgeCount { get; set; }
    }

}
