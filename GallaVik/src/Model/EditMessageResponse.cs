/*
 * Holds a single text message for an edit reply.
 */
namespace GallaVik.Model
{
    public class EditMessageResponse
    {
        public string Message { get; set; }
    }
}
