/*
 * One record with an id, a name and a title.
 */
namespace GallaVik.ResponseModel
{
    public class MEMORABLEMOMENT
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
    }
}
