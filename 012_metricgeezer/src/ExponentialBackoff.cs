/*
 * Produces growing, jittered delays for retry loops: each Sleep works out the next delay and waits
 * on it, honouring an optional cancellation token, and Reset starts over. Iteration and the
 * max-reached flag persist between calls, so successive Sleep calls on one instance continue the
 * same sequence until Reset.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace metric_geezer
{
    public class ExponentialBackoff
    {
        public int Iteration { get; private set; }

        private int _maxDelayMs = 1000 * 60;
        private int _minDelayMs;
        private Random _random;
        private bool _hitMaxDelay;

        public ExponentialBackoff(int maxDelayMs = 1000 * 60, int minDelayMs = 0)
        {
            _maxDelayMs = maxDelayMs;
            _minDelayMs = minDelayMs;
            _random = new Random();
        }

        public async Task Sleep(System.Threading.CancellationToken? cancelToken = null)
        {
            var delay = GenerateDelayMs();

            if (delay < 1)
            {
                return;
            }

            // Cancelling the token makes Task.Delay throw TaskCanceledException to the caller.
            await Task.Delay(delay, cancelToken ?? System.Threading.CancellationToken.None);
        }


        public void Reset()
        {
            Iteration = 0;
            _hitMaxDelay = false;
        }

        /// <summary>
        /// Before the cap, attempt n waits 2^n seconds plus 0-999 ms of jitter: 2000-2999 ms, then
        /// 4000-4999, and so on. With the 60000 default, attempt 6 (64000 or more) is clamped to
        /// 60000 and sets the flag, and after that Iteration stops growing and each delay is random
        /// in 30000-59999. The minimum is applied last, so it overrides both.
        /// </summary>
        private int GenerateDelayMs()
        {
            int backoffInMilliseconds = _maxDelayMs;

            if (_hitMaxDelay)
            {
                backoffInMilliseconds = _random.Next(_maxDelayMs / 2, _maxDelayMs);
            }
            else
            {
                double powerBase = 2;
                int power = ++Iteration;

                backoffInMilliseconds = (int)(Math.Pow(powerBase, power) * 1000) + _random.Next(0, 1000);
            }

            //so that each attempt at max backoff isn't in sync with the others
            if (!_hitMaxDelay && backoffInMilliseconds >= _maxDelayMs)
            {
                backoffInMilliseconds = _maxDelayMs;
                _hitMaxDelay = true;
            }

            backoffInMilliseconds = Math.Max(backoffInMilliseconds, _minDelayMs);


            return backoffInMilliseconds;
        }
    }
}
