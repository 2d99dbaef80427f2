/*
 * Carries a response status string alongside a list of message entries.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GallaVik_Api.ResponseModel
{
    public class MessagesModel : INotifyPropertyChanged
    {
        public string Status
        {
            get;
            set;
        }
        public MessagesModel()
        {
            // Starts empty so callers can add entries without a null check, though the public
            // setter can still replace it.
            Messages = new List<MessageModel>();
        }
        public List<MessageModel> Messages
        {
            get;
            set;
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
