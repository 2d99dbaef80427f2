/*
 * Holds a single text message for an approval reply.
 */
namespace GallaVik.Model
{
    public class ApproveMessageResponse
    {
        public string Message { get; set; }
    }
}
