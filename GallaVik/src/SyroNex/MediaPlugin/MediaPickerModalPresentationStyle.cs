/*
 * Chooses how a media picker is presented modally: full screen or over full screen.
 */
namespace SyroNex.MediaPlugin
{
    public enum MediaPickerModalPresentationStyle
    {
        FullScreen,
        OverFullScreen
    }
}
