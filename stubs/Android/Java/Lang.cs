// Stands in for Java.Lang (Mono.Android): the base Object of every bound type, java.lang.String as ICharSequence,
// System.currentTimeMillis, and the Java exceptions the stand-in throws where Android would.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object()
        {
        }

        /// <summary>
        /// The handle and the ownership argument are ignored, and Handle always reads IntPtr.Zero
        /// because no Java peer stands behind these objects; a bound Mono.Android object's Handle
        /// is its JNI reference.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public override string ToString() => value;
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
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

    public class ClassCastException : RuntimeException
    {
        public ClassCastException(string message) : base(message)
        {
        }
    }
}
