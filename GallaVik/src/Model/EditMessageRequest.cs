/*
 * Pairs a message id with its replacement content.
 */
namespace GallaVik.Model
{
    public class EditMessageRequest
    {
        public int MessageId { get; set; }
        public string MessageContent { get; set; }
    }
}
