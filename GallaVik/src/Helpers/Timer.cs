/*
 * A CancellationTokenSource that waits dueTime milliseconds and then runs callback(state) on the
 * thread pool every period milliseconds until it is cancelled or disposed; it cannot be restarted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GallaVik.Helpers
{
    /// <summary>
    /// Implements a single-use dispose-proof cancellable timer
    /// </summary>
    public sealed class Timer : CancellationTokenSource
    {
        /// <summary>
        /// Set by Dispose before cancellation runs.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Creates a new disposable timer
        /// </summary>
        public Timer(Action<object> callback, object state, int dueTime, int period)
        {
            // With NotOnCanceled, the loop never starts if cancellation comes during this first
            // delay.
            Task.Delay(dueTime, Token)
                .ContinueWith(async (t, s) =>
                {
                    Tuple<Action<object>, object> tuple = (Tuple<Action<object>, object>)s;

                    while (!IsCancellationRequested)
                    {
                        // The callback is not awaited, so a slow callback can overlap the next
                        // run.
                        _ = Task.Run(() => tuple.Item1(tuple.Item2));
                        // This delay does not take the token, so the loop ends up to one period
                        // after cancellation.
                        await Task.Delay(period);
                    }
                },
                    Tuple.Create(callback, state),
                    CancellationToken.None,
                    TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.ExecuteSynchronously,
                    TaskScheduler.Default);
        }

        protected override void Dispose(bool disposing)
        {
            IsDisposed = true;

            if (disposing)
            {
                Cancel();
            }
            base.Dispose(disposing);
        }

    }
}
