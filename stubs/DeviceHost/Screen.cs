// Stands in for the phone's screen and touch: prints the visible page as text, numbering what can be touched,
// and turns typed commands into the events MAUI's Android handlers would raise (clicks, taps, text, picks, back).
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Controls.UserDialogs.Maui;

namespace DeviceHost;

public class Screen(Window window, UiLoop loop)
{
    record Row(ListView List, int Group, int Index, Cell Cell);   // a ListView row (Group -1: not grouped)
    record Item(ItemsView View, object Data);                      // a CollectionView/CarouselView item
    record Tab(TabbedPage Tabs, Page Child);

    readonly List<object> refs = new();                              // [n] = refs[n - 1], from the last Render
    readonly List<(object Target, string Text)> shown = new();      // everything printed, for "tap <text>"
    readonly HashSet<object> covered = new();                        // tap areas that are their row's touch
    readonly List<(ListView List, Cell Cell)> appearing = new();
    readonly ConditionalWeakTable<Cell, object> appeared = new();
    readonly ConditionalWeakTable<object, View> itemViews = new();
    public int ToastsShown;

    public Page Current => Visible(window.Navigation.ModalStack.LastOrDefault() ?? window.Page);

    public static Page Visible(Page p) => p switch
    {
        FlyoutPage f => f.IsPresented ? f.Flyout : Visible(f.Detail),
        NavigationPage n => Visible(n.CurrentPage),
        TabbedPage t => Visible(t.CurrentPage),
        _ => p,
    };

    #region printing

    public string Render()
    {
        refs.Clear();
        shown.Clear();
        covered.Clear();
        var sb = new StringBuilder();
        var page = Current;
        if (page == null) return "(no page)\n";
        var top = window.Navigation.ModalStack.LastOrDefault();
        var path = string.Join(" > ", Ancestors(page).Reverse().Select(p => p.GetType().Name));
        sb.AppendLine($"== {(top is Mopups.Pages.PopupPage ? "popup " : top != null ? "modal " : "")}{Title(page)}   ({path})");
        if (top is Mopups.Pages.PopupPage) sb.AppendLine($"   over: {Title(Visible(window.Navigation.ModalStack.Reverse().Skip(1).FirstOrDefault() ?? window.Page))}");

        var tools = Ancestors(page).SelectMany(p => p.ToolbarItems).ToList();
        if (tools.Count > 0) sb.AppendLine("toolbar: " + string.Join("  ", tools.Select(t => $"{R(t, t.Text ?? Src(t.IconImageSource))} {t.Text ?? Src(t.IconImageSource)}")));
        if (Ancestors(page).OfType<TabbedPage>().FirstOrDefault() is TabbedPage tp)
            sb.AppendLine("tabs: " + string.Join("  ", tp.Children.Select(c => $"{R(new Tab(tp, c), c.Title)} {c.Title}{(c == tp.CurrentPage ? "*" : "")}")));

        if (page is ContentPage cp && cp.Content != null) Walk(cp.Content, sb, "  ");

        if (UserDialogs.Loading != null) sb.AppendLine($"(loading: {UserDialogs.Loading})");
        for (; ToastsShown < UserDialogs.Toasts.Count; ToastsShown++) sb.AppendLine($"(toast: {UserDialogs.Toasts[ToastsShown]})");
        if (Phone.Instance?.Notification is string n) sb.AppendLine($"(notification: {n})");
        if (AlertProxy.Pending.Count > 0)
            sb.AppendLine(AlertProxy.Pending[0].Text + (AlertProxy.Pending.Count > 1 ? $"   (+{AlertProxy.Pending.Count - 1} more)" : ""));

        // Rows now on screen: raise ItemAppearing once per cell (the app's "last item appeared" loads more).
        foreach (var (list, cell) in appearing.Where(a => !appeared.TryGetValue(a.Cell, out _)).ToList())
        {
            appeared.Add(cell, null);
            loop.Post(() => list.SendCellAppearing(cell));
        }
        appearing.Clear();
        return sb.ToString();
    }

    static IEnumerable<Page> Ancestors(Page p)
    {
        for (; p != null; p = p.Parent as Page) yield return p;
    }

    static string Title(Page p) => string.IsNullOrEmpty(p.Title) ? p.GetType().Name : p.Title;

    string R(object target, string text = null)
    {
        refs.Add(target);
        if (text != null) shown.Add((target, text));
        return $"[{refs.Count}]";
    }

    static readonly System.Text.RegularExpressions.Regex RefMark = new(@"^\[\d+\] ");

