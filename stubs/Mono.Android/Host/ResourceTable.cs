// Stand-in for the Android resource system: ids come from the app's generated Resource class,
// values and layouts from its Resources folder (no compiled resources.arsc is read).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android.Host
{
    public sealed class ResourceTable
    {
        // Resource class nested names to Android resource types
        static readonly Dictionary<string, string> kinds = new Dictionary<string, string>
        {
            ["Animation"] = "anim", ["Animator"] = "animator", ["Array"] = "array", ["Attribute"] = "attr",
            ["Boolean"] = "bool", ["Color"] = "color", ["Dimension"] = "dimen", ["Drawable"] = "drawable",
            ["Font"] = "font", ["Id"] = "id", ["Integer"] = "integer", ["Interpolator"] = "interpolator",
            ["Layout"] = "layout", ["Menu"] = "menu", ["Mipmap"] = "mipmap", ["Plurals"] = "plurals", ["Raw"] = "raw",
            ["String"] = "string", ["Style"] = "style", ["Styleable"] = "styleable", ["Transition"] = "transition", ["Xml"] = "xml",
        };

        readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, int> byName = new Dictionary<string, int>();
        readonly Dictionary<string, XElement> values = new Dictionary<string, XElement>();
        public string ResourcesDir { get; private set; }

        public ResourceTable()
        {
            AddClass(typeof(Android.Resource), true);
            // the platform SearchView's own text field (no public R constant names it)
            byId[Android.Widget.SearchView.SearchSrcTextId] = ("id", "android:search_src_text");
            byName["id/android:search_src_text"] = Android.Widget.SearchView.SearchSrcTextId;
            byId[Android.App.AlertDialog.ContentPanelId] = ("id", "android:contentPanel");
            byName["id/android:contentPanel"] = Android.App.AlertDialog.ContentPanelId;
        }

        public void Load(Assembly app, string resourcesDir)
        {
            ResourcesDir = resourcesDir;
            foreach (var t in SafeTypes(app).Where(t => t.Name == "Resource" && t.GetNestedTypes().Length > 0))
                AddClass(t, false);
            if (resourcesDir == null || !Directory.Exists(resourcesDir)) return;
            var dir = Path.Combine(resourcesDir, "values");
            if (!Directory.Exists(dir)) return;
            foreach (var file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                var root = XDocument.Load(file).Root;
                foreach (var e in root.Elements())
                {
                    string kind = e.Name.LocalName;
                    if (kind == "item" && e.Attribute("type") != null) kind = (string)e.Attribute("type");
                    if (kind == "string-array" || kind == "integer-array") kind = "array";
                    if (kind == "declare-styleable" || kind == "public" || kind == "eat-comment") continue;
                    values[kind + "/" + (string)e.Attribute("name")] = e;
                }
            }
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        void AddClass(Type resource, bool framework)
        {
            foreach (var nested in resource.GetNestedTypes())
            {
                if (!kinds.TryGetValue(nested.Name, out var kind)) continue;
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.FieldType != typeof(int)) continue;
                    int id = (int)f.GetValue(null);
                    string name = (framework ? "android:" : "") + JavaName(f.Name, framework && kind != "id");
                    if (kind == "styleable") continue;
                    byId[id] = (kind, name);
                    byName[kind + "/" + name] = id;
                }
            }
        }

        // Android.Resource names are the Java names in PascalCase (SimpleListItem1 = simple_list_item_1)
        static string JavaName(string name, bool framework)
        {
            if (!framework) return name;
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                bool boundary = i > 0 && (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(name[i - 1])));
                if (boundary) sb.Append('_');
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        public bool TryName(int id, out string kind, out string name)
        {
            if (byId.TryGetValue(id, out var v)) { kind = v.kind; name = v.name; return true; }
            kind = null; name = null; return false;
        }

        public string Name(int id) => byId.TryGetValue(id, out var v) ? v.name : "0x" + id.ToString("x8");
        public string Kind(int id) => byId.TryGetValue(id, out var v) ? v.kind : null;

        public int Id(string kind, string name) => byName.TryGetValue(kind + "/" + name, out var id) ? id : 0;

        /// <summary>The id a layout attribute names ("@+id/x", "@id/x", "@android:id/x", "@string/x").</summary>
        public int Reference(string value)
        {
            if (string.IsNullOrEmpty(value) || value[0] != '@') return 0;
            var v = value.Substring(1).TrimStart('+');
            bool android = v.StartsWith("android:");
            if (android) v = v.Substring(8);
            int slash = v.IndexOf('/');
            if (slash < 0) return 0;
            string kind = v.Substring(0, slash), name = v.Substring(slash + 1);
            return Id(kind, (android ? "android:" : "") + name);
        }

        XElement Value(int id)
        {
            if (!byId.TryGetValue(id, out var v)) throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            values.TryGetValue(v.kind + "/" + v.name, out var e);
            return e;
        }

        public string GetString(int id)
        {
            if (byId.TryGetValue(id, out var v) && v.name.StartsWith("android:"))
                return Android.Resource.FrameworkString(v.name.Substring(8));
            // a file resource's value is its path in the package, as Android's getString gives it
            if (v.kind == "layout" || v.kind == "menu" || v.kind == "xml") return "res/" + v.kind + "/" + v.name.ToLowerInvariant() + ".xml";
            var e = Value(id) ?? throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return Text(e);
        }

        public string[] GetStringArray(int id)
        {
            var e = Value(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Array resource ID #0x" + id.ToString("x"));
            return e.Elements("item").Select(Text).ToArray();
        }

        public string Plural(int id, int quantity)
        {
            var e = Value(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Plurals resource ID #0x" + id.ToString("x"));
            var items = e.Elements("item").ToList();
            var pick = items.FirstOrDefault(i => (string)i.Attribute("quantity") == (quantity == 1 ? "one" : "other")) ?? items.FirstOrDefault();
            return pick == null ? "" : Text(pick);
        }

        public int GetColor(int id)
        {
            if (byId.TryGetValue(id, out var v) && v.name.StartsWith("android:"))
                return Android.Resource.FrameworkColor(v.name.Substring(8));
            var e = Value(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Color resource ID #0x" + id.ToString("x"));
            return ParseColor(Resolve(e.Value.Trim(), "color"));
        }

        public float GetDimension(int id)
        {
            var e = Value(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Dimension resource ID #0x" + id.ToString("x"));
            return ParseDimension(Resolve(e.Value.Trim(), "dimen"));
        }

        public int GetInteger(int id)
        {
            var e = Value(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Integer resource ID #0x" + id.ToString("x"));
            return int.Parse(Resolve(e.Value.Trim(), "integer"), CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int id)
        {
            var e = Value(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Boolean resource ID #0x" + id.ToString("x"));
            return Resolve(e.Value.Trim(), "bool") == "true";
        }

        // follows "@color/x" style references inside values
        string Resolve(string value, string kind)
        {
            for (int i = 0; i < 10 && value.StartsWith("@"); i++)
            {
                int id = Reference(value);
                if (id == 0) break;
                if (kind == "color" && Name(id).StartsWith("android:")) return "#" + ((uint)Android.Resource.FrameworkColor(Name(id).Substring(8))).ToString("x8");
                var e = Value(id);
                if (e == null) break;
                value = e.Value.Trim();
            }
            return value;
        }

        /// <summary>A text attribute or value: a literal or a reference to a string resource.</summary>
        public string ResolveText(string value)
        {
            if (value == null) return null;
            if (value.StartsWith("@string/") || value.StartsWith("@android:string/"))
            {
                int id = Reference(value);
                return id == 0 ? value : GetString(id);
            }
            return Unescape(value);
        }

        string Text(XElement e)
        {
            var raw = string.Concat(e.Nodes().Select(n => n is XText t ? t.Value : n is XElement x ? x.Value : ""));
            if (raw.StartsWith("@")) return ResolveText(raw.Trim());
            return Unescape(raw);
        }

        // aapt string rules: surrounding quotes keep spaces, backslash escapes, whitespace collapses
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') { quoted = !quoted; continue; }
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n == 'u' && i + 4 < s.Length ? (char)Convert.ToInt32(s.Substring(i + 1, 4), 16) : n);
                    if (n == 'u') i += 4;
                    continue;
                }
                if (!quoted && char.IsWhiteSpace(c))
                {
                    if (sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' ');
                    continue;
                }
                sb.Append(c);
            }
            return quoted ? sb.ToString() : sb.ToString().Trim();
        }

        public static int ParseColor(string s)
        {
            s = s.Trim().TrimStart('#');
            if (s.Length == 3 || s.Length == 4) s = string.Concat(s.Select(c => new string(c, 2)));
            uint v = uint.Parse(s, NumberStyles.HexNumber);
            if (s.Length == 6) v |= 0xff000000;
            return unchecked((int)v);
        }

        public static float ParseDimension(string s)
        {
            s = s.Trim();
            int i = 0;
            while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == '-')) i++;
            float.TryParse(s.Substring(0, i), NumberStyles.Float, CultureInfo.InvariantCulture, out var v);
            return v;
        }

        /// <summary>The XML of a layout, menu or other file resource.</summary>
        public XElement LoadXml(int id)
        {
            if (Android.Resource.FrameworkXml(id) is string builtin) return XElement.Parse(builtin);
            if (!byId.TryGetValue(id, out var v)) throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            var path = Path.Combine(ResourcesDir ?? "", v.kind, v.name + ".xml");
            // The build lowercases resource file names (AF_ListaGenerica.xml is af_listagenerica).
            if (!File.Exists(path) && Directory.Exists(Path.GetDirectoryName(path)))
                path = Directory.GetFiles(Path.GetDirectoryName(path), "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileName(f), v.name + ".xml", StringComparison.OrdinalIgnoreCase)) ?? path;
            if (!File.Exists(path)) throw new Android.Content.Res.Resources.NotFoundException("File res/" + v.kind + "/" + v.name + ".xml from ID #0x" + id.ToString("x"));
            return XElement.Load(path);
        }
    }
}
