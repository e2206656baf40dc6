/*
 * Timer contract: an interval, running and stopped flags, an elapsed CurrentTime, start, stop and
 * reset, and an event raised after each interval.
 */
using System;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.PCLTimers
{
    public interface IPclTimer
    {
        TimeSpan Interval { get; set; }
        bool IsTimerStopped { get; }
        bool IsTimerRunning { get; }
        TimeSpan CurrentTime { get; set; }

        void Start();
        void Stop();
        void Reset();

        event EventHandler IntervalPassed;
    }
}
