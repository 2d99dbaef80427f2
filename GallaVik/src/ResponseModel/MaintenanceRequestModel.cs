/*
 * Fields sent to create or update a maintenance request: resident, location and issue ids, plus
 * the active flag, a comment and a status.
 */
namespace GallaVik.ResponseModel
{
    public class MaintenanceRequestModel
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public int MaintenanceLocationId { get; set; }
        public int MaintenanceIssueId { get; set; }
        public bool IsActive { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
    }
}
