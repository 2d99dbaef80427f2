/*
 * A Label subclass that adds no members or behavior of its own.
 */
namespace GallaVik.CustomeRenders
{
    public class HtmlFormattedLabel : Label
    {
        public HtmlFormattedLabel() : base()
        {
        }
    }
}
