// Stand-in for Xamarin.Essentials.FileSystem (the served package throws on net10.0): the app's
// data folder is the personal folder, as for PCLStorage's local storage.
using System;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    }
}
