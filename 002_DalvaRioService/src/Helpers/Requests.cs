using System;
using System.Threading.Tasks;

namespace DalvaRio.Service.Helpers
{
    public static class Requests
    {
        /// <summary>
        /// Runs the action and runs it again when it throws, up to maxTries times in all. The
        /// exception of the last try reaches the caller. A result, whatever its status, is
        /// returned at once.
        /// </summary>
        public async static Task<T> RetryOnFault<T>(Func<Task<T>> action, int maxTries = 3)
        {
            for (int i = 1; ; i++)
            {
                try
                {
                    return await action();
                }
                catch (Exception) when (i < maxTries)
                {
                }
            }
        }
    }
}
