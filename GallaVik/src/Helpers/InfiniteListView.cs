/*
 * Extends ListView so that the final item coming into view runs a bindable LoadMoreCommand. The
 * constructor hooks ItemAppearing, and the handler compares each appearing item with the last
 * entry of ItemsSource.
 */
using System.Collections;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace GallaVik.Helpers
{
    /// <summary>
    /// Asks for more items when the last item scrolls into view.
    /// </summary>
    public class InfiniteListView : ListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteListView), null);

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        public InfiniteListView()
        {
            this.ItemAppearing += this.InfiniteListView_ItemAppearing;
        }

        private void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // With grouping the last item is the last item of the last group.
            IList items = this.ItemsSource as IList;
            // An ItemsSource that is not an IList never triggers loading.
            if (items == null || items.Count == 0)
                return;
            object last = items[items.Count - 1];
            if (this.IsGroupingEnabled && last is IList group)
                last = group.Count > 0 ? group[group.Count - 1] : null;

            // A command whose CanExecute returns false is skipped, which lets its owner block
            // repeated loads.
            if (e.Item == last && this.LoadMoreCommand != null && this.LoadMoreCommand.CanExecute(null))
            {
                this.LoadMoreCommand.Execute(null);
            }
        }
    }
}
