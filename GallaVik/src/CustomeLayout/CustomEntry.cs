/*
 * Entry subclass that adds a bindable CustomFontFamily string, empty by default and two-way;
 * nothing in this class applies it to the rendered font.
 */
using Microsoft.Maui.Controls;

namespace GallaVik.CustomeLayout
{
    public class CustomEntry: Entry
    {
        public CustomEntry()
        {
            
        }

        public static readonly BindableProperty CustomFontFamilyProperty = BindableProperty.Create("CustomFontFamilyProperty", typeof(string), typeof(CustomEntry), 
            string.Empty, BindingMode.TwoWay);

        public string CustomFontFamily
        {
            get { return (string)GetValue(CustomFontFamilyProperty); }
            set { SetValue(CustomFontFamilyProperty, value); }
        }

    }
}
