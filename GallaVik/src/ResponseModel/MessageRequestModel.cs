/*
 * A message from a user to a resident, with any attachment carried as raw bytes.
 */
namespace GallaVik.ResponseModel
{
    public class MessageRequestModel
    {
        public int UserId { get; set; }
        public int ResidentId { get; set; }
        public string MessageContent  { get; set; }
        public byte[] AttachmentByteData { get; set; }
    }
}
