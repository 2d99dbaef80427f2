/*
 * Gallery upload body: resident, user, division and facility ids, a title, and a single file
 * string with its name and extension, plus a list of FileInput entries.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class PostGallaryModel
    {
        public PostGallaryModel()
        {
            // Files starts empty, so entries can be added to it directly.
            Files = new List<FileInput>();
        }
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

    public class FileInput
    {
        public string File { get; set; }
        public string Extension { get; set; }
    }
}
