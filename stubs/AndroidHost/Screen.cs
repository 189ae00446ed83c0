// The runner's "screen": the current activity's view tree as text (id name, type, text, state,
// list rows), the open dialogs and menus, and the toasts shown since the last command.
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    static class Screen
    {
        const int MaxRows = 50;

        public static string Render()
        {
            var sb = new StringBuilder();
            var act = Device.Current;
            if (act == null) sb.AppendLine("(no activity)");
            else
            {
                sb.Append("activity: ").Append(act.GetType().FullName);
                if (!string.IsNullOrEmpty(act.TitleText)) sb.Append(" \"").Append(act.TitleText).Append('"');
                if (act.ProgressBarIndeterminateVisible) sb.Append(" [busy]");
                sb.AppendLine();
                var tabs = act.ActionBar.Tabs;
                if (tabs.Count > 0)
                    sb.AppendLine("tabs: " + string.Join("  ", tabs.Select((t, i) => i + (t == act.ActionBar.SelectedTab ? "*" : "") + " \"" + (t.Text ?? Texts(t.CustomView)) + "\"")));
                if (act.ActionBar.CustomView != null) View(sb, act.ActionBar.CustomView, 1);
                if (act.ContentView != null) View(sb, act.ContentView, 1);
                var options = act.OptionsMenu?.VisibleItems;
                if (options != null && options.Count > 0)
                    sb.AppendLine("options menu: " + string.Join("  ", options.Select(i => (IdName(i.ItemId) + " \"" + i.TitleText + "\"" + (i.IsEnabled ? "" : " [disabled]")).Trim())));
            }
            foreach (var d in Device.Dialogs.ToList()) Dialog(sb, d);
            var menu = ViewHost.OpenMenu ?? PopupHost.OpenMenu as Menu;
            if (menu != null)
            {
                sb.Append("menu").Append(menu.HeaderTitle != null ? " \"" + menu.HeaderTitle + "\"" : "").AppendLine(":");
                foreach (var i in menu.VisibleItems)
                    sb.Append("  ").Append(IdName(i.ItemId)).Append(" \"").Append(i.TitleText).Append('"').Append(i.IsEnabled ? "" : " [disabled]").Append(i.IsChecked ? " [checked]" : "").AppendLine();
            }
            lock (Device.Toasts)
            {
                foreach (var t in Device.Toasts) sb.Append("toast: \"").Append(t).AppendLine("\"");
                Device.Toasts.Clear();
            }
            lock (Device.Crashes)
            {
                foreach (var c in Device.Crashes) sb.Append("unhandled exception: ").AppendLine(c);
                Device.Crashes.Clear();
            }
            foreach (var e in Device.External) sb.Append("sent to another app: ").AppendLine(e);
            Device.External.Clear();
            return sb.ToString();
        }

        static void Dialog(StringBuilder sb, Dialog d)
        {
            sb.Append("dialog: ").Append(d.GetType().Name);
            if (d.TitleText != null) sb.Append(" \"").Append(d.TitleText).Append('"');
            if (!d.Cancelable) sb.Append(" [not cancelable]");
            sb.AppendLine();
            if (d is AlertDialog a)
            {
                if (a.CustomTitle != null) View(sb, a.CustomTitle, 1);
                if (a.Message != null) sb.Append("  message: \"").Append(a.Message).AppendLine("\"");
                if (d is ProgressDialog p) sb.Append("  progress: ").Append(p.Progress).Append('/').Append(p.Max).AppendLine();
                for (int i = 0; i < a.ItemCount; i++)
                {
                    sb.Append("  item ").Append(i).Append(": \"").Append(a.ItemText(i)).Append('"');
                    if (a.CheckedItems != null && a.CheckedItems[i]) sb.Append(" [checked]");
                    if (a.SingleChoice && a.CheckedItem == i) sb.Append(" [checked]");
                    sb.AppendLine();
                }
                if (d is DatePickerDialog dp) sb.Append("  date: ").AppendLine(dp.DatePicker.DateTime.ToString("yyyy-MM-dd"));
                else if (a.ContentView != null) View(sb, a.ContentView, 1);
                foreach (var b in a.Buttons)
                {
                    string which = b.Key == Android.Content.DialogInterface.ButtonPositive ? "positive" : b.Key == Android.Content.DialogInterface.ButtonNegative ? "negative" : "neutral";
                    sb.Append("  button ").Append(which).Append(": \"").Append(b.Value.Text).Append('"');
                    if (b.Value.View != null && !b.Value.View.Enabled) sb.Append(" [disabled]");
                    sb.AppendLine();
                }
            }
            else if (d.ContentView != null) View(sb, d.ContentView, 1);
        }

        public static string IdName(int id)
        {
            if (id == Android.Views.View.NoId || id == 0) return "";
            return Device.Resources.TryName(id, out var kind, out var name) && kind == "id" ? "#" + name : "#" + id;
        }

        public static string Name(View v) => v.GetType().Name + (IdName(v.Id) is string n && n.Length > 0 ? " " + n : "");

        static string Texts(View v) => v == null ? "" : string.Join(" | ", ViewHost.Walk(v).Where(x => x.Visibility == ViewStates.Visible).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)));

        static void View(StringBuilder sb, View v, int depth)
        {
            if (v == null) return;
            var indent = new string(' ', depth * 2);
            sb.Append(indent).Append(v is FrameLayout f && f.UnknownTag != null ? f.UnknownTag : v.GetType().Name);
            var id = IdName(v.Id);
            if (id.Length > 0) sb.Append(' ').Append(id);
            if (v is TextView t)
            {
                if (!string.IsNullOrEmpty(t.Text)) sb.Append(" \"").Append(t.Text.Replace("\n", "\\n")).Append('"');
                else if (!string.IsNullOrEmpty(t.Hint)) sb.Append(" hint=\"").Append(t.Hint).Append('"');
                if (t.Error != null) sb.Append(" error=\"").Append(t.Error).Append('"');
            }
            if (v is ImageView iv && iv.ImageName != null) sb.Append(" image=").Append(iv.ImageName);
            if (v is CompoundButton cb) sb.Append(cb.Checked ? " [checked]" : " [unchecked]");
            if (v is CheckedTextView ctv && ctv.Checked) sb.Append(" [checked]");
            if (v is ProgressBar pb && !pb.Indeterminate && pb.Max > 0 && pb.Progress > 0) sb.Append(" progress=").Append(pb.Progress).Append('/').Append(pb.Max);
            if (v.Visibility == ViewStates.Gone) { sb.AppendLine(" [gone]"); return; }
            if (v.Visibility == ViewStates.Invisible) { sb.AppendLine(" [invisible]"); return; }
            if (!v.Enabled) sb.Append(" [disabled]");
            if (v.IsFocused) sb.Append(" [focused]");
            if (v.Tag != null && !(v.Tag is Java.Lang.JavaObject)) sb.Append(" tag=\"").Append(v.Tag).Append('"');
            if (v is AbsSpinner sp)
            {
                sb.Append(" selected=").Append(sp.SelectedItemPosition);
                if (sp.SelectedItemPosition >= 0 && sp.SelectedItemPosition < sp.Count) sb.Append(" \"").Append(Texts(sp.RowView(sp.SelectedItemPosition))).Append('"');
                sb.Append(" (").Append(sp.Count).AppendLine(" items)");
                return;
            }
            if (v is ExpandableListView elv && elv.ExpandableListAdapter is IExpandableListAdapter ea)
            {
                sb.Append(" (").Append(ea.GroupCount).AppendLine(" groups)");
                for (int g = 0; g < Math.Min(ea.GroupCount, MaxRows); g++)
                {
                    bool open = elv.IsGroupExpanded(g);
                    sb.Append(indent).Append("  ").Append(g).Append(open ? " [expanded] " : " ").AppendLine(Texts(ea.GetGroupView(g, open, null, elv)));
                    if (open)
                        for (int c = 0; c < ea.GetChildrenCount(g); c++)
                            sb.Append(indent).Append("    ").Append(g).Append('.').Append(c).Append(' ').AppendLine(Texts(ea.GetChildView(g, c, c == ea.GetChildrenCount(g) - 1, null, elv)));
                }
                return;
            }
            if (v is AdapterView av)
            {
                sb.Append(" (").Append(av.Count).AppendLine(" rows)");
                if (v is ListView lv) foreach (var h in lv.Headers) View(sb, h, depth + 1);
                for (int i = 0; i < Math.Min(av.Count, MaxRows); i++)
                {
                    sb.Append(indent).Append("  ").Append(i);
                    if (av is AbsListView al && al.IsItemChecked(i)) sb.Append(" [checked]");
                    try { sb.Append(' ').AppendLine(Texts(av.RowView(i))); }
                    catch (Exception e) { sb.Append(" (the adapter failed to make this row: ").Append(e.Message).AppendLine(")"); }
                }
                if (av.Count > MaxRows) sb.Append(indent).Append("  ... ").Append(av.Count - MaxRows).AppendLine(" more");
                if (v is ListView lv2) foreach (var h in lv2.Footers) View(sb, h, depth + 1);
                return;
            }
            sb.AppendLine();
            if (v is ViewGroup g2)
                for (int i = 0; i < g2.ChildCount; i++) View(sb, g2.GetChildAt(i), depth + 1);
        }
    }
}
