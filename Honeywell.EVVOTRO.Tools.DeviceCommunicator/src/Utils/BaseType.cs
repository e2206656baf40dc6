namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils{
	
	/**
     * Type of the device.
     **/
	public enum BaseType{ UNASSIGNED=0, TMP=1, OPT=2, ION=3, MCP=4, AUX=5, MON=6, SND=7, RLY=8, CTL=9,
					/// <summary>
					/// Values are explicit and continue in order.
					/// </summary>
					ZMX=10, MLT=11, AVS=12, AVR=13, ESM=14, EST=15, DKM=16, LSR=17, IO=18, CO=19,
					FLM=20, MMH=21, FST=22,
					/// <summary>
					/// Types the Hydra communicator names. NOT_USED is what a panel reports for an
					/// address that holds no device (all five type bits set); MAX_BASE_TYPE is one past the last type a panel reports.
					/// </summary>
					MCPMINI=23, LEGACY_MCP=24, FIRE_BELL=25, BEACON=26, MIDI_BEAM_DETECTOR=27,
					LEV_10=28, LEV_15=29, NOT_USED=31, MAX_BASE_TYPE=32,
					/// <summary>
					/// Types the app's device screens name that no panel reports.
					/// </summary>
					FAASTLTChannel, AirBeam, IsolatorBaseFbType2, AnalogueModule, MultiSensorPlus,
					MEvakPendant, MRepeater, MCombinedDetectorCallpoint, MDetector, Mruspeaker }
}
