// Stand-in for Mono.Android's Java.IO and Java.Util: java.io.File over the host's file system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Java.IO
{
    public interface ISerializable : Android.Runtime.IJavaObject { }
    public interface ICloseable : Android.Runtime.IJavaObject { void Close(); }

    public class File : Java.Lang.Object, ISerializable, Java.Lang.IComparable
    {
        public static readonly string Separator = "/";
        public static readonly char SeparatorChar = '/';
        public static readonly string PathSeparator = ":";
        public File(string pathname) { Path = pathname ?? throw new Java.Lang.NullPointerException(); }
        public File(string parent, string child) { Path = parent == null ? child : System.IO.Path.Combine(parent, child); }
        public File(File parent, string child) { Path = parent == null ? child : System.IO.Path.Combine(parent.Path, child); }
        public File(Java.Net.URI uri) { Path = uri.Path; }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public File AbsoluteFile => new File(AbsolutePath);
        public string CanonicalPath => AbsolutePath;
        public File CanonicalFile => AbsoluteFile;
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string Parent => System.IO.Path.GetDirectoryName(Path.TrimEnd('/'));
        public File ParentFile => Parent == null ? null : new File(Parent);
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);
        public bool IsHidden => Name.StartsWith(".");
        public bool IsAbsolute => Path.StartsWith("/");
        public long FreeSpace => new DriveInfo(AbsolutePath).AvailableFreeSpace;
        public long TotalSpace => new DriveInfo(AbsolutePath).TotalSize;
        public long UsableSpace => FreeSpace;
        public bool Exists() => IsFile || IsDirectory;
        public bool CanRead() => Exists();
        public bool CanWrite() => Exists();
        public long Length() => IsFile ? new FileInfo(Path).Length : 0;
        public long LastModified() => Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Path)).ToUnixTimeMilliseconds() : 0;
        public bool SetLastModified(long time) { System.IO.File.SetLastWriteTimeUtc(Path, DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime); return true; }
        public bool Delete()
        {
            try
            {
                if (IsFile) { System.IO.File.Delete(Path); return true; }
                if (IsDirectory && !Directory.EnumerateFileSystemEntries(Path).Any()) { Directory.Delete(Path); return true; }
            }
            catch (IOException) { }
            return false;
        }
        public void DeleteOnExit() { }
        public bool Mkdir() { if (Exists() || ParentFile?.IsDirectory == false) return false; Directory.CreateDirectory(Path); return true; }
        public bool Mkdirs() { if (Exists()) return false; Directory.CreateDirectory(Path); return true; }
        public bool CreateNewFile() { if (Exists()) return false; using (System.IO.File.Create(Path)) { } return true; }
        public bool RenameTo(File dest) { try { if (IsDirectory) Directory.Move(Path, dest.Path); else System.IO.File.Move(Path, dest.Path, true); return true; } catch (IOException) { return false; } }
        public string[] List() => IsDirectory ? Directory.GetFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null;
        public File[] ListFiles() => IsDirectory ? Directory.GetFileSystemEntries(Path).Select(p => new File(p)).ToArray() : null;
        public bool SetReadable(bool readable) => true;
        public bool SetWritable(bool writable) => true;
        public bool SetExecutable(bool executable) => true;
        public Java.Net.URI ToURI() => new Java.Net.URI("file://" + AbsolutePath);
        public int CompareTo(Java.Lang.Object o) => string.CompareOrdinal(Path, (o as File)?.Path);
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var dir = directory?.Path ?? Android.Host.Device.CacheDir;
            var p = System.IO.Path.Combine(dir, prefix + Guid.NewGuid().ToString("N").Substring(0, 8) + (suffix ?? ".tmp"));
            using (System.IO.File.Create(p)) { }
            return new File(p);
        }
        public static File CreateTempFile(string prefix, string suffix) => CreateTempFile(prefix, suffix, null);
        public override string ToString() => Path;
        public override bool Equals(object obj) => obj is File f && f.Path == Path;
        public override int GetHashCode() => Path.GetHashCode();
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class OutputStream : Java.Lang.Object, ICloseable
    {
        protected readonly Stream stream;
        protected OutputStream() { }
        internal OutputStream(Stream s) { stream = s; }
        public virtual void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
        public virtual void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public virtual void Write(int b) => stream.WriteByte((byte)b);
        public virtual void Flush() => stream.Flush();
        public System.Threading.Tasks.Task WriteAsync(byte[] buffer, int offset, int count) => stream.WriteAsync(buffer, offset, count);
        public System.Threading.Tasks.Task WriteAsync(byte[] buffer) => stream.WriteAsync(buffer, 0, buffer.Length);
        public virtual void Close() => stream.Dispose();
        protected override void Dispose(bool disposing) { if (disposing) stream?.Dispose(); base.Dispose(disposing); }
        public static implicit operator Stream(OutputStream o) => o.stream;
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(string name) : base(System.IO.File.Create(name)) { }
        public FileOutputStream(string name, bool append) : base(new FileStream(name, append ? FileMode.Append : FileMode.Create)) { }
        public FileOutputStream(File file) : this(file.Path) { }
        public FileOutputStream(File file, bool append) : this(file.Path, append) { }
        public Java.Nio.Channels.FileChannel Channel => new Java.Nio.Channels.FileChannel(stream);
    }

    public class InputStream : Java.Lang.Object, ICloseable
    {
        protected readonly Stream stream;
        internal InputStream(Stream s) { stream = s; }
        public virtual int Read() => stream.ReadByte();
        public virtual int Read(byte[] b) { int n = stream.Read(b, 0, b.Length); return n == 0 ? -1 : n; }
        public virtual int Read(byte[] b, int off, int len) { int n = stream.Read(b, off, len); return n == 0 ? -1 : n; }
        public virtual int Available() => (int)(stream.Length - stream.Position);
        public virtual void Close() => stream.Dispose();
        public static implicit operator Stream(InputStream i) => i.stream;
    }

    public class Reader : Java.Lang.Object, ICloseable
    {
        internal readonly TextReader reader;
        internal Reader(TextReader reader) { this.reader = reader; }
        public virtual void Close() => reader.Dispose();
    }

    public class InputStreamReader : Reader
    {
        public InputStreamReader(Stream @in) : base(new StreamReader(@in)) { }
    }

    public class BufferedReader : Reader
    {
        public BufferedReader(Reader @in) : base(@in.reader) { }
        public string ReadLine() => reader.ReadLine();
    }

    public class PrintWriter : Java.Lang.Object, ICloseable
    {
        readonly StreamWriter writer;
        public PrintWriter(Stream @out) { writer = new StreamWriter(@out, new System.Text.UTF8Encoding(false), 1024, true); }
        public void Print(string s) => writer.Write(s);
        public void Println(string s) => writer.WriteLine(s);
        public void Flush() => writer.Flush();
        public void Close() => writer.Dispose();
    }
}

