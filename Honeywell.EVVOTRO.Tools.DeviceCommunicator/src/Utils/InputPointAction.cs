namespace  Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils
{
    public enum InputPointAction{
    	//if none i.e. no mapping, this call does not make any output    
     None = 0,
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
     //for xplorer
     FAT_FBF_Fault,
     FireTxDisable,
     AllRelayDisable,
     FireTransmission,
     FireTransmissionFault,
    
     /// <summary>
     /// Must stay last because it counts the actions before it.
     /// </summary>
     NO_OF_ACTIONS
    }
}
