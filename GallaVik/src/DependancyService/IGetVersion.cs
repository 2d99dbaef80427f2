/*
 * Platform contract reporting the device version plus the app's version and build numbers.
 */
namespace GallaVik.DependancyService
{
    public interface IGetVersion
    {
        string GetDeviceVersion();
        string GetVersionNumber();
        string GetBuildNumber();        
    }
}
