/*
 * A Grid subclass that adds no members or behavior of its own.
 */
namespace GallaVik.CustomeRenders
{
    public class CustomGrid : Grid
    {
        public CustomGrid()
        {
        }
    }
}
