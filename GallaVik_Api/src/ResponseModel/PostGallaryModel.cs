/*
 * Carries a gallery upload request: resident, user, division and facility ids, a title, and either
 * one file with its extension and name or several FileInput entries in Files.
 */
using System.Collections.Generic;



namespace GallaVik_Api.ResponseModel
{
  /// <summary>
  /// Post Gallery Model API
  /// </summary>
    public class PostGallaryModel
    {
        /// <summary>
        /// Set Intial values 
        /// </summary>
        public PostGallaryModel()
        {
            // Files starts as an empty list, not null, so callers can add to it right away.
            Files = new List<FileInput>();
        }
       
        //get/set Resident Id
        public int ResidentId { get; set; }
        public int UserId { get; set; }


        public string File { get; set; }
        public string Title { get; set; }
        public string Extension { get; set; }
        public string FileName { get; set; }
        public int DivisionId { get; set; }
        public int FacilityId { get; set; }

        public List<FileInput> Files { get; set; }
    }

    /// <summary>
    /// Holds one file and its extension within a multi-file upload.
    /// </summary>
    public class FileInput
    {
        public string File { get; set; }
        public string Extension { get; set; }
    }
}