namespace Java.Nio.Channels
{
    public class FileChannel : Java.Lang.Object
    {
        readonly Stream stream;
        internal FileChannel(Stream stream) { this.stream = stream; }
        public long Size() => stream.Length;
        public long TransferTo(long position, long count, FileChannel target)
        {
            stream.Position = position;
            var buf = new byte[81920];
            long done = 0;
            while (done < count)
            {
                int n = stream.Read(buf, 0, (int)Math.Min(buf.Length, count - done));
                if (n <= 0) break;
                target.stream.Write(buf, 0, n);
                done += n;
            }
            return done;
        }
        public long TransferFrom(FileChannel src, long position, long count) => src.TransferTo(0, count, this);
        public void Close() => stream.Dispose();
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; } = "";
        public static Locale Default { get; set; } = new Locale("pt", "BR");
        public static Locale English => new Locale("en");
        public static Locale Us => new Locale("en", "US");
        public static Locale Root => new Locale("");
        public static void SetDefault(Locale locale) => Default = locale;
        public string DisplayLanguage => Language;
        public string ToLanguageTag() => string.IsNullOrEmpty(Country) ? Language : Language + "-" + Country;
        public static Locale ForLanguageTag(string tag) { var p = tag.Split('-', '_'); return p.Length > 1 ? new Locale(p[0], p[1]) : new Locale(p[0]); }
        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }

    public class Date : Java.Lang.Object
    {
        public Date() { Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public Date(long time) { Time = time; }
        public long Time { get; set; }
    }

    public interface IList : Android.Runtime.IJavaObject, System.Collections.IList { }
    public interface IMap : Android.Runtime.IJavaObject { }

    public class Hashtable : Java.Lang.Object, IMap
    {
        readonly Dictionary<Java.Lang.Object, Java.Lang.Object> map = new Dictionary<Java.Lang.Object, Java.Lang.Object>();
        public bool ContainsKey(Java.Lang.Object key) { lock (map) return map.ContainsKey(key); }
        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value) { lock (map) { map.TryGetValue(key, out var old); map[key] = value; return old; } }
        public Java.Lang.Object Get(Java.Lang.Object key) { lock (map) return map.TryGetValue(key, out var v) ? v : null; }
        public int Size() { lock (map) return map.Count; }
    }

    public class HashMap : Java.Lang.Object, IMap
    {
        readonly Dictionary<object, object> map = new Dictionary<object, object>();
        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value) { map[key] = value; return value; }
        public Java.Lang.Object Get(Java.Lang.Object key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object : null;
        public int Size() => map.Count;
    }

    public class Calendar : Java.Lang.Object
    {
        public const int Year = 1, Month = 2, DayOfMonth = 5, Date = 5, HourOfDay = 11, Hour = 10, Minute = 12, Second = 13, Millisecond = 14, DayOfWeek = 7, DayOfYear = 6, WeekOfYear = 3;
        DateTime value = DateTime.Now;
        public static Calendar Instance => new Calendar();
        public static Calendar GetInstance(Locale l) => new Calendar();
        public long TimeInMillis { get => new DateTimeOffset(value).ToUnixTimeMilliseconds(); set => this.value = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime; }
        public Date Time { get => new Date(TimeInMillis); set => TimeInMillis = value.Time; }
        public int Get(int field) => field switch
        {
            Year => value.Year, Month => value.Month - 1, DayOfMonth => value.Day, HourOfDay => value.Hour, Hour => value.Hour % 12,
            Minute => value.Minute, Second => value.Second, Millisecond => value.Millisecond, DayOfWeek => (int)value.DayOfWeek + 1,
            DayOfYear => value.DayOfYear, _ => 0,
        };
        public void Set(int field, int v)
        {
            value = field switch
            {
                Year => value.AddYears(v - value.Year), Month => value.AddMonths(v - (value.Month - 1)), DayOfMonth => value.AddDays(v - value.Day),
                HourOfDay => value.AddHours(v - value.Hour), Minute => value.AddMinutes(v - value.Minute), Second => value.AddSeconds(v - value.Second),
                Millisecond => value.AddMilliseconds(v - value.Millisecond), _ => value,
            };
        }
        public void Set(int year, int month, int date) => value = new DateTime(year, month + 1, date, value.Hour, value.Minute, value.Second);
        public void Set(int year, int month, int date, int hourOfDay, int minute) => value = new DateTime(year, month + 1, date, hourOfDay, minute, 0);
        public void Set(int year, int month, int date, int hourOfDay, int minute, int second) => value = new DateTime(year, month + 1, date, hourOfDay, minute, second);
        public void Add(int field, int amount)
        {
            value = field switch
            {
                Year => value.AddYears(amount), Month => value.AddMonths(amount), DayOfMonth => value.AddDays(amount), DayOfYear => value.AddDays(amount),
                HourOfDay => value.AddHours(amount), Hour => value.AddHours(amount), Minute => value.AddMinutes(amount), Second => value.AddSeconds(amount), _ => value,
            };
        }
        public int GetActualMaximum(int field) => field == DayOfMonth ? DateTime.DaysInMonth(value.Year, value.Month) : 0;
    }
}

