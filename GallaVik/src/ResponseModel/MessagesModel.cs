/*
 * Message thread data: a status, a base URL and a list of messages, each with its sender, time and
 * attachments. MessagesModel also holds a Result of its own type, so it can carry a second level
 * of the same shape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GallaVik.ResponseModel
{
    public class MessagesModel : INotifyPropertyChanged
    {
        public string Status { get; set; }
        public MessagesModel()
        {
            Messages = new List<MessageModel>();
        }

        public List<MessageModel> Messages { get; set; }
        /// <summary>
        /// Result is not initialized, so code reading Result.Messages must handle a null Result.
        /// </summary>
        public MessagesModel Result { get; set; }
        public string BaseUrl { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class MessageModel
    {
        public MessageModel()
        {
            CommincationUser = new CommincationUserModel();
            Attachments = new List<AttachmentsModel>();
            // IsApproved starts true, so a message whose data never sets it counts as approved.
            IsApproved = true;
        }
        public bool IsApproved { get; set; }
        public bool IsEnterpriseMessage { get; set; }

        public int MessageId { get; set; }
        public string Message { get; set; }
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Formats TimeStamp on a 12-hour clock with two-digit hours and the culture's AM/PM
        /// designator, so 14:05 reads as 02:05 PM.
        /// </summary>
        public string MessageTime => TimeStamp.ToString("hh:mm tt");
        public string Attachment { get; set; }
        public string Day { get; set; }
        public string HeaderDateFormat { get; set; }
        public int ResidentId { get; set; }
        public CommincationUserModel CommincationUser { get; set; }
        public List<AttachmentsModel> Attachments { get; set; }
    }

    public class CommincationUserModel
    {
        public int UserId { get; set; }
        public string Name { get; set; }
        public string ProfilePath { get; set; }
        public string AbsoluteProfilePath { get; set; }
        public int Role { get; set; }
        public string Title { get; set; }
        public string AboutMe { get; set; }
    }

    public class AttachmentsModel
    {
        public int Id { get; set; }
        public int CuffId { get; set; }
        public string Attachment { get; set; }
        /// <summary>
        /// Joins a fixed base address, a slash and Attachment, and is recomputed on each read. A
        /// null Attachment leaves only the base part.
        /// </summary>
        public string AttachmentPath => $"{"https://smile.example/Attachments/"}/{Attachment}";
    }

}
