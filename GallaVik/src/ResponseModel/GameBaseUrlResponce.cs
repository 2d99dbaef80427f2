/*
 * Holds a name, a url and an image url, all under lower-case property names.
 */
namespace GallaVik.ResponseModel
{
    public class GameBaseUrlResponce
    {
        public string name { get; set; }

        public string url { get; set; }

        public string imgurl { get; set; }
    }
}
