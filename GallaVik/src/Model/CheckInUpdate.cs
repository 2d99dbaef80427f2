/*
 * Models one activity check-in submission: the activity, a time and comments kept as plain
 * strings, no-attendance and cancel flags, and two resident lists. Parent residents sit directly
 * on the update, while shared residents are grouped per division, each group with its own
 * engagement-level flag.
 */
using System.Collections.Generic;

namespace GallaVik.Model
{
    public class CheckInUpdate
    {
        /// <summary>
        /// Both lists start empty, so callers can add residents without null checks.
        /// </summary>
        public CheckInUpdate()
        {
            ParentResidents = new List<ParentActivityCheckIn>();
            SharedResidents = new List<SharedActivityCheckIn>();
        }

        public int ActivityId { get; set; }
        public bool IsEngagementLevelEnabled { get; set; }
        public List<ParentActivityCheckIn> ParentResidents { get; set; }
        public List<SharedActivityCheckIn> SharedResidents { get; set; }
        public string CheckInTime { get; set; }
        public string Comments { get; set; }
        public bool NoAttendance { get; set; }
        public bool CancelCheckin { get; set; }
    }

    public class ParentActivityCheckIn
    {
        public int ResidentId { get; set; }
        /// <summary>
        /// Nullable, so a resident can be recorded with no engagement level.
        /// </summary>
        public int? LevelId { get; set; }
        public string Name { get; set; }
    }

    public class SharedActivityCheckIn
    {
        public string Name { get; set; }
        public int DivisionId { get; set; }
        public bool IsEngagementLevelEnabled { get; set; }
        /// <summary>
        /// Not initialised here, unlike the lists on CheckInUpdate, so it stays null until
        /// assigned.
        /// </summary>
        public List<ParentActivityCheckIn> SharedResidents { get; set; }
    }
}