    static string Name(Element e) => string.IsNullOrEmpty(e.StyleId) ? "" : " #" + e.StyleId;

    static string Src(ImageSource s) => s switch
    {
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString(),
        null => null,
        _ => s.GetType().Name,
    };

    static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    void Line(StringBuilder sb, string pad, string text, object target = null)
    {
        sb.Append(pad).AppendLine(text.Replace("\r", "").Replace("\n", "\n" + pad + "  "));
        if (target != null) shown.Add((target, RefMark.Replace(text, "")));
    }

    void Walk(Element e, StringBuilder sb, string pad)
    {
        if (e is VisualElement { IsVisible: false }) return;
        var tap = Tappable(e) && !covered.Contains(e);
        switch (e)
        {
            case Button b:
                Line(sb, pad, $"{R(b)} [{b.Text}]{Name(b)}{(b.IsEnabled ? "" : " (disabled)")}", b);
                shown.Add((b, b.Text));
                return;
            case ImageButton ib:
                Line(sb, pad, $"{R(ib)} (image button {Src(ib.Source)}){Name(ib)}", ib);
                return;
            case Entry or Editor or SearchBar:
                var iv = (InputView)e;
                var text = iv is Entry { IsPassword: true } && iv.Text != null ? new string('*', iv.Text.Length) : iv.Text;
                Line(sb, pad, $"{R(iv)} {e.GetType().Name.ToLowerInvariant()}{Name(iv)}: \"{text}\"  ({iv.Placeholder}){(iv.IsEnabled && !iv.IsReadOnly ? "" : " (read-only)")}");
                shown.Add((iv, iv.Placeholder));
                return;
            case Switch sw:
                Line(sb, pad, $"{R(sw)} switch{Name(sw)} {(sw.IsToggled ? "on" : "off")}");
                return;
            case CheckBox cb:
                Line(sb, pad, $"{R(cb)} [{(cb.IsChecked ? "x" : " ")}]{Name(cb)}");
                return;
            case RadioButton rb:
                Line(sb, pad, $"{R(rb)} ({(rb.IsChecked ? "o" : " ")}) {rb.Content}{Name(rb)}", rb);
                return;
            case Picker p:
                Line(sb, pad, $"{R(p)} picker{Name(p)}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")}  {p.Title}");
                if (p.Items.Count > 0) Line(sb, pad + "    ", "options: " + string.Join(" | ", p.Items.Select((o, i) => $"{i}) {o}")));
                return;
            case DatePicker dp:
                Line(sb, pad, $"{R(dp)} date{Name(dp)}: {dp.Date:yyyy-MM-dd}");
                return;
            case TimePicker tpk:
                Line(sb, pad, $"{R(tpk)} time{Name(tpk)}: {tpk.Time:hh\\:mm}");
                return;
            case Label l:
                var s = l.FormattedText?.ToString() ?? l.Text;
                if (string.IsNullOrWhiteSpace(s)) { if (tap) Line(sb, pad, $"{R(l)} (tap){Name(l)}"); return; }
                Line(sb, pad, tap ? $"{R(l)} {s}" : s, l);
                return;
            case Image img:
                if (tap) Line(sb, pad, $"{R(img)} (image {Src(img.Source)}){Name(img)}", img);
                return;
            case ListView lv:
                WalkList(lv, sb, pad);
                return;
            case ItemsView items:
                WalkItems(items, sb, pad);
                return;
            case WebView wv:
                Line(sb, pad, $"(web page: {(wv.Source is UrlWebViewSource u ? u.Url : (wv.Source as HtmlWebViewSource)?.Html?.Length + " chars of html")})");
                return;
            case ActivityIndicator ai:
                if (ai.IsRunning) Line(sb, pad, "(busy)");
                return;
        }

