/*
 * Holds gallery items, and each item can hold a nested list of further items. It also has a flat
 * model that groups up to three image paths with their titles.
 */
using System.Collections.Generic;

namespace GallaVik_Api.ResponseModel
{
    public class SmileGalleryModel
    {
        /// <summary>
        /// This list is set both here and in the constructor, so each new instance starts with its
        /// own empty list.
        /// </summary>
        public List<SmileGalleryModel> SmileGallery = new List<SmileGalleryModel>();
      
        public SmileGalleryModel()
        {
            SmileGallery = new List<SmileGalleryModel>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string ImageFile { get; set; }
      
        public double ImgHeight { get; set; }
        public string Status { get; set; }
        public string AttachmentPath { get; set; }
        public string Attachment { get; set; }
        /// <summary>
        /// File, FileName, Extension and Errors are typed object, so they accept whatever value
        /// shape is assigned to them.
        /// </summary>
        public object File { get; set; }
        public object FileName { get; set; }
        public int DivisionId { get; set; }
        public object Extension { get; set; }
        public object Errors { get; set; }
    }

    /// <summary>
    /// Flattens up to three gallery images and their titles into one object; slots that are not
    /// filled stay null.
    /// </summary>
    public class SmileGalleryBindableModel
    {
        public string Image1 { get; set; }

        public string Image1Title { get; set; }
        public string Image2 { get; set; }
        public string Image2Title { get; set; }
        public string Image3 { get; set; }
        public string Image3Title { get; set; }
    }
}
