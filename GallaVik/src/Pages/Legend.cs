/*
 * Pairs a color string with a description string, both freely settable.
 */
namespace GallaVik.Pages
{
    public class Legend
    {
        public string Color { get; set; }
        public string Description { get; set; }
    }
}
