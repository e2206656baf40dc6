/*
 * Onboard input channels of the control panel, numbered in declared order.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils{
	/**
	 * Onboard Input channels of the control panel.
	 **/
	public enum OnboardInputs{
    /// <summary>
    /// Values run from 0 (KeyswitchInput) to 14 (FireTxDisabledstate).
    /// </summary>
    KeyswitchInput,
	FunctionKey1,
	FunctionKey2,
	MonitoredInput1,
	MonitoredInput2,
	PanelSilenced,
	PanelEvacuate,
    GeneralFault,
	GeneralPreAlarm,
	GeneralFire,
	DayActive,
	StageActive,
	Verification,
	SystemReset,
    FireTxDisabledstate
	}
}
