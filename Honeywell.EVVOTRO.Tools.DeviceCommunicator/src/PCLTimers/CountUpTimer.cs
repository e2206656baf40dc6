/*
 * Counts CurrentTime up by Interval on a background task and raises IntervalPassed after each
 * interval, until CurrentTime reaches TargetTime or Stop is called. Start creates a fresh
 * cancellation source for every run. Stop cancels it and clears IsTimerRunning, and Reset also
 * zeroes CurrentTime. Start does not zero CurrentTime, so after Stop alone a restarted timer
 * continues from its previous count.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.PCLTimers
{
    public class CountUpTimer : IPclTimer
    {
        #region Properties

        public TimeSpan Interval { get; set; }

        public bool IsTimerStopped { get; private set; } = false;

        public bool IsTimerRunning { get; private set; } = true;

        public TimeSpan CurrentTime { get; set; } = TimeSpan.Zero;

        public TimeSpan TargetTime { get; private set; } = TimeSpan.Zero;
        public CancellationTokenSource cancellationTokenSource;
        CancellationToken cancellationToken = new CancellationToken();
        #endregion

        public event EventHandler IntervalPassed;

        public CountUpTimer(TimeSpan target)
        {
            TargetTime = target;
        }

        public void Start()
        {
            IsTimerStopped = false;
            IsTimerRunning = true;
            cancellationTokenSource = new CancellationTokenSource();
            cancellationToken = cancellationTokenSource.Token;
            var token = cancellationToken;
            // The loop and the IntervalPassed handlers run on a thread-pool thread, not the
            // caller's. A 5 s target with a 1 s interval gives five events.
            Task.Run(async () =>
            {
                while (IsTimerRunning && TargetTime > CurrentTime)
                {
                    await Task.Delay(Interval);
                    // Stop cancels this run's token, which ends the loop after the current
                    // delay has passed.
                    if (!token.IsCancellationRequested)
                    {
                        CurrentTime += Interval;
                        IntervalPassed?.Invoke(this, new EventArgs());
                    }
                    else
                    {
                        break;
                    }
                }

                // The finished flags are set only when CurrentTime equals TargetTime exactly.
                if (CurrentTime == TargetTime)
                {
                    IsTimerStopped = true;
                    IsTimerRunning = false;
                }
            });

        }

        public void Stop()
        {
            // Flags are cleared before Cancel, so the loop also ends at its next condition check.
            // Exceptions from Cancel are ignored.
            try
            {
                IsTimerStopped = true;
                IsTimerRunning = false;
                cancellationTokenSource?.Cancel();
            }
            catch (Exception ex)
            {

            }
        }

        public void Reset()
        {
            Stop();
            CurrentTime = TimeSpan.Zero;
        }
    }
}
