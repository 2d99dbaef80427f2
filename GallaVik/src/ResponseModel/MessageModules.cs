/*
 * A message module with its id, name and abbreviation.
 */
namespace GallaVik.ResponseModel
{
    public class MessageModules
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }
}
