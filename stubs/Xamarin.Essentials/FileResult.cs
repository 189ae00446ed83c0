// Stand-in for Xamarin.Essentials.FileResult: a file picked or captured, by its path.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }
}
