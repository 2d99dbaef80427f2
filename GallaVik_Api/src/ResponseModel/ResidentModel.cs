/*
 * Describes residents for display, with their device tokens held as GetMobileTokens records. The
 * Xamarin.Forms FontAttributes fields carry the text styling, and HasUnreadMessage flags unread
 * state.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GallaVik_Api.ResponseModel
{
    public class Residents
    {
        /// <summary>
        /// A new resident starts with no unread message and plain font. MobileTokens stays null
        /// until it is assigned.
        /// </summary>
        public Residents()
        {
            HasUnreadMessage = false;
            FontAttribute = FontAttributes.None;
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }

        public List<GetMobileTokens> MobileTokens { get; set; }
        public bool IsFamilyUserExists { get; set; }
        public bool IsResidentUserExists { get; set; }
        public bool HasUnreadMessage { get; set; }

        public FontAttributes FontAttribute { get; set; }
        public string URL { get; set; }

        public string PhoneNumber { get; set; } = null;

        public string ProfilePath { get; set; }
        /// <summary>
        /// FullProfilePath is kept apart from ProfilePath and starts null.
        /// </summary>
        public string FullProfilePath { get; set; } = null;
        public string AboutMe { get; set; }
        public FontAttributes NameFontAttribute { get; set; }
    }

    /// <summary>
    /// Holds one registered device token for a user, with its device type, its created and modified
    /// times, and an active flag.
    /// </summary>
    public class GetMobileTokens
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string DeviceType { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string Token { get; set; }
        public bool IsActive { get; set; }
    }
}
