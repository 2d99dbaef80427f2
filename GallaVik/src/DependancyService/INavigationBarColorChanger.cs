/*
 * Platform contract that sets the navigation bar's color from a color string.
 */
namespace GallaVik.DependancyService
{
    public interface INavigationBarColorChanger
    {
        void changeColor(string color);
    }
}
