using System;
using System.Collections;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// A successful result: the data read and the message that goes with it. When the data is a
    /// list, the result reads as that list, so a picker can list its items directly.
    /// </summary>
    public class Success<T> : IList
    {
        public T Data { get; set; }

        public string Message { get; set; }

        private IList Itens => Data as IList ?? Array.Empty<object>();

        public object this[int index] { get => Itens[index]; set => Itens[index] = value; }
        public bool IsFixedSize => Itens.IsFixedSize;
        public bool IsReadOnly => Itens.IsReadOnly;
        public int Count => Itens.Count;
        public bool IsSynchronized => Itens.IsSynchronized;
        public object SyncRoot => Itens.SyncRoot;
        public int Add(object value) => Itens.Add(value);
        public void Clear() => Itens.Clear();
        public bool Contains(object value) => Itens.Contains(value);
        public int IndexOf(object value) => Itens.IndexOf(value);
        public void Insert(int index, object value) => Itens.Insert(index, value);
        public void Remove(object value) => Itens.Remove(value);
        public void RemoveAt(int index) => Itens.RemoveAt(index);
        public void CopyTo(Array array, int index) => Itens.CopyTo(array, index);
        public IEnumerator GetEnumerator() => Itens.GetEnumerator();
    }
}
