/*
 * Gallery data. SmileGalleryModel serves both as a reply, with a status, base URL and nested item
 * lists, and as a single item, with id, title, image, height and attachment fields.
 * SmileGalleryBindableModel holds three image and title pairs in one object.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class SmileGalleryModel
    {
        /// <summary>
        /// Result and SmileGallery are public fields, not properties, and get lists both from their
        /// initializers and again in the constructor. Their items are the same type, so nesting can
        /// go to any depth.
        /// </summary>
        public List<SmileGalleryModel> Result = new List<SmileGalleryModel>();
        public List<SmileGalleryModel> SmileGallery = new List<SmileGalleryModel>();
        public SmileGalleryModel()
        {
            SmileGallery = new List<SmileGalleryModel>();
            Result = new List<SmileGalleryModel>();
        }
        public string BaseUrl { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string ImageFile { get; set; }
        public double ImgHeight { get; set; }
        public string Status { get; set; }
        public string AttachmentPath { get; set; }
        public string Attachment { get; set; }
        public object File { get; set; }
        public object FileName { get; set; }
        public int DivisionId { get; set; }
        /// <summary>
        /// File, FileName, Extension and Errors are typed object, so this class fixes no shape for
        /// them.
        /// </summary>
        public object Extension { get; set; }
        public object Errors { get; set; }
    }

    public class SmileGalleryBindableModel
    {
        /// <summary>
        /// Image1 to Image3 and their titles are independent, and any unset pair stays null.
        /// </summary>
        public string Image1 { get; set; }
        public string Image1Title { get; set; }

        public string Image2 { get; set; }
        public string Image2Title { get; set; }
        public string Image3 { get; set; }
        public string Image3Title { get; set; }
    }
}
