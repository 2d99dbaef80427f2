// Stand-in for PanCardView's CardsView: shows the item at SelectedIndex through ItemTemplate; swiping sets SelectedIndex.
using System.Collections;

namespace PanCardView
{
    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView), null, propertyChanged: (b, o, n) => ((CardsView)b).Show());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), null, propertyChanged: (b, o, n) => ((CardsView)b).Show());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CardsView)b).Show());

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        void Show()
        {
            // Only the selected card is ever built, and it is built afresh on each change; there
            // is no pan gesture, unlike PanCardView, where swiping moves between cards that are
            // kept ready beside the current one.
            if (ItemsSource == null || ItemTemplate == null || SelectedIndex < 0 || SelectedIndex >= ItemsSource.Count)
            {
                Content = null;
                return;
            }
            var card = (View)ItemTemplate.CreateContent();
            card.BindingContext = ItemsSource[SelectedIndex];
            Content = card;
        }
    }
}
