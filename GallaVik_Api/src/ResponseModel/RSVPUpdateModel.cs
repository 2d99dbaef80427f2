/*
 * Pairs a status string with the Rsvp records returned by an RSVP update.
 */
using System.Collections.Generic;

namespace GallaVik_Api.ResponseModel
{
    public class RSVPUpdateModel
    {
        public string Status { get; set; }

        public List<Rsvp> rsvps { get; set; }
    }
}