namespace Java.Text
{
    public class NumberFormat : Java.Lang.Object
    {
        public static NumberFormat NumberInstance => new NumberFormat();
        public static NumberFormat Instance => new NumberFormat();
        public static NumberFormat GetInstance(Java.Util.Locale locale) => new NumberFormat();
        public static NumberFormat GetNumberInstance(Java.Util.Locale locale) => new NumberFormat();
        public int MaximumFractionDigits { get; set; } = 3;
        public int MinimumFractionDigits { get; set; }
        public string Format(double number) => number.ToString("N" + Math.Min(MaximumFractionDigits, Math.Max(MinimumFractionDigits, FractionDigits(number))), System.Globalization.CultureInfo.CurrentCulture);
        int FractionDigits(double n) { var s = n.ToString("0.###############", System.Globalization.CultureInfo.InvariantCulture); int i = s.IndexOf('.'); return i < 0 ? 0 : s.Length - i - 1; }
    }
}

namespace Java.Net
{
    public class URI : Java.Lang.Object
    {
        readonly Uri uri;
        public URI(string s) { uri = new Uri(s, UriKind.RelativeOrAbsolute); }
        public string Path => uri.IsAbsoluteUri ? uri.LocalPath : uri.OriginalString;
        public override string ToString() => uri.OriginalString;
    }

