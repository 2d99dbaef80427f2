/*
 * Base for pick and capture requests, holding their shared modal presentation style.
 */
namespace SyroNex.MediaPlugin
{
    public abstract class MediaRequest
    {
        protected MediaRequest()
        {
        }

        public MediaPickerModalPresentationStyle ModalPresentationStyle { get; set; }
    }
}
