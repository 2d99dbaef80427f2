/*
 * Describes a memorable moment for display, with its attachment, title, expiry, status and colour,
 * plus a nested list of further moments. AttachmentPath builds a full image address from the
 * gallery base url, and ImgHeight sizes each image from the screen width.
 */
using GallaVik.Helpers;
using System;
using System.Collections.Generic;
using Color = Microsoft.Maui.Graphics.Color;

namespace GallaVik.Model
{
    public class MemorableMomentModel
    {
        public MemorableMomentModel()
        {
            // Starts empty, so the nested list is never null on a new instance.
            MemorableMoments = new List<MemorableMomentModel>();
        }

        public string BaseUrl { get; set; }
        public int Id { get; set; }
        public string Attachment { get; set; }
        public string Title { get; set; }
        public DateTime ExpiryDate { get; set; }
        public bool IsChecked { get; set; }
        public string AudioIcon { get; set; }
        public int FacilityId { get; set; }
        public bool IsActive { get; set; }
        public string ImageFile { get; set; }
        public Color Color { get; set; }
        public string Name { get; set; }
        public string CreatedDate { get; set; }
        public string Status { get; set; }
        public bool ShowExpiryDate { get; set; }
        public string AttachmentPath
        {
            get
            {
                // Attachment takes priority over Name: with Attachment "a.jpg" the result is the
                // gallery url, a slash, then "a.jpg". If both are null or empty, an empty string
                // is returned.
                if (!string.IsNullOrEmpty(Attachment))
                    return string.Format("{0}/{1}", DomainUrl.GallaryImageUrl(), Attachment);
                else if (!string.IsNullOrEmpty(Name))
                    return string.Format("{0}/{1}", DomainUrl.GallaryImageUrl(), Name);
                return string.Empty;
            }
        }

        public double ImgHeight
        {
            get
            {
                // A third of the screen width, so a width of 360 gives 120.
                return App.ScreenWidth / 3;
            }
        }

        public List<MemorableMomentModel> MemorableMoments { get; set; }
    }
}
