/*
 * Chooses which camera, rear or front, a media capture uses.
 */
namespace SyroNex.MediaPlugin
{
    public enum CameraDevice
    {
        Rear,
        Front
    }
}
