// Stands in for the web server's message table, in the minimal shape the unread counts need (Endpoints/Counts.cs).
// The messaging endpoints own this list; if they define a fuller Message, keep theirs (with these fields) and drop this file.
namespace SmileServer
{
    public partial class Store
    {
        public List<Message> Messages { get; set; } = new();
    }

    public class Message
    {
        public int Id { get; set; }
        /// <summary>F2C=1, R2C=2, R2R=3 (MessageModules).</summary>
        public int ModuleId { get; set; }
        /// <summary>The resident whose thread this is.</summary>
        public int ResidentId { get; set; }
        public int FromUserId { get; set; }
        public int ToUserId { get; set; }
        /// <summary>Resident group of a group message, else 0.</summary>
        public int GroupId { get; set; }
        public string Text { get; set; }
        public DateTime CreatedOn { get; set; }
        /// <summary>Users who have read it (a message is unread for anyone not in here).</summary>
        public List<int> ReadBy { get; set; } = new();
        public bool IsApproved { get; set; } = true;
        public bool IsDeleted { get; set; }
    }
}
