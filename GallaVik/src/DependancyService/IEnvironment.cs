using System.Threading.Tasks;


namespace GallaVik.DependancyService
{
    public enum Theme
    {
        /// <summary>
        /// Light is 0, so an unset Theme reads as Light, not as Undefined.
        /// </summary>
        Light,
        Dark,
        Undefined
    }

    public interface IEnvironment
    {
        /// <summary>
        /// Gets the Operating System's Theme
        /// </summary>      
        Theme GetOperatingSystemTheme();

        /// <summary>
        /// Gets the Operating System's Theme Async
        /// </summary>      
        Task<Theme> GetOperatingSystemThemeAsync();
    }
}
