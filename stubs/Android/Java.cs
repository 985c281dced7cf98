// Stand-in for Mono.Android's Java.Lang bindings: the Java object base (its handle, class and
// disposal), Runnable, the system clock, reflection over declared fields, and the exceptions.
using System;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// The Java peer's handle: zero once the object is disposed.
        /// </summary>
        public IntPtr Handle => disposed ? IntPtr.Zero : (IntPtr)1;

        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) => disposed = true;
    }

    public class Class
    {
        private readonly Type type;

        internal Class(Type type) => this.type = type;

        /// <summary>
        /// The Java name: the lower-cased namespace and the type name, as android.widget.ScrollView.
        /// </summary>
        public string Name => type.Namespace?.ToLowerInvariant() + "." + type.Name;

        public Class Superclass => type.BaseType == null ? null : new Class(type.BaseType);

        public Reflect.Field GetDeclaredField(string name) =>
            new Reflect.Field(type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                ?? throw new NoSuchFieldException(name));
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action action;

        public Runnable(Action action) => this.action = action;

        public void Run() => action();
    }

    public static class JavaSystem
    {
        /// <summary>
        /// The main looper's clock, which the window moves on.
        /// </summary>
        public static long CurrentTimeMillis() => Android.OS.Looper.MainLooper.Now;
    }

    public sealed class String : Object
    {
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message)
        {
        }

        public void PrintStackTrace() => Console.Error.WriteLine(this);
    }

    public class RuntimeException : Throwable
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class NoSuchFieldException : Throwable
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }

    public class IllegalAccessException : Throwable
    {
        public IllegalAccessException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public class Field
    {
        private readonly FieldInfo field;

        internal Field(FieldInfo field) => this.field = field;

        public bool Accessible { get; set; }

        /// <summary>
        /// The field's value; a field that is not public must be made accessible first.
        /// </summary>
        public Java.Lang.Object Get(Java.Lang.Object obj) =>
            Accessible || field.IsPublic ? (Java.Lang.Object)field.GetValue(obj) : throw new IllegalAccessException(field.Name);
    }
}
