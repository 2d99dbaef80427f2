// Stand-in for DLToolkit's FlowListView: a ListView whose rows hold FlowColumnCount items of FlowItemsSource,
// each shown through FlowColumnTemplate; tapping an item raises FlowItemTapped.
using System.Collections;
using System.Collections.Specialized;

namespace DLToolkit.Maui.Controls.FlowListView
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: (b, o, n) => ((FlowListView)b).Rebuild());
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null);
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null, propertyChanged: (b, o, n) => ((FlowListView)b).Watch(o as IList, n as IList));
        /// <summary>
        /// FlowColumnMinWidth is stored but never read here; the library uses it to fit the number
        /// of columns to the list's width.
        /// </summary>
        public static readonly BindableProperty FlowColumnMinWidthProperty = BindableProperty.Create(nameof(FlowColumnMinWidth), typeof(double), typeof(FlowListView), 50d);

        public FlowListView() : this(ListViewCachingStrategy.RetainElement) { }

        public FlowListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
            ItemTemplate = new DataTemplate(() => new RowCell(this));
        }

        /// <summary>
        /// Empty in this stub; in the library, Init sets the control up at app start.
        /// </summary>
        public static void Init() { }

        public int FlowColumnCount { get => (int)GetValue(FlowColumnCountProperty); set => SetValue(FlowColumnCountProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }
        public IList FlowItemsSource { get => (IList)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public double FlowColumnMinWidth { get => (double)GetValue(FlowColumnMinWidthProperty); set => SetValue(FlowColumnMinWidthProperty, value); }

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        void Watch(IList old, IList now)
        {
            if (old is INotifyCollectionChanged o) o.CollectionChanged -= Changed;
            if (now is INotifyCollectionChanged n) n.CollectionChanged += Changed;
            Rebuild();
        }

        void Changed(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var columns = Math.Max(1, FlowColumnCount);
            ItemsSource = items.Chunk(columns).Select(c => c.ToList()).ToList();
        }

        internal void Tap(object item) => FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, FlowItemsSource?.IndexOf(item) ?? -1));

        class RowCell : ViewCell
        {
            readonly FlowListView list;
            public RowCell(FlowListView list) { this.list = list; }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var row = new HorizontalStackLayout();
                foreach (var item in BindingContext as IEnumerable ?? Array.Empty<object>())
                {
                    var view = list.FlowColumnTemplate?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => list.Tap(item);
                    view.GestureRecognizers.Add(tap);
                    row.Children.Add(view);
                }
                View = row;
            }
        }
    }
}
