/*
 * Body for posting a message from one user to one resident or to several selected residents. It
 * carries a single attachment string with its extension as well as a list of files.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class MessagePostResquestModel
    {
        public int UserId { get; set; }
        public string MessageContent { get; set; }
        public int ResidentId { get; set; }
        /// <summary>
        /// SelectedResidents and Files are not initialized, so they stay null unless set.
        /// </summary>
        public int[] SelectedResidents { get; set; }
        public string Attachement { get; set; }
        public string FileExtension { get; set; }
        public int RoleId { get; set; }
        public int ModuleId { get; set; }
        public string ModuleKey { get; set; }
        public List<FileInput> Files { get; set; }
    }
}