        var children = ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().ToList();
        if (!tap)
        {
            foreach (var c in children) Walk(c, sb, pad);
            return;
        }
        // A tap area: one line if what it holds is plain text, else its contents below it.
        var n = R(e);
        var before = refs.Count;
        var inner = new StringBuilder();
        foreach (var c in children) Walk(c, inner, pad + "    ");
        var body = inner.ToString().Trim();
        if (body.Length == 0 && e is View ev) body = Images(ev);
        if (refs.Count == before && !body.Contains('\n')) Line(sb, pad, $"{n} {(body.Length > 0 ? body : "(tap)")}{Name(e)}", e);
        else sb.Append(pad).AppendLine($"{n} (tap area){Name(e)}").Append(inner);
    }

    void WalkList(ListView lv, StringBuilder sb, string pad)
    {
        if (lv.Header is View h) Walk(h, sb, pad);
        var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
        if (lv.IsGroupingEnabled)
        {
            for (int g = 0; g < cells.Count; g++)
            {
                var group = cells.GetGroup(g);
                Line(sb, pad, $"-- {GroupHeader(group)}");
                for (int i = 0; i < group.Count; i++) WalkRow(new Row(lv, g, i, group[i]), sb, pad);
            }
        }
        else
            for (int i = 0; i < cells.Count; i++) WalkRow(new Row(lv, -1, i, cells[i]), sb, pad);
        if (lv.Footer is View f) Walk(f, sb, pad);
    }

    // A group's header as one line: its header cell's texts (GroupHeaderTemplate), else the group's name.
    string GroupHeader(ITemplatedItemsList<Cell> group)
    {
        switch (group.HeaderContent)
        {
            case TextCell tc: return tc.Text;
            case ViewCell { View: not null } vc:
                var inner = new StringBuilder();
                Walk(vc.View, inner, "");
                return string.Join(" | ", inner.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }
        return group.Name ?? group.BindingContext?.ToString();
    }

    void WalkRow(Row row, StringBuilder sb, string pad)
    {
        // Every row of the list is printed and queued here, with no scrolling, so each row gets
        // ItemAppearing on its first Render and never again. A real ListView raises it only for
        // rows scrolled into view, and again each time a row comes back into view.
        appearing.Add((row.List, row.Cell));
        var n = R(row);
        var before = refs.Count;
        var inner = new StringBuilder();
        switch (row.Cell)
        {
            case TextCell tc:
                Line(inner, pad + "    ", string.IsNullOrEmpty(tc.Detail) ? tc.Text : $"{tc.Text} - {tc.Detail}", row);
                break;
            case SwitchCell sc:
                Line(inner, pad + "    ", $"{sc.Text} {(sc.On ? "on" : "off")}", row);
                break;
            case EntryCell ec:
                Line(inner, pad + "    ", $"{ec.Label}: \"{ec.Text}\" ({ec.Placeholder})", row);
                break;
            case ViewCell vc when vc.View != null:
                var cover = Cover(vc.View);
                if (cover != null) covered.Add(cover);
                Walk(vc.View, inner, pad + "    ");
                break;
        }
        var body = inner.ToString().Trim();
        if (body.Length == 0 && row.Cell is ViewCell { View: not null } pictures) body = Images(pictures.View);
        if (refs.Count == before && !body.Contains('\n')) Line(sb, pad, $"{n} {body}");
        else sb.Append(pad).AppendLine(n).Append(inner);
        foreach (var a in row.Cell.ContextActions)
            Line(sb, pad + "    ", $"{R(a)} action: {a.Text}", a);
        shown.Add((row, body));
    }

    void WalkItems(ItemsView iv, StringBuilder sb, string pad)
    {
        foreach (var item in iv.ItemsSource?.Cast<object>() ?? [])
        {
            // Every item of ItemsSource gets a view here at once, built once per item and kept
            // while the item lives. A real CollectionView builds views only for items in view and
            // recycles them. With IsGrouped set, each group is printed here as one item, whereas
            // MAUI shows the group's items under their headers.
            var view = itemViews.GetValue(item, it =>
            {
                var tpl = iv.ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(it, iv) : iv.ItemTemplate;
                var v = tpl?.CreateContent() as View ?? new Label { Text = it?.ToString() };
                v.BindingContext = it;
                iv.AddLogicalChild(v);   // parent chain: RelativeSource AncestorType, resources
                return v;
            });
            var selected = iv is SelectableItemsView { SelectedItem: var si } && Equals(si, item);
            var cover = Cover(view);
            if (cover != null) covered.Add(cover);
            var n = R(new Item(iv, item));
            var before = refs.Count;
            var inner = new StringBuilder();
            Walk(view, inner, pad + "    ");
            var body = inner.ToString().Trim();
            if (body.Length == 0) body = Images(view);
            if (refs.Count == before && !body.Contains('\n')) Line(sb, pad, $"{n}{(selected ? "*" : "")} {body}");
            else sb.Append(pad).AppendLine(n + (selected ? "*" : "")).Append(inner);
            shown.Add((new Item(iv, item), body));
        }
    }

    // A row that shows only pictures: their sources.
    static string Images(View v) => string.Join(" ", ((IVisualTreeElement)v).GetVisualTreeDescendants().OfType<Image>()
        .Where(i => i.IsVisible && i.Source != null).Select(i => $"(image {Src(i.Source)})"));

    // The tap area that covers a whole row: the row's view, or down a chain of single children.
    static View Cover(View v)
    {
        for (Element e = v; e is View view; )
        {
            if (Tappable(view)) return view;
            var kids = ((IVisualTreeElement)view).GetVisualChildren().OfType<View>().ToList();
            e = kids.Count == 1 ? kids[0] : null;
        }
        return null;
    }

    #endregion

    #region touching

    public const string Help = """
        commands (N = a [number] of the last print, or an x:Name, or the text shown):
          tap N            touch a button, toolbar item, tap area, list row, tab, radio button
          type N text      put text into an entry/editor/search bar
          enter N          press Enter in an entry (Completed) / search in a search bar
          select N         touch a list row (ItemTapped) / select a collection item
          pick N i|text    choose option i (from 0) or by text in a picker; a date yyyy-MM-dd or a time hh:mm
          toggle N         flip a switch or check box
          menu             open/close the flyout menu
          back             the phone's back button
          sleep ms         let the app run for ms
          notification     tap the push notification shown
          screen           print the page again
          quit             stop the phone
          while a dialog is open: its answer (the button text or number; for a prompt any text, /cancel)
        """;

    // Runs one command on the UI thread; returns what the device says back ("" when it just happened, "?? ..." on a mistake).
    public string Do(string line)
    {
        line = line.Trim();
        if (line.Length == 0) return "";
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var cmd = words[0].ToLowerInvariant();
        if (AlertProxy.Pending.Count > 0 && cmd is not ("help" or "screen"))
        {
            var dialog = AlertProxy.Pending[0];
            if (!dialog.Answer(line)) return "?? a dialog is open; answer it: " + dialog.Text;
            AlertProxy.Pending.Remove(dialog);
            return "";
        }
        switch (cmd)
        {
            case "help": return Help;
            case "screen": return "";
            case "menu":
                var flyout = FindFlyout(window.Page);
                if (flyout == null) return "?? no menu on this page";
                flyout.IsPresented = !flyout.IsPresented;
                return "";
            case "back":
                var top = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
                return top.SendBackButtonPressed() ? "" : "(back: nothing to go back to; the app stays)";
        }
        if (words.Length < 2) return $"?? '{cmd}' needs a target; type help";
        var withArg = cmd is "type" or "pick";   // the others take the rest of the line as the target
        var target = Find(withArg ? words[1] : line[(line.IndexOf(' ') + 1)..].Trim(), out var why);
        if (target == null) return why;
        var arg = words.Length > 2 ? words[2] : "";
        return cmd switch
        {
            "tap" => Tap(target),
            "select" => Select(target),
            "type" => Type(target, arg),
            "enter" => Enter(target),
            "pick" => Pick(target, arg),
            "toggle" => Toggle(target),
            _ => $"?? unknown command '{cmd}'; type help",
        };
    }

    static FlyoutPage FindFlyout(Page p) => p switch
    {
        FlyoutPage f => f,
        NavigationPage n => FindFlyout(n.CurrentPage),
        TabbedPage t => FindFlyout(t.CurrentPage),
        _ => null,
    };

    object Find(string key, out string why)
    {
        why = null;
        if (int.TryParse(key, out var n))
        {
            if (n >= 1 && n <= refs.Count) return refs[n - 1];
            why = $"?? no [{n}] on the screen";
            return null;
        }
        if (Current?.FindByName<object>(key) is Element named) return named;
        var exact = shown.Where(s => string.Equals(s.Text?.Trim(), key, StringComparison.OrdinalIgnoreCase)).Select(s => s.Target).Distinct().ToList();
        var found = exact.Count > 0 ? exact : shown.Where(s => s.Text?.Contains(key, StringComparison.OrdinalIgnoreCase) == true).Select(s => s.Target).Distinct().ToList();
        found = found.Where(f => !found.Any(o => o != f && Holds(o, f))).ToList();   // a label in a row or tap area: the row/area
        if (found.Count == 1) return found[0];
        why = found.Count == 0 ? $"?? nothing called '{key}' on the screen" : $"?? '{key}' is ambiguous ({found.Count} matches); use a number";
        return null;
    }

    string Tap(object t)
    {
        switch (t)
        {
            case Button b:
                if (!b.IsEnabled) return "?? the button is disabled";
                b.SendClicked();
                return "";
            case ImageButton ib:
                if (!ib.IsEnabled) return "?? the button is disabled";
                ib.SendClicked();
                return "";
            case MenuItem m:   // toolbar items and cell actions
                ((IMenuItemController)m).Activate();
                return "";
            case Tab tab:
                tab.Tabs.CurrentPage = tab.Child;
                return "";
            case RadioButton rb:
                rb.IsChecked = true;
                return "";
            case Switch or CheckBox:
                return Toggle(t);
            case InputView:
                // Touching a field here only replies and raises no Focused event, unlike Android,
                // where the touch focuses the entry.
                return "(the keyboard is up: type N text)";
            case Row or Item:
                return Select(t);
            case View v:
                for (Element e = v; e != null && e is not (Cell or ItemsView); e = e.Parent)
                    if (e is View tv && Tappable(tv)) return TapView(tv);
                var row = shown.Select(s => s.Target).OfType<Row>().FirstOrDefault(r => IsIn(v, r.Cell));
                return row != null ? Select(row) : "?? nothing happens when that is touched";
        }
        return "?? that can't be tapped";
    }

    bool Holds(object outer, object inner) => inner is Element e && outer switch
    {
        Row r => IsIn(e, r.Cell),
        Item i => itemViews.TryGetValue(i.Data, out var v) && IsIn(e, v),
        Element o => IsIn(e.Parent, o),
        _ => false,
    };

    static bool IsIn(Element e, Element container)
    {
        for (; e != null; e = e.Parent) if (e == container) return true;
        return false;
    }

    static string Select(object t)
    {
        switch (t)
        {
            case Row r:
                var cover = r.Cell is ViewCell vc ? Cover(vc.View) : null;
                if (cover != null) return TapView(cover);   // the row's own tap area takes the touch
                if (r.Group >= 0) r.List.NotifyRowTapped(r.Group, r.Index, r.Cell);
                else r.List.NotifyRowTapped(r.Index, r.Cell);
                return "";
            case Item i:
                if (i.View is SelectableItemsView sel && sel.SelectionMode != SelectionMode.None)
                {
                    if (sel.SelectionMode == SelectionMode.Multiple) sel.SelectedItems.Add(i.Data);
                    else sel.SelectedItem = i.Data;
                    return "";
                }
                return "?? the items of this list can't be selected";
        }
        return "?? that is not a list row";
    }

    static string TapView(View v)
    {
        // Every TapGestureRecognizer on the view fires for one touch, whatever its
        // NumberOfTapsRequired. On Android, a recognizer that needs two taps does not fire on a
        // single tap.
        foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, [v, null]);
        return "";
    }

    static string Type(object t, string text)
    {
        switch (t)
        {
            case InputView iv:
                if (!iv.IsEnabled || iv.IsReadOnly) return "?? that field is read-only";
                // The whole text replaces the field's text in one step, so TextChanged fires once.
                // Typing on Android changes the text a key at a time.
                iv.Text = text;
                return "";
            case Row { Cell: EntryCell ec }:
                ec.Text = text;
                return "";
        }
        return "?? that is not a text field";
    }

    static string Enter(object t)
    {
        switch (t)
        {
            case Entry en: en.SendCompleted(); return "";
            case Editor ed: ed.SendCompleted(); return "";
            case SearchBar sb: ((ISearchBarController)sb).OnSearchButtonPressed(); return "";
        }
        return "?? that is not a text field";
    }

    static string Pick(object t, string value)
    {
        switch (t)
        {
            case Picker p:
                var i = int.TryParse(value, out var n) && n >= 0 && n < p.Items.Count ? n
                    : p.Items.ToList().FindIndex(o => string.Equals(o, value, StringComparison.OrdinalIgnoreCase));
                if (i < 0) return $"?? no option '{value}'";
                p.SelectedIndex = i;
                return "";
            case DatePicker dp:
                if (!DateTime.TryParse(value, out var d)) return "?? give a date like 2025-03-31";
                dp.Date = d;
                return "";
            case TimePicker tp:
                if (!TimeSpan.TryParse(value, out var ts)) return "?? give a time like 14:30";
                tp.Time = ts;
                return "";
        }
        return "?? that is not a picker";
    }

    static string Toggle(object t)
    {
        switch (t)
        {
            case Switch s: s.IsToggled = !s.IsToggled; return "";
            case CheckBox c: c.IsChecked = !c.IsChecked; return "";
            case Row { Cell: SwitchCell sc }: sc.On = !sc.On; return "";
        }
        return "?? that is not a switch";
    }

    #endregion
}
