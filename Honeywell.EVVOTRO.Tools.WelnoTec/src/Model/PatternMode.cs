/*
 * Eight pattern modes with implicit values, ON as 0 through COINCIDENCEX3 as 7.
 */
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public enum PatternMode
    {
        ON,
        DELAYED,
        COINCIDENCE,
        PULSED,
        OFF,
        PULSE_ON,
        SINGLE_PULSE,
        COINCIDENCEX3,

    }
}
