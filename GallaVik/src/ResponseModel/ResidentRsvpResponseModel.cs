/*
 * RSVP reply holding one validity flag.
 */
namespace GallaVik.ResponseModel
{
    public class ResidentRsvpResponseModel
    {
        public bool IsValid { get; set; }
    }
}
