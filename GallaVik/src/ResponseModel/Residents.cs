/*
 * Resident directory entries and the device-token record they share with other models. Residents
 * holds contact, profile and user-existence data plus display styling. GetMobileTokens is one
 * device's push token with its type, timestamps and active flag.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace GallaVik.ResponseModel
{
    public class Residents
    {
        public Residents()
        {
            // No unread message and a plain font are set explicitly. NameFontAttribute is left at
            // its default, which is also FontAttributes.None.
            HasUnreadMessage = false;
            FontAttribute = FontAttributes.None;
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// MobileTokens is not initialized and may be null.
        /// </summary>
        public List<GetMobileTokens> MobileTokens { get; set; }
        public bool IsFamilyUserExists { get; set; } = false;
        public bool IsResidentUserExists { get; set; } = false;
        public bool HasUnreadMessage { get; set; }
        public FontAttributes FontAttribute { get; set; }
        public string URL { get; set; }
        public string PhoneNumber { get; set; }
        public string ProfilePath { get; set; }
        /// <summary>
        /// ProfilePath and FullProfilePath are separate, and nothing here derives one from the
        /// other.
        /// </summary>
        public string FullProfilePath { get; set; }
        public string AboutMe { get; set; }
        public FontAttributes NameFontAttribute { get; set; }
    }

    public class GetMobileTokens
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string DeviceType { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public System.DateTime ModifiedDate { get; set; }
        public string Token { get; set; }
        public bool IsActive { get; set; }
    }
}
