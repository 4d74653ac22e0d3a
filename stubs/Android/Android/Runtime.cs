// Stands in for Android.Runtime (Mono.Android): the unhandled-exception hook, JNI handle ownership, the
// [GeneratedEnum] marker, and ResourceIdManager (resource ids are fixed constants here, so nothing to update).
using System;

namespace Android.Runtime
{
    public static class AndroidEnvironment
    {
        /// <summary>Raised when an exception escapes work running on the main thread.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(Exception exception)
        {
            var handler = UnhandledExceptionRaiser;
            if (handler == null)
                return;
            foreach (EventHandler<RaiseThrowableEventArgs> one in handler.GetInvocationList())
            {
                try
                {
                    one(null, new RaiseThrowableEventArgs(exception));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("error in UnhandledExceptionRaiser: " + ex.Message);
                }
            }
        }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
