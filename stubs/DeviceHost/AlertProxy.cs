// Stands in for the phone's dialog windows: DisplayAlert, DisplayActionSheet and DisplayPromptAsync of every page
// (and so UserDialogs' alerts/confirms/sheets and the pickers' prompts) wait here until the user answers on the device.
using System.Reflection;
using Microsoft.Maui.Controls.Internals;

namespace DeviceHost;

public class AlertProxy : DispatchProxy
{
    public class Dialog
    {
        public string Text;
        public Func<string, bool> Answer;   // false: not an answer to this dialog
    }

    // Open dialogs, oldest first; the device shows and answers the first.
    public static readonly List<Dialog> Pending = new();

    // Replaces the window's internal alert manager (headless nobody subscribes to it) by this proxy.
    public static void Attach(Window window)
    {
        var iface = typeof(Page).Assembly.GetType("Microsoft.Maui.Controls.Platform.IAlertManager", true);
        typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(window, DispatchProxy.Create(iface, typeof(AlertProxy)));
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        switch (args?.Length > 1 ? args[1] : null)
        {
            case AlertArguments x:
                Pending.Add(new Dialog
                {
                    Text = $"[ALERT] {x.Title}: {x.Message}  {(x.Accept == null ? "" : $"1) {x.Accept} | 0) ")}{x.Cancel}",
                    Answer = s =>
                    {
                        if (x.Accept != null && (Same(s, x.Accept) || s == "1")) x.SetResult(true);
                        else if (Same(s, x.Cancel) || s == "0" || (x.Accept == null && s == "1")) x.SetResult(false);
                        else return false;
                        return true;
                    },
                });
                break;
            case ActionSheetArguments x:   // result: the button's text (the cancel text on cancel)
                var options = new[] { x.Destruction }.Concat(x.Buttons ?? []).Append(x.Cancel).Where(o => o != null).ToList();
                Pending.Add(new Dialog
                {
                    Text = $"[SHEET] {x.Title}: " + string.Join(" | ", options.Select((o, i) => $"{i + 1}) {o}")),
                    Answer = s =>
                    {
                        var o = int.TryParse(s, out var n) && n > 0 && n <= options.Count ? options[n - 1] : options.Find(o => Same(o, s));
                        if (o == null) return false;
                        x.SetResult(o);
                        return true;
                    },
                });
                break;
            case PromptArguments x:   // null = cancel
                Pending.Add(new Dialog
                {
                    Text = $"[PROMPT] {x.Title}: {x.Message}  (type the answer{(string.IsNullOrEmpty(x.InitialValue) ? "" : $", initially '{x.InitialValue}'")}; /cancel)",
                    Answer = s => { x.SetResult(s == "/cancel" ? null : s); return true; },
                });
                break;
        }   // Subscribe, Unsubscribe, RequestPageBusy: nothing to do
        return null;
    }

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
}
