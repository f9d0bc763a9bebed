using System;
using System.Threading;

namespace Utilizr.Win.Threading
{
    /// <summary>
    /// A named event shared by every session of the machine ("Global\" name).
    /// </summary>
    public class GlobalEventWaitHandle : EventWaitHandle
    {
        private GlobalEventWaitHandle(bool initialState, EventResetMode mode, string name)
            : base(initialState, mode, name)
        {
            _normalisedName = name;
        }

        /// <summary>The full ("Global") name of the event.</summary>
        public readonly string _normalisedName;

        /// <summary>
        /// Creates the event, or opens it when it exists already.
        /// </summary>
        public static GlobalEventWaitHandle New(bool initialState, string name, EventResetMode mode)
        {
            var fullName = name.StartsWith(@"Global\", StringComparison.OrdinalIgnoreCase) ? name : @"Global\" + name;
            return new GlobalEventWaitHandle(initialState, mode, fullName);
        }

        /// <summary>
        /// WaitOne that gives false instead of throwing when the handle was disposed (an event is never
        /// abandoned, so abandonAnyWaiters, kept for the mutex's callers, changes nothing).
        /// </summary>
        public bool SafeWaitOne(int millisecondsTimeout = -1, bool abandonAnyWaiters = true) => Extensions.WaitHandleExtensions.SafeWaitOne(this, millisecondsTimeout);
    }

    /// <summary>
    /// A named mutex shared by every session of the machine ("Global\" name).
    /// </summary>
    public class GlobalMutex : IDisposable
    {
        private readonly Mutex _mutex;

        private GlobalMutex(bool initiallyOwned, string name)
        {
            _mutex = new Mutex(initiallyOwned, name);
        }

        public static GlobalMutex New(string name, bool initiallyOwned) => New(initiallyOwned, name);

        /// <summary>
        /// Takes the mutex; an abandoned mutex counts as taken when abandonAnyWaiters is set.
        /// False when the wait timed out or the mutex was disposed.
        /// </summary>
        public bool SafeWaitOne(int millisecondsTimeout = -1, bool abandonAnyWaiters = true)
        {
            try
            {
                return _mutex.WaitOne(millisecondsTimeout);
            }
            catch (AbandonedMutexException)
            {
                return abandonAnyWaiters;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        public static GlobalMutex New(bool initiallyOwned, string name)
        {
            var fullName = name.StartsWith(@"Global\", StringComparison.OrdinalIgnoreCase) ? name : @"Global\" + name;
            return new GlobalMutex(initiallyOwned, fullName);
        }

        /// <summary>
        /// Runs the action while holding the mutex, waiting for it up to millisecondsTimeout.
        /// When the wait times out the action does not run: TimeoutException with throwOnTimeout, else false.
        /// </summary>
        public bool ExecuteSynchronized(Action action, int millisecondsTimeout, bool throwOnTimeout)
        {
            if (!SafeWaitOne(millisecondsTimeout, true))
            {
                if (throwOnTimeout)
                    throw new TimeoutException("Timed out waiting for the global mutex");
                return false;
            }

            try
            {
                action();
                return true;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        public void Dispose() => _mutex.Dispose();
    }
}
