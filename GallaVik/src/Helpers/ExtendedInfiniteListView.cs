/*
 * A flow list view with two bindable commands. LoadMoreCommand runs when the last item of
 * ItemsSource appears, so more data can be fetched while scrolling. ItemClickCommand runs with the
 * tapped item, after which the selection is cleared. Both constructors attach the same two event
 * handlers.
 */
using System.Collections;
using System.Windows.Input;
using  DLToolkit.Maui.Controls;
using Microsoft.Maui.Controls;

namespace GallaVik.Helpers
{
    public class ExtendedInfiniteListView : DLToolkit.Maui.Controls.FlowListView.FlowListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create("LoadMoreCommandProperty",
                  typeof(ICommand),
                  typeof(ExtendedInfiniteListView),
                  null, BindingMode.OneWay, null, null, null, null, null);

        public static readonly BindableProperty ItemClickCommandProperty =
            BindableProperty.Create("ItemClickCommandProperty",
                  typeof(ICommand),
                  typeof(ExtendedInfiniteListView),
                  null, BindingMode.OneWay, null, null, null, null, null);

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        public ICommand ItemClickCommand
        {
            get => (ICommand)GetValue(ItemClickCommandProperty);
            set => SetValue(ItemClickCommandProperty, value);
        }

        public ExtendedInfiniteListView()
        {
            this.ItemAppearing += this.InfiniteListView_ItemAppearing;
            this.ItemTapped += this.InfiniteListView_OnItemTapped;
        }

        public ExtendedInfiniteListView(ListViewCachingStrategy cachingStrategy)
            : base(cachingStrategy)
        {
            this.ItemAppearing += this.InfiniteListView_ItemAppearing;
            this.ItemTapped += this.InfiniteListView_OnItemTapped;
        }

        private void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Only an ItemsSource that implements IList is checked; any other source never
            // triggers LoadMoreCommand.
            IList items = this.ItemsSource as IList;

            // The appearing item is compared with the last element by reference. With ten items,
            // only items[9] appearing can fire the command.
            if (items != null && e.Item == items[items.Count - 1])
            {
                // The command runs each time the last item appears and CanExecute(null) allows it,
                // so the command's own CanExecute decides whether loads may repeat.
                if (this.LoadMoreCommand != null && this.LoadMoreCommand.CanExecute(null))
                {
                    this.LoadMoreCommand.Execute(null);
                }
            }
        }

        private void InfiniteListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // CanExecute receives the event args, while Execute below receives only the tapped
            // item.
            if (e.Item != null && this.ItemClickCommand != null && this.ItemClickCommand.CanExecute(e))
            {
                this.ItemClickCommand.Execute(e.Item);
                // Clearing SelectedItem removes the selection after each tap the command handled.
                this.SelectedItem = null;
            }
        }
    }
}
