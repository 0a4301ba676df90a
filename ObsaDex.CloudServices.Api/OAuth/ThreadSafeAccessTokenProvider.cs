/*
 * Wraps another token provider so only one GetAccessTokenAsync call runs at a time, using a
 * one-slot SemaphoreSlim. Any later caller waits asynchronously for the slot instead of blocking a
 * thread.
 */
namespace ObsaDex.CloudServices.Api.OAuth
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public class ThreadSafeAccessTokenProvider : IOauth2AccessTokenProvider, IDisposable
    {
        private readonly IOauth2AccessTokenProvider _wrappedProvider;
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private bool isDisposed;

        public ThreadSafeAccessTokenProvider(IOauth2AccessTokenProvider wrappedProvider)
        {
            _wrappedProvider = wrappedProvider;
        }

        public string ClientId
        {
            get { return _wrappedProvider.ClientId; }
        }

        /// <summary>
        /// The slot is released in finally, so a failing wrapped call does not leave later callers
        /// waiting forever.
        /// </summary>
        public async Task<ObsaDexAccessToken> GetAccessTokenAsync()
        {
            await _semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                return await _wrappedProvider.GetAccessTokenAsync().ConfigureAwait(false);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the semaphore is disposed; the wrapped provider is not disposed here, and repeated
        /// calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _semaphore.Dispose();
            }

            isDisposed = true;
        }
    }
}
