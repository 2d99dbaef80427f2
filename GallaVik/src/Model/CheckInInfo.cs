/*
 * Per-division flags: checked state, engagement-level switch, and whether it is a parent.
 */
namespace GallaVik.Model
{
    public class CheckInInfo
    {
        public int DivisionId { get; set; }
        public bool IsChecked { get; set; }
        public bool IsEngagementLevelEnabled { get; set; }
        public bool IsParent { get; set; }
    }
}
