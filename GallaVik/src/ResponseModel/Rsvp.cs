/*
 * RSVP entries for an activity, and an update reply holding a status and a list of them.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class Rsvp
    {
        public int Id { get; set; }
        public int ActivityId { get; set; }
        public string Name { get; set; }
        public int NumberOfPersons { get; set; }
        public string UserName { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Comments and Comment are separate strings, and neither is copied to the other here.
        /// </summary>
        public string Comments { get; set; }
        public string Comment { get; set; }
    }

    public class RSVPUpdateModel
    {
        public string Status { get; set; }
        /// <summary>
        /// rsvps is not initialized and may be null.
        /// </summary>
        public List<Rsvp> rsvps { get; set; }
    }
}
