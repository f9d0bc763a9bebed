using System.Timers;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;

namespace PasswordManager
{
    /// <summary>
    /// Creates an internal timer that checks at regular intervals whether
    /// the timeout specified has been undisturbed. If the specified timeout
    /// is undisturbed, the CanLockCheck event is raised - if the timeout
    /// is undisturbed, and the CanLockCheck event handler sets InLockableState
    /// to true after being raised - the Lock method on the PwdManager is invoked.
    /// </summary>
    public static class PwdAutoLock
    {
        /// <summary>
        /// Both events are raised on the timer's thread while LOCK is held.
        /// </summary>
        public static event EventHandler<PwdAutoLockEventArgs> ShowWarning;
        /// <summary>
        /// A handler must set InLockableState to true for locking to happen. With no handler, the
        /// vault is never auto-locked.
        /// </summary>
        public static event EventHandler<PwdAutoLockEventArgs> CanLockCheck;

        private static readonly object LOCK = new object();
        private static long _autoLockMilliseconds = 0;
        private static DateTime _lastActivity;
        private static bool _shownUnableToLock = false;
        private static System.Timers.Timer _timer;

        /// <summary>
        /// Starts the internal timer if is hasn't already been started. 
        /// This method also calls the SetAutoLock and InvalidateAutoLock methods.
        /// </summary>
        /// <param name="autoLockAtMilliseconds">Timeout in milliseconds</param>
        public static void Start(long autoLockAtMilliseconds)
        {
            // Set first so a running timer picks up the new value. A negative value throws before
            // anything starts.
            SetAutoLock(autoLockAtMilliseconds);

            // Zero stores the timeout but starts no timer. Timer_Elapsed also ignores a zero
            // timeout.
            if (autoLockAtMilliseconds < 1)
            {
                return;
            }

            lock (LOCK)
            {
                if (_timer != null)
                {
                    return;
                }

                InvalidateAutoLock();
                // Checks once a minute, so a 5 minute timeout locks after about 5 to 6 minutes of
                // idle time.
                _timer = new System.Timers.Timer(60000);
                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            }
        }

        /// <summary>
        /// Stops the internal timer, allowing the timer to be started again
        /// using the Start method.
        /// </summary>
        public static void Stop()
        {
            lock (LOCK)
            {
                if (_timer == null)
                {
                    return;
                }

                _timer.Stop();
                _timer.Elapsed -= Timer_Elapsed;
                _timer = null;
            }
        }

        private static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (LOCK)
            {
                if (_autoLockMilliseconds > 0 && _lastActivity.AddMilliseconds(_autoLockMilliseconds) <= DateTime.UtcNow)
                {
                    bool isLockable = OnCanLockCheck();
                    if (!isLockable)
                    {
                        // The warning for an unlockable state fires once per idle period, and
                        // InvalidateAutoLock rearms it.
                        if (!_shownUnableToLock)
                        {
                            _shownUnableToLock = true;
                            OnShowWarning(isLockable);
                        }
                        return;
                    }

                    // Stop runs first so no later tick locks again. PwdManager.Lock calls Stop too
                    // and then finds no timer. LOCK is re-entrant on this thread, so these nested
                    // calls do not block.
                    Stop();
                    OnShowWarning(isLockable);
                    OnAutoLock(isLockable);
                }
            }
        }

        /// <summary>
        /// Sets the auto lock value to the value specified, this method allows
        /// the auto lock feature to be set whilst the auto lock feature has been
        /// started.
        /// </summary>
        /// <param name="autoLockAtMilliseconds">Timeout in milliseconds</param>
        public static void SetAutoLock(long autoLockAtMilliseconds)
        {
            if (autoLockAtMilliseconds < 0)
            {
                throw new ArgumentException($"{autoLockAtMilliseconds} is not a positive integer.");
            }

            _autoLockMilliseconds = autoLockAtMilliseconds;
        }

        /// <summary>
        /// Resets the timeout so that it's restarted.
        /// </summary>
        public static void InvalidateAutoLock()
        {
            _shownUnableToLock = false;
            // UTC keeps the deadline unaffected by local time zone changes.
            _lastActivity = DateTime.UtcNow;
        }

        private static void OnShowWarning(bool isLockable)
        {
            ShowWarning?.Invoke(null, new PwdAutoLockEventArgs
            {
                InLockableState = isLockable
            });
        }

        private static void OnAutoLock(bool isLockable)
        {
            if (!isLockable)
            {
                return;
            }

            PwdManager.Lock();
        }

        private static bool OnCanLockCheck()
        {
            var e = new PwdAutoLockEventArgs();
            CanLockCheck?.Invoke(null, e);
            // Defaults to false, so an unset flag means not lockable.
            return e.InLockableState;
        }

        public static string ToPwdVaultAutoLockTimeString(this long milliSeconds)
        {
            // The duration text uses hours as its largest unit.
            return milliSeconds.ToDurationFromMilliseconds(MaxDurationUnit.Hour);
        }
    }

    public class PwdAutoLockEventArgs : EventArgs
    {
        public bool InLockableState { get; set; }
    }
}
