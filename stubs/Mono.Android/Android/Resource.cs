// Stand-in for Mono.Android's Android.Resource (the framework's resource ids) and the framework
// layouts, strings and colours the app uses, written here since no framework-res is loaded.
namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string Camera = "android.permission.CAMERA";
        }
    }

    public sealed partial class Resource
    {
        public sealed class Id
        {
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
            public const int Message = 0x0102000b;
            public const int Home = 0x0102002c;
            public const int Empty = 0x01020004;
            public const int List = 0x0102000a;
            public const int Title = 0x01020016;
            public const int Content = 0x01020002;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleListItem2 = 0x01090004;
            public const int SimpleListItemChecked = 0x01090005;
            public const int SimpleListItemMultipleChoice = 0x01090010;
            public const int SimpleListItemSingleChoice = 0x0109000f;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
            public const int SimpleDropDownItem1Line = 0x0109000a;
        }

        public sealed class String
        {
            public const int Cancel = 0x01040000;
            public const int Ok = 0x0104000a;
            public const int Yes = 0x01040013;
            public const int No = 0x01040009;
            public const int DialogAlertTitle = 0x01040014;
        }

        public sealed class Color
        {
            public const int White = 0x0106000b;
            public const int Black = 0x0106000c;
            public const int Transparent = 0x0106000d;
        }

        public sealed class Style
        {
            public const int ThemeDeviceDefault = 0x01030128;
        }

        public sealed class Attribute
        {
            public const int Text = 0x0101014f;
        }

        internal static string FrameworkString(string name)
        {
            switch (name)
            {
                case "cancel": return "Cancel";
                case "ok": return "OK";
                case "yes": return "Yes";
                case "no": return "No";
                case "dialog_alert_title": return "Attention";
                default: return name;
            }
        }

        internal static int FrameworkColor(string name)
        {
            switch (name)
            {
                case "white": return unchecked((int)0xffffffff);
                case "black": return unchecked((int)0xff000000);
                default: return 0;
            }
        }

        const string Row = "<TextView xmlns:android=\"http://schemas.android.com/apk/res/android\" android:id=\"@android:id/text1\" android:layout_width=\"match_parent\" android:layout_height=\"wrap_content\" />";
        const string CheckedRow = "<CheckedTextView xmlns:android=\"http://schemas.android.com/apk/res/android\" android:id=\"@android:id/text1\" android:layout_width=\"match_parent\" android:layout_height=\"wrap_content\" />";

        internal static string FrameworkXml(int id)
        {
            switch (id)
            {
                case Layout.SimpleListItem1:
                case Layout.SimpleSpinnerItem:
                case Layout.SimpleSpinnerDropDownItem:
                case Layout.SimpleDropDownItem1Line:
                    return Row;
                case Layout.SimpleListItemChecked:
                case Layout.SimpleListItemMultipleChoice:
                case Layout.SimpleListItemSingleChoice:
                    return CheckedRow;
                case Layout.SimpleListItem2:
                    return "<LinearLayout xmlns:android=\"http://schemas.android.com/apk/res/android\" android:orientation=\"vertical\"><TextView android:id=\"@android:id/text1\" /><TextView android:id=\"@android:id/text2\" /></LinearLayout>";
                default:
                    return null;
            }
        }
    }
}
