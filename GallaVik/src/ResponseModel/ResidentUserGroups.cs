/*
 * A resident user group: owner, member ids, tokens, a link, member and unread counts, and a MAUI
 * font style for display.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace GallaVik.ResponseModel
{
    public class ResidentUserGroups
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsOwner { get; set; }
        public int OwnerId { get; set; }
        /// <summary>
        /// Residents and Tokens are not initialized. MemberCount is stored, not computed from
        /// Residents.
        /// </summary>
        public List<int> Residents { get; set; }
        public List<GetMobileTokens> Tokens { get; set; }
        public string URL { get; set; }
        public int MemberCount { get; set; }
        public int UnreadCount { get; set; }
        public FontAttributes FontAttribute { get; set; }
    }
}
