// Stand-in for the platform's retry helper (VALNEVIK.Huxley.Utilities.Retry): runs an action up to a number
// of attempts, waiting the interval between them, and rethrows the last failure.
using System;
using System.Threading;

namespace VALNEVIK.Huxley.Utilities.Retry
{
    public class RetryAction
    {
        private readonly int _attempts;
        private readonly int _intervalMilliseconds;

        public RetryAction(int attempts, int intervalMilliseconds)
        {
            _attempts = attempts;
            _intervalMilliseconds = intervalMilliseconds;
        }

        public T Execute<T>(Func<T> action)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return action();
                }
                catch when (attempt < _attempts)
                {
                    Thread.Sleep(_intervalMilliseconds);
                }
            }
        }

        public void Execute(Action action) => Execute<object>(() =>
        {
            action();
            return null;
        });
    }
}
