using System;

namespace DalvaRio.Infra
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs action with o as T when o is a T; otherwise does nothing.
        /// </summary>
        public static void TryCast<T>(this object o, Action<T> action) where T : class
        {
            if (o is T t)
            {
                action(t);
            }
        }
    }
}
