/*
 * A virtual tour point: a name, latitude and longitude as strings, an image URL and an id.
 */
namespace GallaVik.ResponseModel
{
    public class VirtualtourResponce
    {
        public string name { get; set; }
        public string lat { get; set; }
        public string lng { get; set; }
        public string imgurl { get; set; }
        public int Id { get; set; }
    }
}
