// Stand-in for Mono.Android's Android.Runtime and Java.Interop (no Java VM here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; }
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception that escapes a UI-thread callback; the host stops the app
        /// when no handler marks it handled.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        public static bool RaiseUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null) return null;
            if (instance is TResult r) return r;
            throw new InvalidCastException($"{instance.GetType().FullName} is not {typeof(TResult).FullName}");
        }
    }

    public class JavaList : Java.Lang.Object, IList
    {
        readonly ArrayList items = new ArrayList();
        public JavaList() { }
        public JavaList(IEnumerable items) { foreach (var i in items) this.items.Add(i); }
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public bool IsFixedSize => false;
        public bool IsReadOnly => false;
        public int Count => items.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public int Add(object value) => items.Add(value);
        public void Clear() => items.Clear();
        public bool Contains(object value) => items.Contains(value);
        public void CopyTo(Array array, int index) => items.CopyTo(array, index);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        public void Remove(object value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
    }

    public class JavaList<T> : JavaList, IList<T>
    {
        public JavaList() { }
        public JavaList(IEnumerable<T> items) : base(items) { }
        public new T this[int index] { get => (T)base[index]; set => base[index] = value; }
        public void Add(T item) => base.Add(item);
        public bool Contains(T item) => base.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => base.CopyTo(array, arrayIndex);
        public int IndexOf(T item) => base.IndexOf(item);
        public void Insert(int index, T item) => base.Insert(index, item);
        public bool Remove(T item) { bool had = base.Contains(item); base.Remove(item); return had; }
        public new IEnumerator<T> GetEnumerator() { foreach (var o in (IEnumerable)this) yield return (T)o; }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public static class JavaObjectExtensions
    {
        public static TResult JavaCast<TResult>(this Android.Runtime.IJavaObject instance) where TResult : class, Android.Runtime.IJavaObject
            => Android.Runtime.Extensions.JavaCast<TResult>(instance);
    }
}
