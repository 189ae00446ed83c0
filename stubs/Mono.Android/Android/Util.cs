// Stand-in for Mono.Android's Android.Util: Log writes to stderr, display metrics of a tablet.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Util
{

    public static class Log
    {
        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            return 0;
        }
        static string F(string format, object[] args) => args == null || args.Length == 0 ? format : string.Format(format, args);
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Verbose(string tag, string format, params object[] args) => Write("V", tag, F(format, args));
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, F(format, args));
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write("I", tag, F(format, args));
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Warn(string tag, string format, params object[] args) => Write("W", tag, F(format, args));
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Error(string tag, string format, params object[] args) => Write("E", tag, F(format, args));
        public static int Error(string tag, Java.Lang.Throwable tr, string msg) => Write("E", tag, msg + "\n" + tr);
        public static int Wtf(string tag, string msg) => Write("A", tag, msg);
        public static int Wtf(string tag, string format, params object[] args) => Write("A", tag, F(format, args));
        public static string GetStackTraceString(Java.Lang.Throwable tr) => tr?.ToString();
    }

    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string @namespace, string name);
        bool GetAttributeBooleanValue(string @namespace, string attribute, bool defaultValue);
        int GetAttributeIntValue(string @namespace, string attribute, int defaultValue);
        float GetAttributeFloatValue(string @namespace, string attribute, float defaultValue);
        int GetAttributeResourceValue(string @namespace, string attribute, int defaultValue);
        int GetAttributeResourceValue(int index, int defaultValue);
        string IdAttribute { get; }
        string ClassAttribute { get; }
        string PositionDescription { get; }
        int StyleAttribute { get; }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density = 1f;
        public float ScaledDensity = 1f;
        public int WidthPixels = 800;
        public int HeightPixels = 1280;
        public float Xdpi = 160f;
        public float Ydpi = 160f;
    }
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public int Data;
        public int ResourceId;
        public int Type;
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : unit == ComplexUnitType.Sp ? value * metrics.ScaledDensity : value;
        public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics) => data;
    }

    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException() { }
        public AndroidException(string message) : base(message) { }
    }

    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException() { }
        public AndroidRuntimeException(string message) : base(message) { }
        public AndroidRuntimeException(string message, Exception inner) : base(message) { }
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, bool> map = new SortedDictionary<int, bool>();
        public void Put(int key, bool value) => map[key] = value;
        public bool Get(int key) => map.TryGetValue(key, out var v) && v;
        public bool Get(int key, bool valueIfKeyNotFound) => map.TryGetValue(key, out var v) ? v : valueIfKeyNotFound;
        public int Size() => map.Count;
        public int KeyAt(int index) { int i = 0; foreach (var k in map.Keys) if (i++ == index) return k; throw new IndexOutOfRangeException(); }
        public bool ValueAt(int index) => map[KeyAt(index)];
        public void Delete(int key) => map.Remove(key);
        public void Clear() => map.Clear();
    }
}
