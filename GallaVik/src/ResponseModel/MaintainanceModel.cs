/*
 * One maintenance request as returned for display: its issue, location, resident, comment and
 * status, with the dates kept as text.
 */
using System;

namespace GallaVik.ResponseModel
{
    public class MaintainanceModel
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public int MaintenanceLocationId { get; set; }
        public int MaintenanceIssueId { get; set; }
        public bool IsActive { get; set; }
        public string Status { get; set; }
        public string IssueDescription { get; set; }
        public string Location { get; set; }
        public string ResidentName { get; set; }
        public string Comment { get; set; }
        public string DivisionName { get; set; }
        public string CreatedDate { get; set; }
        public string UpdatedDate { get; set; }
        public bool ShowComment { get; set; }
        public string IssueDescriptionFormatted { get; set; }
        public string Color { get; set; }
        public string ImgSrc { get; set; }
        /// <summary>
        /// Prefers UpdatedDate and falls back to CreatedDate when UpdatedDate is null or empty. It
        /// parses with the current culture on every read, so a null CreatedDate yields
        /// DateTime.MinValue and unparsable text throws FormatException.
        /// </summary>
        public DateTime FormattedUpdatedDate
        {
            get { return string.IsNullOrEmpty(UpdatedDate) ? Convert.ToDateTime(CreatedDate) : Convert.ToDateTime(UpdatedDate); }
        }
    }
}
