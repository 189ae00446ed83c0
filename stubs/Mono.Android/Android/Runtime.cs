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
