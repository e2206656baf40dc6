namespace Honeywell.EVVOTRO.Tools.ExceptionHandling
{
    /// <summary>
    /// The object a sender waits on (Monitor.Wait) until the read side pulses it with a reply or
    /// an error.
    /// </summary>
    public class ErrorMonitor
    {
    }
}
