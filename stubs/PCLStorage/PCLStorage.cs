// Stand-in for PCLStorage (not served here): the members the project calls, as real file
// operations over System.IO.
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum ExistenceCheckResult
    {
        NotFound = 0,
        FileExists = 1,
        FolderExists = 2
    }

    public enum CreationCollisionOption
    {
        GenerateUniqueName = 0,
        ReplaceExisting = 1,
        FailIfExists = 2,
        OpenIfExists = 3
    }

    public enum FileAccess
    {
        Read = 0,
        ReadAndWrite = 1
    }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken));
        Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken));
        Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default(CancellationToken));
        Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
        Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken));
    }

    public class FileSystemFile : IFile
    {
        public FileSystemFile(string path)
        {
            Path = path;
        }

        public string Name { get { return System.IO.Path.GetFileName(Path); } }
        public string Path { get; private set; }

        public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken))
        {
            Stream s = fileAccess == FileAccess.Read
                ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite)
                : new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite);
            return Task.FromResult(s);
        }

        public Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!File.Exists(Path))
                throw new FileNotFoundException(Path);
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }

    public class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = path;
        }

        public string Name { get { return System.IO.Path.GetFileName(Path); } }
        public string Path { get; private set; }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken))
        {
            Directory.CreateDirectory(Path);
            string full = System.IO.Path.Combine(Path, desiredName);
            if (File.Exists(full))
            {
                switch (option)
                {
                    case CreationCollisionOption.FailIfExists:
                        throw new IOException("File already exists: " + full);
                    case CreationCollisionOption.OpenIfExists:
                        return Task.FromResult<IFile>(new FileSystemFile(full));
                    case CreationCollisionOption.GenerateUniqueName:
                        string name = System.IO.Path.GetFileNameWithoutExtension(desiredName), ext = System.IO.Path.GetExtension(desiredName);
                        for (int i = 2; File.Exists(full); i++)
                            full = System.IO.Path.Combine(Path, name + " (" + i + ")" + ext);
                        break;
                }
            }
            File.WriteAllBytes(full, new byte[0]);
            return Task.FromResult<IFile>(new FileSystemFile(full));
        }

        public Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            string full = System.IO.Path.Combine(Path, name);
            if (!File.Exists(full))
                throw new FileNotFoundException(full);
            return Task.FromResult<IFile>(new FileSystemFile(full));
        }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            string full = System.IO.Path.Combine(Path, name);
            if (File.Exists(full)) return Task.FromResult(ExistenceCheckResult.FileExists);
            if (Directory.Exists(full)) return Task.FromResult(ExistenceCheckResult.FolderExists);
            return Task.FromResult(ExistenceCheckResult.NotFound);
        }
    }

    /// <summary>
    /// File system rooted at a local folder (the app's data folder; a setting of the host).
    /// </summary>
    public class LocalFileSystem : IFileSystem
    {
        public LocalFileSystem(string localStoragePath)
        {
            LocalStorage = new FileSystemFolder(localStoragePath);
        }

        public IFolder LocalStorage { get; private set; }

        public Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult<IFile>(File.Exists(path) ? new FileSystemFile(path) : null);
        }
    }

    /// <summary>
    /// The app's file system: its local storage is the personal folder (the app's files folder on a
    /// device; the runner points it at its data folder).
    /// </summary>
    public static class FileSystem
    {
        public static IFileSystem Current => new LocalFileSystem(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
    }

    public static class FileExtensions
    {
        public static async Task<string> ReadAllTextAsync(this IFile file)
        {
            using (var s = await file.OpenAsync(FileAccess.Read))
            using (var r = new StreamReader(s))
                return await r.ReadToEndAsync();
        }

        public static async Task WriteAllTextAsync(this IFile file, string contents)
        {
            using (var s = await file.OpenAsync(FileAccess.ReadAndWrite))
            {
                s.SetLength(0);
                using (var w = new StreamWriter(s))
                    await w.WriteAsync(contents);
            }
        }
    }
}
