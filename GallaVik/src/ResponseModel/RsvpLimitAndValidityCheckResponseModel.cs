/*
 * Result of an RSVP limit check: a validity flag and a message.
 */
namespace GallaVik.ResponseModel
{
    public class RsvpLimitAndValidityCheckResponseModel
    {
        public bool IsValid { get; set; }
        public string Message { get; set; }
    }
}
