// Stand-in for Xamarin.Essentials.Preferences (the served package throws on net10.0): the values
// are kept in the app's shared preferences file of this host.
using Android.App;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        const string Arquivo = "xamarin.essentials";

        static ISharedPreferences Store => Application.Context.GetSharedPreferences(Arquivo, FileCreationMode.Private);

        public static bool ContainsKey(string key) => Store.Contains(key);

        public static void Remove(string key) => Store.Edit().Remove(key).Commit();

        public static void Clear() => Store.Edit().Clear().Commit();

        public static void Set(string key, string value) => Store.Edit().PutString(key, value).Commit();
        public static void Set(string key, bool value) => Store.Edit().PutBoolean(key, value).Commit();
        public static void Set(string key, int value) => Store.Edit().PutInt(key, value).Commit();
        public static void Set(string key, long value) => Store.Edit().PutLong(key, value).Commit();

        public static string Get(string key, string defaultValue) => Store.GetString(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Store.GetBoolean(key, defaultValue);
        public static int Get(string key, int defaultValue) => Store.GetInt(key, defaultValue);
        public static long Get(string key, long defaultValue) => Store.GetLong(key, defaultValue);
    }
}
