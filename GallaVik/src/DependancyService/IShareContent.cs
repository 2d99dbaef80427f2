/*
 * Platform contract that hands a text string to the platform's share feature.
 */
namespace GallaVik.DependancyService
{
    public interface IShareContent
    {
        void ShareString(string content);
    }
}
