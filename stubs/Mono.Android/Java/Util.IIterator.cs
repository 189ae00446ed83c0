// Stand-in for Java.Lang.IIterable / Java.Util.IIterator (no Java runtime here): iteration over a
// .NET list.
using System.Collections.Generic;

namespace Java.Util
{
    public interface IIterator : Android.Runtime.IJavaObject
    {
        bool HasNext { get; }
        Java.Lang.Object Next();
    }
}

namespace Java.Lang
{
    public interface IIterable : Android.Runtime.IJavaObject
    {
        Java.Util.IIterator Iterator();
    }

    /// <summary>An iterable over the items of a list (the stand-ins' lists handed to Java-style callers).</summary>
    public class ListIterable<T> : Java.Lang.Object, IIterable, IEnumerable<T> where T : Java.Lang.Object
    {
        readonly List<T> items;
        public ListIterable(IEnumerable<T> items) { this.items = new List<T>(items); }
        public Java.Util.IIterator Iterator() => new ListIterator(items);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();

        class ListIterator : Java.Lang.Object, Java.Util.IIterator
        {
            readonly List<T> items; int next;
            public ListIterator(List<T> items) { this.items = items; }
            public bool HasNext => next < items.Count;
            public Java.Lang.Object Next() => items[next++];
        }
    }
}
