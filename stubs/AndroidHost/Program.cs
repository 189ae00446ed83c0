// The device runner: does the Android host's part for the app and no more. It loads the app,
// creates its [Application] class, starts the launcher activity named in the manifest and then
// reads typed commands from standard input (see Usage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class Program
    {
        const string Usage = @"commands:
  screen               the current activity's views, open dialogs, menus and the toasts since the last command
  tap ID               tap a view (ID: its id name, ""its text"", its hint or content description, or NAME@ROW for a view in a list row)
  longtap ID [POSITION]  long-press a view, or a row of a list
  type ID TEXT         put TEXT into a text field (in a date dialog: type date YYYY-MM-DD; a search menu item: search TEXT)
  pick ID POSITION     pick a row of a list, spinner, auto-complete or radio group (expandable lists: G or G.C; action bar tabs: pick tabs N)
  dialog BUTTON        press a button of the dialog in front: positive, negative, neutral, its text, or an item's position or text
  menu ID              pick an item of the open context/popup menu or of the options menu (ID: id name or title; home: the up button; an item with a clickable action view: a tap on the view)
  back                 the back key
  wait MS [ACTIVITY]   let the app work for MS milliseconds (or until ACTIVITY is on top)
  quit";

        static int idleMillis = 500;
        static int maxMillis = 30000;

        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("ANDROID_HOST_DATA") ?? "android-data";
            string app = "compelnedexcrm";
            bool boot = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": data = args[++i]; break;
                    case "--app": app = args[++i]; break;
                    case "--idle-ms": idleMillis = int.Parse(args[++i]); break;
                    case "--max-ms": maxMillis = int.Parse(args[++i]); break;
                    case "--boot": boot = true; break;
                    case "--timezone":
                        // the device's time zone (an IANA id, e.g. Etc/GMT-8): the local time the app reads
                        Environment.SetEnvironmentVariable("TZ", args[++i]);
                        TimeZoneInfo.ClearCachedData();
                        break;
                    case "--location":
                        {
                            var c = args[++i].Split(',').Select(x => double.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                            Android.Locations.LocationManager.Current = new Android.Locations.Location(Android.Locations.LocationManager.GpsProvider)
                            { Latitude = c[0], Longitude = c[1], Altitude = c.Length > 2 ? c[2] : 0, Accuracy = 5 };
                            break;
                        }
                    case "-h": case "--help":
                        Console.WriteLine("usage: AndroidHost [--data FOLDER] [--app ASSEMBLY-NAME-OR-DLL] [--idle-ms N] [--max-ms N] [--boot] [--location LAT,LON[,ALT]] [--timezone ZONE]\n" +
                            "  --boot      the device has just booted: BOOT_COMPLETED reaches the manifest's receivers before the app opens\n" +
                            "  --location  the device's GPS position (none when not given)\n" +
                            "  --timezone  the device's time zone, an IANA id such as Etc/GMT-8 (the host's when not given)\n" + Usage);
                        return 0;
                }
            }

            var baseDir = AppContext.BaseDirectory;
            var assembly = app.EndsWith(".dll") ? Assembly.LoadFrom(Path.GetFullPath(app)) : Assembly.Load(app);
            Device.Boot(assembly, Path.Combine(baseDir, "Properties", "AndroidManifest.xml"), Path.Combine(baseDir, "Resources"), data);
            Console.WriteLine("data folder: " + Device.DataFolder);
            if (boot)
            {
                Device.BootCompleted();
                Device.Pump(idleMillis, maxMillis);
            }
            try
            {
                Device.StartLauncher();
            }
            catch (InvalidOperationException e)
            {
                Console.WriteLine("cannot start the app: " + e.Message);
            }
            Device.Pump(idleMillis, maxMillis);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var parts = Split(line);
                var cmd = parts[0].ToLowerInvariant();
                if (cmd == "quit" || cmd == "exit") break;
                try
                {
                    Run(cmd, parts);
                }
                catch (Exception e) when (!(e is OutOfMemoryException))
                {
                    Console.WriteLine("error: " + (e is System.Reflection.TargetInvocationException t ? t.InnerException : e).Message);
                }
                bool hadActivity = Device.Activities.Count > 0;
                Device.Pump(idleMillis, maxMillis);
                if (hadActivity && Device.Activities.Count == 0) Console.WriteLine("(the app has closed)");
                Console.Out.Flush();
            }
            return 0;
        }

        static List<string> Split(string line)
        {
            var parts = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; continue; }
                if (c == ' ' && !quoted) { if (sb.Length > 0) { parts.Add(sb.ToString()); sb.Clear(); } continue; }
                sb.Append(c);
            }
            if (sb.Length > 0) parts.Add(sb.ToString());
            return parts;
        }

        static string Arg(List<string> parts, int i) => i < parts.Count ? parts[i] : throw new ArgumentException("missing argument; " + Usage.Split('\n').FirstOrDefault(l => l.Trim().StartsWith(parts[0]))?.Trim());

        static void Run(string cmd, List<string> parts)
        {
            switch (cmd)
            {
                case "screen": Device.Pump(idleMillis, maxMillis); Console.Write(Screen.Render()); break;
                case "tap": Tap(Find(Arg(parts, 1))); break;
                case "longtap":
                    {
                        var v = Find(Arg(parts, 1));
                        if (v is AdapterView av && parts.Count > 2)
                        {
                            int pos = int.Parse(parts[2]);
                            if (pos < 0 || pos >= av.Count) throw new ArgumentException("the list has " + av.Count + " rows");
                            if (!av.PerformItemLongClick(av.RowView(pos), pos, av.GetItemIdAtPosition(pos))) Console.WriteLine("(nothing happens on a long press of row " + pos + ")");
                        }
                        else if (!v.PerformLongClick()) Console.WriteLine("(nothing happens on a long press of " + Screen.Name(v) + ")");
                        break;
                    }
                case "type": Type(Arg(parts, 1), string.Join(" ", parts.Skip(2))); break;
                case "pick":
                    if (Arg(parts, 1) == "tabs") (Device.Current ?? throw new InvalidOperationException("no activity")).ActionBar.SetSelectedNavigationItem(int.Parse(Arg(parts, 2)));
                    else Pick(Find(Arg(parts, 1)), Arg(parts, 2));
                    break;
                case "dialog": PressDialog(string.Join(" ", parts.Skip(1))); break;
                case "menu": PickMenu(Arg(parts, 1)); break;
                case "back": Back(); break;
                case "wait":
                    {
                        int ms = int.Parse(Arg(parts, 1));
                        if (parts.Count < 3) { Device.Pump(ms, ms); break; }
                        var fim = Environment.TickCount64 + ms;
                        while (Environment.TickCount64 < fim && Device.Current?.GetType().Name != parts[2]) Device.Pump(100, 200);
                        break;
                    }
                case "help": Console.WriteLine(Usage); break;
                default: Console.WriteLine("unknown command; " + Usage); break;
            }
        }

        // ---- finding views ----

        /// <summary>The views on screen, the dialog in front first.</summary>
        static IEnumerable<View> Roots()
        {
            var popup = PopupHost.Open;
            for (int i = Device.Dialogs.Count - 1; i >= 0; i--)
            {
                var d = Device.Dialogs[i];
                if (d is AlertDialog a && a.CustomTitle != null) yield return a.CustomTitle;
                if (d.ContentView != null) yield return d.ContentView;
                if (d is AlertDialog b) foreach (var btn in b.Buttons.Values.Where(x => x.View != null)) yield return btn.View;
                if (!d.Cancelable || i == Device.Dialogs.Count - 1) yield break;
            }
            var act = Device.Current;
            if (act == null) yield break;
            foreach (var t in act.ActionBar.Tabs) yield return t.TabView;
            if (act.ActionBar.CustomView != null) yield return act.ActionBar.CustomView;
            if (act.ContentView != null) yield return act.ContentView;
        }

        static IEnumerable<View> Shown(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            if (root is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    foreach (var v in Shown(g.GetChildAt(i))) yield return v;
        }

        static View Find(string id)
        {
            var views = Roots().SelectMany(Shown).ToList();
            // ID@ROW: a view inside a row of a list on screen
            int at = id.LastIndexOf('@');
            if (at > 0 && int.TryParse(id.Substring(at + 1), out int row))
            {
                int inRow = Device.Resources.Id("id", id.Substring(0, at));
                foreach (var list in views.OfType<AdapterView>().Where(l => row < l.Count))
                    if (list.RowView(row)?.FindViewById(inRow) is View inList) return inList;
                throw new ArgumentException("no view \"" + id + "\" on screen");
            }
            int resId = id.StartsWith("android:") ? Device.Resources.Id("id", id) : Device.Resources.Id("id", id);
            var found = resId != 0 ? views.FirstOrDefault(v => v.Id == resId) : null;
            found = found ?? views.OfType<TextView>().FirstOrDefault(t => t.Text == id)
                          ?? views.OfType<TextView>().FirstOrDefault(t => t.Hint == id)
                          ?? views.FirstOrDefault(v => v.ContentDescription == id);
            // a row of a list on screen by its text (the rows are drawn by the list's adapter)
            found = found ?? views.OfType<AdapterView>().SelectMany(l => Enumerable.Range(0, l.Count).Select(r => l.RowView(r)))
                          .SelectMany(Shown).OfType<TextView>().FirstOrDefault(t => t.Text == id);
            if (found == null) throw new ArgumentException("no view \"" + id + "\" on screen");
            return found;
        }

        // ---- commands ----

        static void Tap(View v)
        {
            if (!v.Enabled) { Console.WriteLine("(" + Screen.Name(v) + " is disabled)"); return; }
            if (v.DispatchTouch(MotionEventActions.Down)) return;
            if (v.DispatchTouch(MotionEventActions.Up)) return;
            if (v.Focusable && (v is EditText || v.FocusableInTouchMode)) v.RequestFocus();
            // a view without its own click handler passes the tap to the nearest ancestor that has one
            for (var target = v; target != null; target = target.Parent as View)
            {
                // like Android, the first clickable view from the touched one up takes the tap
                if (target.HasOwnClickHandlers || target.Clickable || target is CompoundButton || target is Spinner || target is EditText)
                {
                    if (!target.Enabled) return;
                    if (!target.PerformClick() && target == v && !(v is EditText) && !(v is CompoundButton)) Console.WriteLine("(nothing happens on a tap of " + Screen.Name(v) + ")");
                    return;
                }
                if (target.Parent is AdapterView av)
                {
                    int pos = av.GetPositionForView(target);
                    if (pos >= 0) { av.PerformItemClick(target, pos, av.GetItemIdAtPosition(pos)); return; }
                }
            }
            if (!v.PerformClick()) Console.WriteLine("(nothing happens on a tap of " + Screen.Name(v) + ")");
        }

        static void Type(string id, string text)
        {
            var front = Device.Dialogs.LastOrDefault();
            if (id == "date" && front is DatePickerDialog dp)
            {
                var d = DateTime.ParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                dp.UpdateDate(d.Year, d.Month - 1, d.Day);
                return;
            }
            // a search view in the action bar (a menu item's action view): the query typed and submitted
            int itemId = Device.Resources.Id("id", id);
            if (itemId != 0 && Device.Current?.OptionsMenu?.AllItems().FirstOrDefault(i => i.ItemId == itemId && i.IsVisible)?.ActionView is SearchView sv)
            {
                sv.SetQuery(text, true);
                return;
            }
            var v = Find(id) as TextView ?? throw new ArgumentException(id + " is not a text field");
            if (!v.Enabled) { Console.WriteLine("(" + Screen.Name(v) + " is disabled)"); return; }
            v.RequestFocus();
            // the focus change may make the screen again (a list's rows): the text goes into the field then on screen, as a user taps it again
            for (int i = 0; i < 3 && Find(id) is TextView atual && atual != v; i++) { v = atual; v.RequestFocus(); }
            v.Text = text;
            if (v is AutoCompleteTextView ac && ac.Adapter is IFilterable f && text.Length >= ac.Threshold)
                f.Filter?.InvokeFilter(text);
        }

        static void Pick(View v, string position)
        {
            switch (v)
            {
                case ExpandableListView elv:
                    {
                        var p = position.Split('.');
                        if (p.Length == 1) elv.ClickGroup(int.Parse(p[0]));
                        else elv.ClickChild(int.Parse(p[0]), int.Parse(p[1]));
                        return;
                    }
                case AutoCompleteTextView ac:
                    ac.Pick(int.Parse(position));
                    return;
                case AbsSpinner sp:
                    {
                        int pos = int.Parse(position);
                        if (pos < 0 || pos >= sp.Count) throw new ArgumentException("the spinner has " + sp.Count + " items");
                        sp.SetSelection(pos);
                        return;
                    }
                case AdapterView av:
                    {
                        int pos = int.Parse(position);
                        if (pos < 0 || pos >= av.Count) throw new ArgumentException("the list has " + av.Count + " rows");
                        if (av.RawAdapter is IListAdapter la && !la.IsEnabled(pos)) { Console.WriteLine("(row " + pos + " is disabled)"); return; }
                        var row = av.RowView(pos);
                        if (!av.PerformItemClick(row, pos, av.GetItemIdAtPosition(pos)) && row != null) Tap(row);
                        if (av is AbsListView lv && pos == av.Count - 1) lv.ScrolledToEnd();
                        return;
                    }
                case RadioGroup rg:
                    {
                        var buttons = Android.Views.ViewHost.Walk(rg).OfType<RadioButton>().ToList();
                        Tap(buttons[int.Parse(position)]);
                        return;
                    }
                case Android.Support.V7.Widget.RecyclerView rv:
                    {
                        int pos = int.Parse(position);
                        if (pos < 0 || pos >= rv.ChildCount) throw new ArgumentException("the list has " + rv.ChildCount + " rows");
                        Tap(rv.GetChildAt(pos));
                        return;
                    }
                case Android.Support.V4.View.ViewPager vp:
                    vp.CurrentItem = int.Parse(position);
                    return;
                default:
                    throw new ArgumentException(Screen.Name(v) + " is not a list, spinner or radio group");
            }
        }

        static void PressDialog(string button)
        {
            var d = Device.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            if (!(d is AlertDialog a)) throw new InvalidOperationException("the dialog in front has no buttons; use tap");
            switch (button.ToLowerInvariant())
            {
                case "positive": a.Press(Android.Content.DialogInterface.ButtonPositive); return;
                case "negative": a.Press(Android.Content.DialogInterface.ButtonNegative); return;
                case "neutral": a.Press(Android.Content.DialogInterface.ButtonNeutral); return;
            }
            var byText = a.Buttons.FirstOrDefault(b => string.Equals(b.Value.Text, button, StringComparison.OrdinalIgnoreCase));
            if (byText.Value != null) { a.Press(byText.Key); return; }
            if (int.TryParse(button, out int index) && index >= 0 && index < a.ItemCount) { a.PressItem(index); return; }
            for (int i = 0; i < a.ItemCount; i++)
                if (string.Equals(a.ItemText(i), button, StringComparison.OrdinalIgnoreCase)) { a.PressItem(i); return; }
            if (button.ToLowerInvariant() == "ok" && a.Buttons.ContainsKey(Android.Content.DialogInterface.ButtonPositive)) { a.Press(Android.Content.DialogInterface.ButtonPositive); return; }
            throw new ArgumentException("the dialog has no button or item \"" + button + "\"");
        }

        static void PickMenu(string id)
        {
            var act = Device.Current ?? throw new InvalidOperationException("no activity");
            Menu menu = PopupHost.OpenMenu as Menu ?? ViewHost.OpenMenu;
            bool popup = PopupHost.Open != null;
            if (menu == null && id == "home")
            {
                var home = new Menu(act, false).Add(0, Android.Resource.Id.Home, 0, "home");
                act.OnMenuItemSelected(0, home);
                return;
            }
            menu = menu ?? MenuInflater.BuildOptionsMenu(act);
            int resId = Device.Resources.Id("id", id);
            var item = menu.AllItems().FirstOrDefault(i => i.IsVisible && resId != 0 && i.ItemId == resId)
                       ?? menu.AllItems().FirstOrDefault(i => i.IsVisible && string.Equals(i.TitleText, id, StringComparison.OrdinalIgnoreCase))
                       ?? throw new ArgumentException("the menu has no item \"" + id + "\"");
            if (!item.IsEnabled) { Console.WriteLine("(the menu item is disabled)"); return; }
            if (item.HasSubMenu) { ViewHost.OpenMenu = (Menu)item.SubMenu; return; }
            if (popup) { PopupHost.Pick(item); return; }
            bool wasContext = menu.IsContext;
            ViewHost.OpenMenu = null;
            // an action bar item shown as its action view: the tap reaches the view
            if (!wasContext && item.ActionView is View actionView && actionView.HasOwnClickHandlers) { Tap(actionView); return; }
            if (item.RaiseClick()) return;
            if (item.Intent != null) { act.StartActivity(item.Intent); return; }
            act.OnMenuItemSelected(wasContext ? (int)WindowFeatures.ContextMenu : 0, item);
        }

        static void Back()
        {
            if (PopupHost.Open != null) { PopupHost.Open.Dismiss(); return; }
            if (ViewHost.OpenMenu != null) { ViewHost.OpenMenu = null; return; }
            var d = Device.Dialogs.LastOrDefault();
            if (d != null) { d.PressBack(); return; }
            var act = Device.Current ?? throw new InvalidOperationException("no activity");
            act.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
        }
    }
}
