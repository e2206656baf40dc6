namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils{
	
	/**
     * Type of the device.
     **/
	public enum BaseType{ UNASSIGNED=0, TMP=1, OPT=2, ION=3, MCP=4, AUX=5, MON=6, SND=7, RLY=8, CTL=9,
					/// <summary>
					/// Values are explicit and continue in order.
					/// </summary>
					ZMX=10, MLT=11, AVS=12, AVR=13, ESM=14, EST=15, DKM=16, LSR=17, IO=18, CO=19,
					FLM=20, MMH=21, FST=22 }
}
