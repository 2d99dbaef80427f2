/*
 * Pick request that adds nothing to the inherited modal presentation style; VideoPickRequest
 * extends it.
 */
namespace SyroNex.MediaPlugin
{
    public class PickRequest : MediaRequest
    {
        public PickRequest()
        {
        }
    }
}
