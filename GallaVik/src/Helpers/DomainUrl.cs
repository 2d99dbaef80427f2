/*
 * Builds base URLs for image and attachment requests by appending path segments to the base URL
 * stored in preferences. When GetIsSunrise is true, some methods put the CDN URL, Base64-encoded
 * from its UTF-8 bytes, into the resize path, and Attachment returns the CDN URL itself. Otherwise
 * a fixed encoded segment or the plain Attachments path is used. Sizes are passed in, fixed, or
 * taken from App.ScreenWidth. Every result except the bare CDN URL ends with a slash.
 */
using System;
namespace GallaVik.Helpers
{
    public static class DomainUrl
    {
        public static string GallaryImageUrlByHeight(string dimension) 
        {
            if (GallaVikPreferences.GetIsSunrise()) 
            {
                string CDNstirng = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GallaVikPreferences.GetCDNUrl()));
                // The one dimension fills both size segments, so "300" gives base + "resizeImage/"
                // + encoded CDN URL + "/300/300/".
                return GallaVikPreferences.GetBaseUrl() + "resizeImage/" + CDNstirng + "/"+dimension+"/"+dimension+"/";

            }
            else 
            {
                return GallaVikPreferences.GetBaseUrl() + "resizeImage/QXR0YWNobWVudHM=/"+dimension+"/"+dimension+"/";
            }
        }

        public static string GallaryImageUrl() 
        {
            // This method ignores GetIsSunrise and always uses the fixed segment with an 80 by 80
            // size, exactly as MemorableImageUrl does.
            return GallaVikPreferences.GetBaseUrl() + "resizeImage/QXR0YWNobWVudHM=/80/80/";
        }

        public static string MemorableImageUrl()
        {
            return GallaVikPreferences.GetBaseUrl() + "resizeImage/QXR0YWNobWVudHM=/80/80/";
        }

        public static string ReducedAttachment()
        {
            if(GallaVikPreferences.GetIsSunrise()) 
            {
                string CDNstirng = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GallaVikPreferences.GetCDNUrl()));
                // The two size segments here differ (180 then 200). In the other branch the plain
                // Attachments path is returned with no resizing.
                return GallaVikPreferences.GetBaseUrl() + "resizeImage/" + CDNstirng+ "/180/200/";
            }
            return GallaVikPreferences.GetBaseUrl() + "Attachments/";
        }

        public static string Attachment()
        {
            if (GallaVikPreferences.GetIsSunrise())
            {
                return GallaVikPreferences.GetCDNUrl();
            }
            return GallaVikPreferences.GetBaseUrl() + "Attachments/";
        }

        public static string PreviewImageUrl() 
        {
            if (GallaVikPreferences.GetIsSunrise())
            {
                string CDNstirng = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GallaVikPreferences.GetCDNUrl()));
                // The size follows the screen width, so an App.ScreenWidth of 400 yields
                // ".../400/400/".
                return GallaVikPreferences.GetBaseUrl() + "resizeImage/" + CDNstirng +"/"+ App.ScreenWidth + "/" + App.ScreenWidth + "/";
            }
            else
            {
                return GallaVikPreferences.GetBaseUrl() + "resizeImage/QXR0YWNobWVudHM=/" + App.ScreenWidth + "/" + App.ScreenWidth + "/";
            }
        }

        public static string PreviewImageUrlForPuzzle()
        {
            // Takes 20 off the screen width, so 400 gives ".../380/380/". Unlike PreviewImageUrl,
            // it always uses the fixed segment whatever GetIsSunrise returns.
            return GallaVikPreferences.GetBaseUrl()+"resizeImage/QXR0YWNobWVudHM=/" + (App.ScreenWidth - 20) + "/" + (App.ScreenWidth - 20) + "/";
        }
    }
}
