// Stand-in for Mono.Android's Java.Lang binding (no Java VM here): plain .NET objects.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IEnumerable<char>, IJavaObject, IDisposable
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public interface IRunnable : IJavaObject, IDisposable
    {
        void Run();
    }

    public interface IComparable : IJavaObject { int CompareTo(Java.Lang.Object o); }

    public class Object : IJavaObject, IDisposable
    {
        static long nextHandle = 1;
        IntPtr handle;

        public Object() { handle = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle)); }
        public Object(IntPtr handle, JniHandleOwnership transfer) { this.handle = handle == IntPtr.Zero ? new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle)) : handle; }

        public IntPtr Handle => handle;
        public Class Class => new Class(GetType());
        public virtual void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
        public virtual bool Equals(Java.Lang.Object obj) => base.Equals(obj);
        public override bool Equals(object obj) => base.Equals(obj);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => base.ToString();
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class => null;

        // .NET values put where the Java API takes a java.lang.Object are boxed like Xamarin does.
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(float value) => new Float(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(JavaObjectExtensions.ToNetObject(value));
        public static explicit operator long(Object value) => Convert.ToInt64(JavaObjectExtensions.ToNetObject(value));
        public static explicit operator bool(Object value) => Convert.ToBoolean(JavaObjectExtensions.ToNetObject(value));
        public static explicit operator double(Object value) => Convert.ToDouble(JavaObjectExtensions.ToNetObject(value));

        /// <summary>A Java array holding the values.</summary>
        public static Object FromArray<T>(T[] value) => value == null ? null : new JavaArray(System.Linq.Enumerable.Cast<object>(value));
        /// <summary>The array's values as java.lang.Objects (.NET values wrapped like FromNet does).</summary>
        public Object[] ToArray() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(ToArray<object>(), FromNet));
        public T[] ToArray<T>() => this is JavaArray a ? System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<T>(a.Items)) : throw new InvalidCastException(GetType().FullName + " is not an array");

        /// <summary>Wraps a .NET object where the Java API takes a java.lang.Object.</summary>
        public static Object FromNet(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o;
                case string s: return new String(s);
                default: return new JavaObject(value);
            }
        }
    }

    /// <summary>A .NET object carried where Java wants a java.lang.Object (Xamarin's JavaObject).</summary>
    public class JavaObject : Object
    {
        public JavaObject(object instance) { Instance = instance; }
        public object Instance { get; }
        public override string ToString() => Instance?.ToString();
        public override bool Equals(object obj) => obj is JavaObject j ? Equals(Instance, j.Instance) : Equals(Instance, obj);
        public override int GetHashCode() => Instance?.GetHashCode() ?? 0;
    }

    /// <summary>A java array (Object.FromArray).</summary>
    public sealed class JavaArray : Object
    {
        public JavaArray(IEnumerable<object> items) { Items = new List<object>(items); }
        public IReadOnlyList<object> Items { get; }
    }

    public static class JavaObjectExtensions
    {
        public static object ToNetObject(Object value)
        {
            switch (value)
            {
                case null: return null;
                case JavaObject j: return j.Instance;
                case String s: return s.ToString();
                case Integer i: return i.IntValue();
                case Long l: return l.LongValue();
                case Boolean b: return b.BooleanValue();
                case Double d: return d.DoubleValue();
                case Float f: return f.FloatValue();
                default: return value;
            }
        }
    }

    public class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public string CanonicalName => Type.FullName;
        public static Class FromType(Type type) => new Class(type);
        public static Class ForName(string name) => new Class(Type.GetType(name));
        public override string ToString() => "class " + Type.FullName;
    }

    public sealed class String : Object, ICharSequence, IComparable
    {
        readonly string value;
        public String() : this("") { }
        public String(string value) { this.value = value ?? ""; }
        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));
        public int CompareTo(Object o) => string.CompareOrdinal(value, o?.ToString());
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s ? s.value == value : obj is string t && t == value;
        public override int GetHashCode() => value.GetHashCode();
        public static implicit operator String(string s) => s == null ? null : new String(s);
    }

    public abstract class Number : Object, IConvertible
    {
        public abstract double DoubleValue();
        public virtual int IntValue() => (int)DoubleValue();
        public virtual long LongValue() => (long)DoubleValue();
        public virtual float FloatValue() => (float)DoubleValue();

        // as Mono.Android's boxed numbers: Convert.ToInt64(number) and the like take their value
        TypeCode IConvertible.GetTypeCode() => TypeCode.Object;
        bool IConvertible.ToBoolean(IFormatProvider p) => LongValue() != 0;
        byte IConvertible.ToByte(IFormatProvider p) => (byte)LongValue();
        char IConvertible.ToChar(IFormatProvider p) => (char)LongValue();
        DateTime IConvertible.ToDateTime(IFormatProvider p) => throw new InvalidCastException();
        decimal IConvertible.ToDecimal(IFormatProvider p) => (decimal)DoubleValue();
        double IConvertible.ToDouble(IFormatProvider p) => DoubleValue();
        short IConvertible.ToInt16(IFormatProvider p) => (short)LongValue();
        int IConvertible.ToInt32(IFormatProvider p) => IntValue();
        long IConvertible.ToInt64(IFormatProvider p) => LongValue();
        sbyte IConvertible.ToSByte(IFormatProvider p) => (sbyte)LongValue();
        float IConvertible.ToSingle(IFormatProvider p) => FloatValue();
        string IConvertible.ToString(IFormatProvider p) => ToString();
        object IConvertible.ToType(Type t, IFormatProvider p) => System.Convert.ChangeType(DoubleValue(), t, p);
        ushort IConvertible.ToUInt16(IFormatProvider p) => (ushort)LongValue();
        uint IConvertible.ToUInt32(IFormatProvider p) => (uint)LongValue();
        ulong IConvertible.ToUInt64(IFormatProvider p) => (ulong)LongValue();
    }

    public sealed class Integer : Number, IComparable
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public override double DoubleValue() => value;
        public override int IntValue() => value;
        public int CompareTo(Object o) => value.CompareTo(((Number)o).IntValue());
        public static Integer ValueOf(int i) => new Integer(i);
        public static int ParseInt(string s) => int.Parse(s);
        public static string ToString(int i) => i.ToString();
        public const int MaxValue = int.MaxValue;
        public const int MinValue = int.MinValue;
        public override string ToString() => value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i.value == value;
        public override int GetHashCode() => value;
    }

    public sealed class Long : Number
    {
        readonly long value;
        public Long(long value) { this.value = value; }
        public override double DoubleValue() => value;
        public override long LongValue() => value;
        public static Long ValueOf(long l) => new Long(l);
        public static long ParseLong(string s) => long.Parse(s);
        public override string ToString() => value.ToString();
        public override bool Equals(object obj) => obj is Long i && i.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Double : Number
    {
        readonly double value;
        public Double(double value) { this.value = value; }
        public override double DoubleValue() => value;
        public static Double ValueOf(double d) => new Double(d);
        public static double ParseDouble(string s) => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Double i && i.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Float : Number
    {
        readonly float value;
        public Float(float value) { this.value = value; }
        public override double DoubleValue() => value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public sealed class Boolean : Object
    {
        readonly bool value;
        public Boolean(bool value) { this.value = value; }
        public bool BooleanValue() => value;
        public static Boolean True => new Boolean(true);
        public static Boolean False => new Boolean(false);
        public override string ToString() => value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b.value == value;
        public override int GetHashCode() => value ? 1 : 0;
    }

    public sealed class StringBuilder : Object, ICharSequence
    {
        readonly System.Text.StringBuilder sb = new System.Text.StringBuilder();
        public StringBuilder() { }
        public StringBuilder(string s) { sb.Append(s); }
        public StringBuilder Append(string s) { sb.Append(s); return this; }
        public StringBuilder Append(object o) { sb.Append(o); return this; }
        public StringBuilder Insert(int offset, string s) { sb.Insert(offset, s); return this; }
        public StringBuilder Insert(int offset, object o) { sb.Insert(offset, o); return this; }
        public char CharAt(int index) => sb[index];
        public int Length() => sb.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(sb.ToString(start, end - start));
        public IEnumerator<char> GetEnumerator() => sb.ToString().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => sb.ToString();
    }

    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public IntPtr Handle => IntPtr.Zero;
        public virtual string LocalizedMessage => Message;
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
        public void Dispose() { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }

    public class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException() { }
        public UnsupportedOperationException(string message) : base(message) { }
    }

    public class Thread : Object
    {
        readonly Action action;
        System.Threading.Thread thread;
        public Thread(Action action) { this.action = action; }
        public Thread(IRunnable runnable) { action = runnable.Run; }
        public void Start() { thread = new System.Threading.Thread(() => action()) { IsBackground = true }; thread.Start(); }
        public void Join() => thread?.Join();
        public void Interrupt() { }
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
        public static Thread CurrentThread() => new Thread(() => { });
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static long NanoTime() => System.Diagnostics.Stopwatch.GetTimestamp() * (1000000000L / System.Diagnostics.Stopwatch.Frequency);
        public static string GetProperty(string key) => key == "line.separator" ? "\n" : null;
        public static void Gc() => GC.Collect();
        public static void Exit(int status) => System.Environment.Exit(status);
        public static string LineSeparator() => "\n";
    }

    public class Enum : Object { }
}
