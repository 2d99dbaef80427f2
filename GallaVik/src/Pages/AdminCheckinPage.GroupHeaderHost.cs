/*
 * Builds a list cell that shows one item's Key value as centred black text. LoadDataTemplate
 * creates a ViewCell and a Label, binds the label's Text to the item's Key property, sets its
 * layout and colour, and returns the cell as the template content.
 */
using System;using System.Collections;using System.Collections.Generic;using System.Linq;using System.Runtime.CompilerServices;using System.ComponentModel;using Microsoft.Maui;using Microsoft.Maui.Controls;using Microsoft.Maui.Controls.Compatibility;using Microsoft.Maui.Controls.Xaml;namespace GallaVik.Pages {
    public partial class AdminCheckinPage : global::Microsoft.Maui.Controls.ContentPage, global::System.ComponentModel.INotifyPropertyChanged {
        
        private sealed class DataTemplateHost {
            /// <summary>
            /// Creates a new cell and label on every call, so each row gets its own view instances
            /// instead of sharing one.
            /// </summary>
            internal object LoadDataTemplate() {
                var keyLabel = new global::Microsoft.Maui.Controls.Label();
                var cell = new global::Microsoft.Maui.Controls.ViewCell();
                // Gives the cell its own name scope, so names inside the template resolve per cell
                // rather than in the page's scope.
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(cell, new global::Microsoft.Maui.Controls.Internals.NameScope());
                var keyBinding = new global::Microsoft.Maui.Controls.Xaml.BindingExtension() { Path = "Key" };
                // Converts the binding markup extension into a BindingBase with no service
                // provider. At runtime, Key is read from each row's binding context.
                var keyBindingBase = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)keyBinding).ProvideValue(null);
                keyLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, keyBindingBase);
                global::Microsoft.Maui.Controls.Grid.SetColumn(keyLabel, 1);
                global::Microsoft.Maui.Controls.Grid.SetRow(keyLabel, 0);
                // Centres the label horizontally and vertically within the cell and centres its
                // text vertically.
                keyLabel.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand;
                keyLabel.VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                keyLabel.VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand;
                keyLabel.TextColor = global::Microsoft.Maui.Graphics.Colors.Black;
                cell.View = keyLabel;
                return cell;
            }
        }
    }
}
