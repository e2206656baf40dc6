/*
 * Enums for general panel settings: isolation groups, input and output point actions, and onboard
 * inputs. No member sets an explicit value, so each member's value is its position counting from
 * 0.
 */
namespace DeviceCommunicator.Utils
{ 
    public enum IsolationGroup
    {
        NotApplicable,
        Group1, 
        Group2, 
        Both
    }

    public enum InputPointAction
    {
        None, 
        Fire, 
        Bomb, 
        Fault, 
        Security, 
        Plant, 
        Silence, 
        Reset, 
        Evacuate, 
        Transparent, 
        Level2access, 
        ClassChange, 
        DetectionMode, 
        ExternalPSUFault, 
        DisableGroup1, 
        DisableGroup2, 
        AllClear, 
        SystemTest, 
        FAT_FBF_Fault, 
        FireTxDisable,
        AllRelayDisable,
        FireTransmission,
        FireTransmissionFault,
        /// <summary>
        /// NO_OF_ACTIONS has the value 23, the number of actions declared before it from None
        /// through FireTransmissionFault. A new action has to go above it to keep that count right.
        /// </summary>
        NO_OF_ACTIONS
    }

    public enum OutputPointAction
    {
        Sounder1, 
        Sounder2, 
        FaultRelay, 
        FireTelay, 
        ProgramRelay, 
        FunctionLED1, 
        FunctionLED2, 
        SystemIOSounder1, 
        SystemIOSounder2, 
        FireTransmission, 
        ExtinguishingSystem
    }

    /// <summary>
    /// Inserting a member anywhere other than the end shifts the value of every later member.
    /// </summary>
    public enum OnboardInputs
    {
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
