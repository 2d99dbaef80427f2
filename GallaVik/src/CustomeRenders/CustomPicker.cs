/*
 * A Picker subclass that adds no members or behavior of its own.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
namespace GallaVik.CustomeRenders
{
    public class CustomPicker : Picker
    {
        public CustomPicker()
        {
        }
    }
}
