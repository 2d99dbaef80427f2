/*
 * One resident in a messaging list, with last contact, unread and pending counts, user-existence
 * flags, region and device tokens.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace GallaVik.ResponseModel
{
    public class ResidentByCommunication
    {

        public int ResidentId { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// FontAttribute is a MAUI type, so this model also carries how the list styles the entry.
        /// </summary>
        public FontAttributes FontAttribute { get; set; }
        public string LastContact { get; set; }
        public string ProfilePath { get; set; }
        /// <summary>
        /// UnReadMessages and UnreadMessagesCount are separate fields, and nothing here keeps them
        /// equal.
        /// </summary>
        public int UnReadMessages { get; set; }
        public int UnreadMessagesCount { get; set; }
        public int PendingMessagesCount { get; set; }
        public bool IsResidentUserExists { get; set; }
        public string Region { get; set; }
        public bool IsFamilyUserExists { get; set; }
        /// <summary>
        /// MobileTokens and Tokens are not initialized and may be null.
        /// </summary>
        public List<GetMobileTokens> MobileTokens { get; set; }
        public List<GetMobileTokens> Tokens { get; set; }
    }
}
