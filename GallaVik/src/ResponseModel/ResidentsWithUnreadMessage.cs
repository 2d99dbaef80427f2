/*
 * A resident with unread messages: name, last contact, profile path, unread count and device
 * tokens, with the tokens not initialized.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class ResidentsWithUnreadMessage
    {
        public int ResidentId { get; set; }
        public string Name { get; set; }
        public string LastContact { get; set; }
        public string ProfilePath { get; set; }
        public int UnReadMessages { get; set; }

        public List<GetMobileTokens> MobileTokens { get; set; }
    }
}
