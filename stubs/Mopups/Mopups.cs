// Stand-in for the Mopups package: a popup page and a popup stack over the app's window.
// Popups are shown on the window's modal stack, so the device shows the top one and its alerts work.
using Mopups.Pages;

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Services
{
    public class MopupService : Interfaces.IPopupNavigation
    {
        public static Interfaces.IPopupNavigation Instance { get; } = new MopupService();

        static INavigation Navigation => Application.Current.Windows[0].Navigation;

        public IReadOnlyList<PopupPage> PopupStack => Navigation.ModalStack.OfType<PopupPage>().ToList();

        public Task PushAsync(PopupPage page, bool animate = true) => Navigation.PushModalAsync(page, animate);

        public Task PopAsync(bool animate = true) =>
            Navigation.ModalStack.LastOrDefault() is PopupPage ? Navigation.PopModalAsync(animate) : Task.CompletedTask;

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            // Pages above the one removed are taken off and put back, as the stack has no remove-at.
            var above = new Stack<Page>();
            while (Navigation.ModalStack.Count > 0 && Navigation.ModalStack[^1] != page)
            {
                if (!Navigation.ModalStack.Contains(page)) return;
                above.Push(await Navigation.PopModalAsync(false));
            }
            if (Navigation.ModalStack.Count > 0) await Navigation.PopModalAsync(animate);
            while (above.Count > 0) await Navigation.PushModalAsync(above.Pop(), false);
        }
    }
}
