/*
 * Returns the file URI prefix under which Android serves the app's bundled assets.
 */
using GallaVik.DependancyService;

namespace GallaVik.Droid.Depandencies
{
    public class BaseUrl_Android : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
