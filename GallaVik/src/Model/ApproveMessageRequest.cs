/*
 * Carries the message, resident and module key for an approval.
 */
namespace GallaVik.Model
{
    public class ApproveMessageRequest
    {
        public int MessageId { get; set; }
        public int ResidentId { get; set; }
        public string ModuleKey { get; set; }
    }
}
