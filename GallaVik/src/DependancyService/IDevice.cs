/*
 * Platform contract that returns an identifier string for the current device.
 */
namespace GallaVik.DependancyService
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
