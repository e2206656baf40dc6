using System;

namespace Honeywell.EVVOTRO.Tools.ExceptionHandling
{
    /// <summary>
    /// What a failed command, connection or setup step hands back to its caller: the exception
    /// that describes it and, where the failing code knows it, a code for its kind.
    /// </summary>
    public class Error
    {
        public Exception Data { get; set; }

        public ErrorCode ErrorCode { get; set; }
    }
}
