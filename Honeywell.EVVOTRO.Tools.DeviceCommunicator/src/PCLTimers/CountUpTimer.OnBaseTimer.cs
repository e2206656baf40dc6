/*
 * Counts up from a start time: each CountCurrent call adds Interval to CurrentTime and then raises
 * the interval-passed event.
 */
using System;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.PCLTimers
{
    public class CountUpTimer : BaseTimer
    {

        public CountUpTimer(TimeSpan startTime) : base(startTime) { }

        override protected void CountCurrent()
        {
            CurrentTime = CurrentTime.Add(Interval);

            RaiseIntervalPassedEvent();
        }


    }
}
