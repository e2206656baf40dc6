/*
 * Device family names, with values running 0 to 3 in declared order.
 */
namespace  Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils                                                                        
{
    public enum DeviceFamily
	{
	    S90, XP95, APSounderFamily_XPLORER, Discovery
	}
}
