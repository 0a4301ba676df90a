using System;
using System.Threading.Tasks;

namespace ObsaDex.CloudServices.Sdk.Common
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Runs the continuation on the task's result. A fault or cancellation of the task, or an
        /// exception thrown by the continuation, passes to the returned task unwrapped.
        /// </summary>
        public static async Task<TResult> ContinueAndPropagateExceptions<T, TResult>(this Task<T> task, Func<T, TResult> continuation)
        {
            return continuation(await task.ConfigureAwait(false));
        }
    }
}
