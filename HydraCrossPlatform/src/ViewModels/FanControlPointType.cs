/*
 * Numbers the four fan control points: start, stop, status and fault.
 */
namespace HydraCrossPlatform.ViewModels
{
    public enum FanControlPointType : int
    {
        Start = 0,
        Stop = 1,
        Status = 2,
        Fault = 3
    }
}
