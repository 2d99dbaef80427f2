using Microsoft.Maui.Controls;
namespace GallaVik.CustomeRenders
{
    /// <summary>
    /// A small menu of strings shown from an anchor view; the chosen string is raised through OnItemSelected.
    /// </summary>
    public class PopupMenu
    {
        public delegate void ItemSelectedEventHandler(string item);

        public event ItemSelectedEventHandler OnItemSelected;

        public List<string> ItemsSource { get; set; }

        public async void ShowPopup(View anchor)
        {
            Element element = anchor;
            while (element != null && element is not Page)
                element = element.Parent;
            var page = element as Page ?? Application.Current.Windows[0].Page;
            var item = await page.DisplayActionSheetAsync(null, AppResource.Cancel, null, ItemsSource.ToArray());
            if (item != null && ItemsSource.Contains(item))
                OnItemSelected?.Invoke(item);
        }
    }
}
