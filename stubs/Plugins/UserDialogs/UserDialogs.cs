// Stand-in for Controls.UserDialogs.Maui: the loading hud is kept as state the device shows;
// alerts, confirms and action sheets are asked on the device through the page's dialogs; toasts are listed.
namespace Controls.UserDialogs.Maui
{
    public enum MaskType { Black, Clear, Gradient, None }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string icon = null) { Text = text; Action = action; }
        public string Text { get; }
        public Action Action { get; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public List<ActionSheetOption> Options { get; } = new();
        public ActionSheetConfig SetTitle(string title) { Title = title; return this; }
        public ActionSheetConfig Add(string text, Action action = null, string icon = null) { Options.Add(new ActionSheetOption(text, action, icon)); return this; }
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideHud();
        IDisposable Alert(string message, string title = null, string okText = null, string icon = null, Action action = null);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        IDisposable ActionSheet(ActionSheetConfig config);
        IDisposable ShowToast(string message);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        // What the device shows: the hud's text while loading (null when hidden), and every toast in order.
        public static string Loading { get; private set; }
        public static List<string> Toasts { get; } = new();

        /// <summary>
        /// Only the text is stored and the mask type is ignored here, whereas the library draws a
        /// native loading overlay using that mask.
        /// </summary>
        public void ShowLoading(string title = null, MaskType? maskType = null) => Loading = title ?? "Loading";

        public void HideHud() => Loading = null;

        public IDisposable Alert(string message, string title = null, string okText = null, string icon = null, Action action = null)
        {
            Show(title, message, okText ?? "OK", action);
            return new Done();
        }

        public async Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            return await (await Plugins.Device.PageAsync()).DisplayAlertAsync(config.Title, config.Message, config.OkText, config.CancelText);
        }

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            Pick(config);
            return new Done();
        }

        public IDisposable ShowToast(string message)
        {
            // The toast is only recorded here; the library shows a brief on-screen message
            // instead.
            Toasts.Add(message);
            return new Done();
        }

        static async void Show(string title, string message, string ok, Action then)
        {
            await (await Plugins.Device.PageAsync()).DisplayAlertAsync(title, message, ok);
            then?.Invoke();
        }

        static async void Pick(ActionSheetConfig config)
        {
            var chosen = await (await Plugins.Device.PageAsync()).DisplayActionSheetAsync(config.Title, "Cancel", null, config.Options.Select(o => o.Text).ToArray());
            config.Options.FirstOrDefault(o => o.Text == chosen)?.Action?.Invoke();
        }

        /// <summary>
        /// Dispose does nothing here, while the handles the library returns dismiss their dialog.
        /// </summary>
        class Done : IDisposable { public void Dispose() { } }
    }
}
