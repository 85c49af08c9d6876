// Stand-in for the phone's platform (see Platform.cs): starts the app as a platform does, takes
// the commands a finger would give, and prints the screen. Tests call it in-process.
using System.Reflection;
using System.Text;
using Android.Support.Design.Widget;
using AutoServicio;
using Microcharts.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost;

public class Driver : IDisposable
{
    static bool initialized;
    readonly UiThread ui = UiThread.Current;
    readonly List<AlertArguments> alerts = new();
    readonly StringBuilder events = new();
    readonly HashSet<Page> appeared = new();
    readonly Dictionary<TabbedPage, (TabLayout.IOnTabSelectedListener Listener, List<TabLayout.Tab> Tabs)> tabs = new();
    readonly HttpClient browser = new();
    Screen screen;
    volatile int openAlerts;

    /// <summary>Sets Xamarin.Forms up as a platform does, creates the app and shows its first page.</summary>
    public string Start()
    {
        ui.NewContext();
        ui.Send(_ =>
        {
            if (!initialized)
            {
                Device.PlatformServices = new PlatformServices();
                Device.Info = new HostDeviceInfo();
                DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
                Assembly.Load("AutoServicio.Droid");
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
                initialized = true;
            }
            // On Android, Xamarin.Forms hands an opened URI to another app through an intent; here
            // it is only written to the events, and only plain http addresses are also fetched to
            // note status, media type and size, while https and other schemes are just logged.
            PlatformServices.OpenUri = OpenUri;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
            {
                alerts.Add(args);
                openAlerts = alerts.Count;
            });
            PopupNavigation.PopAllAsync(false);
            new App();
            Refresh();
        }, null);
        ui.AfterWork = Refresh;
        WaitIdle();
        return Show();
    }

    /// <summary>Runs one command line, waits until the app is idle and returns what it shows.</summary>
    public string Do(string line)
    {
        var words = line.Trim().Split(' ', 2);
        var argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        ui.Send(_ =>
        {
            try
            {
                Run(words[0].ToLowerInvariant(), argument);
            }
            catch (Exception e)
            {
                ui.Errors.Enqueue(e);
            }
        }, null);
        WaitIdle();
        return Show();
    }

    public void Dispose()
    {
        ui.AfterWork = null;
        ui.Send(_ =>
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            PopupNavigation.PopAllAsync(false);
        }, null);
    }

    void Run(string verb, string argument)
    {
        screen = Read();
        if (alerts.Count > 0 && verb != "answer" && verb != "screen")
        {
            throw new InvalidOperationException("an alert is open: answer it first");
        }
        switch (verb)
        {
            case "screen":
                break;
            case "answer":
                var alert = alerts.LastOrDefault() ?? throw new InvalidOperationException("no alert is open");
                if (!Same(argument, alert.Accept) && !Same(argument, alert.Cancel))
                {
                    throw new InvalidOperationException($"the alert has no button '{argument}'");
                }
                alerts.Remove(alert);
                openAlerts = alerts.Count;
                alert.SetResult(Same(argument, alert.Accept));
                break;
            case "type":
                var (entry, text) = screen.Entries.Select(e => (e.Element, After: Rest(argument, e.Names))).Where(e => e.After != null).OrderBy(e => e.After.Length).FirstOrDefault();
                var field = (Entry)entry ?? throw new InvalidOperationException($"no field in '{argument}'");
                // On a device the text arrives key by key, so TextChanged fires for each edit;
                // here the whole text comes as one change, framed by focus in and focus out.
                field.SetValue(VisualElement.IsFocusedPropertyKey, true);
                field.SetValueFromRenderer(Entry.TextProperty, text);
                field.SetValue(VisualElement.IsFocusedPropertyKey, false);
                break;
            case "tap":
                var tap = screen.Taps.FirstOrDefault(t => Same(t.Text, argument)) ?? screen.Taps.FirstOrDefault(t => t.Text.StartsWith(argument, StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException($"nothing to tap named '{argument}'");
                tap.Act();
                break;
            case "pick":
                var (element, item) = screen.Pickers.Select(p => (p.Element, After: Rest(argument, p.Names))).Where(p => p.After != null).OrderBy(p => p.After.Length).FirstOrDefault();
                var picker = (Picker)element ?? throw new InvalidOperationException($"no picker in '{argument}'");
                var index = picker.Items.ToList().FindIndex(i => Same(i, item));
                index = index >= 0 ? index : picker.Items.ToList().FindIndex(i => i.Contains(item, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    throw new InvalidOperationException($"the picker has no item '{item}'");
                }
                picker.SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                break;
            case "toggle":
                var toggle = (Switch)screen.Switches.FirstOrDefault(s => s.Names.Any(n => Same(n, argument))).Element ?? throw new InvalidOperationException($"no switch named '{argument}'");
                toggle.SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
                break;
            case "tab":
                var tabbed = Chain(Application.Current.MainPage).OfType<TabbedPage>().LastOrDefault() ?? throw new InvalidOperationException("no tabbed page is shown");
                var chosen = tabbed.Children.FirstOrDefault(c => Same(c.Title, argument)) ?? throw new InvalidOperationException($"no tab '{argument}'");
                var (listener, tabList) = tabs[tabbed];
                var left = tabList[tabbed.Children.IndexOf(tabbed.CurrentPage)];
                listener.OnTabUnselected(left);
                // Unlike a real TabLayout, which calls OnTabReselected when the current tab is
                // tapped again, these two calls are made even when the chosen tab is already
                // current.
                listener.OnTabSelected(tabList[tabbed.Children.IndexOf(chosen)]);
                break;
            case "refresh":
                var pulled = screen.Lists.FirstOrDefault(l => l.IsPullToRefreshEnabled) ?? throw new InvalidOperationException("nothing on this page refreshes");
                ((IListViewController)pulled).SendRefreshing();
                break;
            case "menu":
                var master = Chain(Application.Current.MainPage).OfType<MasterDetailPage>().FirstOrDefault() ?? throw new InvalidOperationException("this page has no menu");
                master.IsPresented = true;
                break;
            case "back":
                var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (popup != null)
                {
                    if (!popup.SendBackButtonPressed())
                    {
                        PopupNavigation.Instance.PopAsync();
                    }
                }
                else if (!Application.Current.MainPage.SendBackButtonPressed())
                {
                    // When nothing handles back, Android's activity leaves the foreground; here
                    // nothing is paused or closed and the app keeps running, with only this note
                    // recorded.
                    events.AppendLine("(the app goes to the background)");
                }
                break;
            default:
                throw new InvalidOperationException($"unknown command '{verb}': screen, type, tap, pick, toggle, tab, refresh, menu, back, answer");
        }
    }

    #region The platform's part
    /// <summary>
    /// On Android, Appearing and Disappearing follow renderers being attached and detached, and
    /// IsPlatformEnabled is set as each renderer is made. Here every page in the tree and the popup
    /// stack is enabled at once. The events come from comparing the visible chain with the pages
    /// seen at the last refresh, which Start installs as the UI thread's AfterWork.
    /// </summary>
    void Refresh()
    {
        var main = Application.Current?.MainPage;
        if (main == null)
        {
            return;
        }
        foreach (var page in All(main).Concat(PopupNavigation.Instance.PopupStack))
        {
            page.IsPlatformEnabled = true;
        }
        var visible = Chain(main).ToList();
        foreach (var page in appeared.Except(visible).ToList())
        {
            appeared.Remove(page);
            page.SendDisappearing();
        }
        foreach (var page in visible.Where(appeared.Add))
        {
            if (page is TabbedPage tabbed && !tabs.ContainsKey(tabbed))
            {
                CreateTabs(tabbed);
            }
            page.SendAppearing();
        }
    }

    /// <summary>As Android does: the renderer registered for TabbedPage, and a tab for each child.</summary>
    void CreateTabs(TabbedPage tabbed)
    {
        var renderer = Registrar.Registered.GetHandlerType(typeof(TabbedPage));
        // The renderer registered for TabbedPage is made only as the tab listener and gets no real
        // tab layout. The tabs are created here with title and position and never with an icon,
        // unlike Android, where the renderer fills in each tab, icon included.
        var listener = (TabLayout.IOnTabSelectedListener)Activator.CreateInstance(renderer, new Android.Content.Context());
        ((Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer)listener).Element = tabbed;
        tabs[tabbed] = (listener, tabbed.Children.Select((c, i) => new TabLayout.Tab { Text = c.Title, Position = i }).ToList());
    }

    string TabIcon(TabbedPage tabbed, int index)
    {
        var tab = tabs[tabbed].Tabs[index];
        if (tab.Icon == 0)
        {
            return Path.GetFileNameWithoutExtension((tabbed.Children[index].IconImageSource as FileImageSource)?.File);
        }
        var drawables = tabs[tabbed].Listener.GetType().Assembly.GetType("AutoServicio.Droid.Resource+Drawable");
        return drawables.GetFields().FirstOrDefault(f => (int)f.GetRawConstantValue() == tab.Icon)?.Name ?? tab.Icon.ToString();
    }

    void OpenUri(Uri uri)
    {
        events.AppendLine($"open {uri}");
        if (uri.Scheme != Uri.UriSchemeHttp)
        {
            return;
        }
        try
        {
            var response = browser.GetAsync(uri).GetAwaiter().GetResult();
            var length = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult().Length;
            events.AppendLine($"  {(int)response.StatusCode} {response.Content.Headers.ContentType?.MediaType}, {length} bytes");
        }
        catch (Exception e)
        {
            events.AppendLine($"  failed: {e.Message}");
        }
    }

    void WaitIdle()
    {
        var deadline = DateTime.UtcNow.AddSeconds(30);
        var quiet = 0;
        while (quiet < 5 && DateTime.UtcNow < deadline)
        {
            Thread.Sleep(20);
            quiet = ui.IsIdle(openAlerts) ? quiet + 1 : 0;
        }
        if (quiet < 5)
        {
            events.AppendLine("(the app is still busy after 30 s)");
        }
    }

    static IEnumerable<Page> All(Page page) =>
        new[] { page }.Concat(((IElementController)page).LogicalChildren.OfType<Page>().SelectMany(All));

    static IEnumerable<Page> Chain(Page page)
    {
        yield return page;
        var inner = page switch
        {
            MasterDetailPage master => master.IsPresented ? Chain(master.Master).Concat(Chain(master.Detail)) : Chain(master.Detail),
            NavigationPage navigation when navigation.CurrentPage != null => Chain(navigation.CurrentPage),
            TabbedPage tabbed when tabbed.CurrentPage != null => Chain(tabbed.CurrentPage),
            _ => Enumerable.Empty<Page>(),
        };
        foreach (var child in inner)
        {
            yield return child;
        }
    }
    #endregion

    #region The screen
    string Show()
    {
        var text = new StringBuilder();
        ui.Send(_ =>
        {
            screen = Read();
            text.Append(events);
            events.Clear();
            while (ui.Errors.TryDequeue(out var error))
            {
                text.AppendLine($"! {error.GetType().Name}: {error.Message}");
            }
            text.Append(screen.Text);
        }, null);
        return text.ToString();
    }

    Screen Read()
    {
        var result = new Screen();
        var main = Application.Current.MainPage;
        var master = Chain(main).OfType<MasterDetailPage>().FirstOrDefault(m => m.IsPresented);
        var top = master != null ? Chain(master.Master).Last() : Chain(main).Last();
        var tabbed = top.Parent as TabbedPage;
        result.Line($"=== {top.GetType().Name}{(string.IsNullOrEmpty(top.Title) ? string.Empty : $" \"{top.Title}\"")} ===");
        if (tabbed != null && tabs.ContainsKey(tabbed))
        {
            result.Line("tabs: " + string.Join("  ", tabbed.Children.Select((c, i) => $"{(c == tabbed.CurrentPage ? "*" : string.Empty)}{c.Title} <{TabIcon(tabbed, i)}>")));
        }
        foreach (var item in top.ToolbarItems)
        {
            var name = Screen.Glyphs(item.Text);
            var icon = (item.IconImageSource as FileImageSource)?.File;
            result.Line($"({name}){(icon == null ? string.Empty : $" <{icon}>")}");
            result.Taps.Add(new Tap(name, ((IMenuItemController)item).Activate));
            result.Taps.Add(new Tap(icon ?? name, ((IMenuItemController)item).Activate));
        }
        result.Read(top, FieldNames(top), null, 0);
        foreach (var popup in PopupNavigation.Instance.PopupStack)
        {
            result.Line($"--- {popup.GetType().Name} ---");
            result.Taps.Clear();
            result.Entries.Clear();
            result.Pickers.Clear();
            result.Switches.Clear();
            result.Lists.Clear();
            result.Read(popup, FieldNames(popup), null, 0);
        }
        foreach (var alert in alerts)
        {
            result.Line($"*** {alert.Title} ***");
            result.Line(alert.Message);
            result.Line(string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]")));
        }
        return result;
    }

    static Dictionary<Element, string> FieldNames(Page page)
    {
        var names = new Dictionary<Element, string>();
        for (var type = page.GetType(); type != null && type.Assembly != typeof(Page).Assembly; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (field.GetValue(page) is Element element)
                {
                    names[element] = field.Name;
                }
            }
        }
        return names;
    }
    #endregion

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>The text after the longest of the names that starts the argument, or null.</summary>
    static string Rest(string argument, IEnumerable<string> names) =>
        names.Where(n => !string.IsNullOrEmpty(n) && argument.StartsWith(n, StringComparison.OrdinalIgnoreCase) && (argument.Length == n.Length || argument[n.Length] == ' '))
            .OrderByDescending(n => n.Length)
            .Select(n => argument.Substring(n.Length).Trim())
            .FirstOrDefault();
}