    public class URL : Java.Lang.Object
    {
        readonly Uri uri;
        public URL(string spec) { uri = new Uri(spec); }
        public string Host => uri.Host;
        public string Path => uri.AbsolutePath;
        public int Port => uri.Port;
        public string Protocol => uri.Scheme;
        public URLConnection OpenConnection() => new HttpURLConnection(uri);
        public override string ToString() => uri.ToString();
    }

    public class URLConnection : Java.Lang.Object
    {
        public int ConnectTimeout { get; set; }
        public int ReadTimeout { get; set; }
        public virtual void Connect() { }
    }

    /// <summary>Runs the request with .NET's HttpClient.</summary>
    public class HttpURLConnection : URLConnection
    {
        readonly Uri uri;
        System.Net.Http.HttpResponseMessage response;
        protected internal HttpURLConnection(Uri uri) { this.uri = uri; }
        public string RequestMethod { get; set; } = "GET";
        readonly Dictionary<string, string> requestProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public void SetRequestProperty(string key, string value) => requestProperties[key] = value;
        public override void Connect()
        {
            using var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromMilliseconds(ConnectTimeout > 0 ? ConnectTimeout + Math.Max(ReadTimeout, 0) : 100000) };
            var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod(RequestMethod), uri);
            if (body.Length > 0) request.Content = new System.Net.Http.ByteArrayContent(body.ToArray());
            foreach (var p in requestProperties)
                if (!request.Headers.TryAddWithoutValidation(p.Key, p.Value) && request.Content != null)
                    request.Content.Headers.TryAddWithoutValidation(p.Key, p.Value);
            try { response = client.Send(request); }
            catch (System.Net.Http.HttpRequestException e) { throw new ConnectException(e.Message); }
            catch (System.Threading.Tasks.TaskCanceledException e) { throw new SocketTimeoutException(e.Message); }
        }
        public int ResponseCode { get { if (response == null) Connect(); return (int)response.StatusCode; } }
        public bool DoOutput { get; set; }
        public bool DoInput { get; set; } = true;
        public string ContentType => response?.Content.Headers.ContentType?.ToString();
        public Stream InputStream { get { if (response == null) Connect(); return response.Content.ReadAsStream(); } }
        readonly MemoryStream body = new MemoryStream();
        public Stream OutputStream => body;
        public void SetFixedLengthStreamingMode(int contentLength) { }
        public void Disconnect() => response?.Dispose();
    }

    public class ConnectException : Java.IO.IOException { public ConnectException(string message) : base(message) { } public ConnectException() { } }
    public class SocketTimeoutException : Java.IO.IOException { public SocketTimeoutException(string message) : base(message) { } public SocketTimeoutException() { } }

}