public record Tap(string Text, Action Act);

public record Field(Element Element, List<string> Names);

/// <summary>What one look at the screen shows, and what a finger can reach on it.</summary>
public class Screen
{
    readonly StringBuilder text = new();

    public string Text => text.ToString();

    public List<Tap> Taps { get; } = new();

    public List<Field> Entries { get; } = new();

    public List<Field> Pickers { get; } = new();

    public List<Field> Switches { get; } = new();

    public List<ListView> Lists { get; } = new();

    public void Line(string line) => text.AppendLine(line);

    public void Read(Element element, Dictionary<Element, string> fields, Action row, int depth)
    {
        if (element is VisualElement visual && !visual.IsVisible)
        {
            return;
        }
        var indent = new string(' ', depth * 2);
        switch (element)
        {
            case Label label:
                var shown = Glyphs(label.Text ?? label.FormattedText?.ToString());
                if (!string.IsNullOrWhiteSpace(shown))
                {
                    var action = TapOf(label) ?? row;
                    Line($"{indent}{shown}");
                    if (action != null)
                    {
                        Taps.Add(new Tap(shown, action));
                    }
                }
                return;
            case Entry entry:
                var entryNames = Names(entry, fields, entry.Placeholder);
                Entries.Add(new Field(entry, entryNames));
                Line($"{indent}[{entryNames.FirstOrDefault()}: {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text)}]");
                return;
            case Button button:
                Line($"{indent}({button.Text}){(button.IsEnabled ? string.Empty : " disabled")}");
                if (button.IsEnabled)
                {
                    Taps.Add(new Tap(button.Text, ((IButtonController)button).SendClicked));
                    Taps.Add(new Tap(AutomationProperties.GetName(button) ?? button.Text, ((IButtonController)button).SendClicked));
                }
                return;
            case Picker picker:
                var pickerNames = Names(picker, fields, picker.Title);
                Pickers.Add(new Field(picker, pickerNames));
                Line($"{indent}[{picker.Title ?? pickerNames.FirstOrDefault()}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-")}]");
                return;
            case Switch toggle:
                var switchNames = Names(toggle, fields, Beside(toggle));
                Switches.Add(new Field(toggle, switchNames));
                Line($"{indent}[switch {switchNames.FirstOrDefault()}: {(toggle.IsToggled ? "on" : "off")}]");
                return;
            case ListView list:
                Lists.Add(list);
                for (var i = 0; i < list.TemplatedItems.Count; i++)
                {
                    var cell = list.TemplatedItems[i];
                    var index = i;
                    var rowScreen = new Screen();
                    rowScreen.Read(((ViewCell)cell).View, fields, () => list.NotifyRowTapped(index, cell), 0);
                    Line($"{indent}- " + string.Join(" | ", rowScreen.Text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)));
                    Taps.AddRange(rowScreen.Taps);
                }
                return;
            case ChartView chart:
                Line($"{indent}[chart {chart.Chart?.GetType().Name}: {string.Join(", ", chart.Chart?.Entries.Select(e => $"{e.Label}={e.ValueLabel}") ?? Enumerable.Empty<string>())}]");
                return;
            case ProgressBar progress:
                Line($"{indent}[progress {progress.Progress:0.00}]");
                return;
            case Image image:
                var source = image.Source switch { UriImageSource uri => uri.Uri?.ToString(), FileImageSource file => file.File, _ => null };
                if (source != null)
                {
                    Line($"{indent}[image {source}]");
                }
                return;
        }
        foreach (var child in ((IElementController)element).LogicalChildren)
        {
            Read(child, fields, row, depth);
        }
    }

    static Action TapOf(Element element)
    {
        for (var view = element as View; view != null; view = view.Parent as View)
        {
            var recognizer = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (recognizer != null)
            {
                var sender = view;
                return () => recognizer.SendTapped(sender);
            }
        }
        return null;
    }

    static List<string> Names(Element element, Dictionary<Element, string> fields, string other)
    {
        var names = new List<string> { AutomationProperties.GetName(element), other, fields.GetValueOrDefault(element) };
        return names.Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
    }

    /// <summary>The label beside a switch: in its layout, in the same grid row, the nearest one.</summary>
    static string Beside(Switch toggle)
    {
        if (toggle.Parent is not Layout<View> layout)
        {
            return null;
        }
        var position = layout.Children.IndexOf(toggle);
        return layout.Children.OfType<Label>()
            .Where(l => layout is not Grid || Grid.GetRow(l) == Grid.GetRow(toggle))
            .OrderBy(l => Math.Abs(layout.Children.IndexOf(l) - position))
            .FirstOrDefault()?.Text;
    }

    /// <summary>Icon-font glyphs are shown by their code, such as {F2DC}.</summary>
    public static string Glyphs(string text) =>
        text == null ? null : string.Concat(text.Select(c => c >= '\uE000' && c <= '\uF8FF' ? $"{{{(int)c:X4}}}" : c.ToString()));
}
