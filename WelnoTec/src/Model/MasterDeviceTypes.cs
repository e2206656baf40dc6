/*
 * A flat record of one device type, extending BaseDataModel. It holds text fields such as
 * Protocol, Family, Class and Model, integer settings such as DXPreAlarm, DXFullAlarm, DXMinAV and
 * DXMaxAV, capability flags, the BaseType, DeviceAction and DevCategory enums, and an AppVersion.
 * Every member is an auto-property with no logic, so values are only ever set by whatever code
 * fills the row.
 */
using DataAccess;
using System;


namespace WelnoTec.Model
{
    public class MasterDeviceTypes : BaseDataModel
    {
        public string Protocol { get; set; }
        public string Family { get; set; }
        public string Class { get; set; }
        public string FFDiffersBy { get; set; }
        public string DStatus { get; set; }
        public string Model { get; set; }
        public string DType { get; set; }
        public int Mode { get; set; }
        public int DXPreAlarm { get; set; }
        public int DXFullAlarm { get; set; }
        public Boolean DXCanBS { get; set; }
        public Boolean DXBSFitted { get; set; }
        public int DXMinAV { get; set; }
        public int DXMaxAV { get; set; }
        public Boolean DXSilenceable { get; set; }
        public Boolean Evacuable { get; set; }
        public Boolean DXPulseable { get; set; }
        public Boolean HasVolFreq { get; set; }
        public int DXDBRef { get; set; }
        /// <summary>
        /// The type is named with its full namespace because this file imports only DataAccess and
        /// System.
        /// </summary>
        public DeviceCommunicator.Utils.BaseType BaseType { get; set; }
        public int RawType { get; set; }
        public int DXPCSpec { get; set; }
        public Boolean Monitored { get; set; }
        public int DXMaxInputs { get; set; }
        public int DXMaxOutputs { get; set; }
        /// <summary>
        /// CurrentS, Iq, Ia and Il are held as strings, not numbers, so any arithmetic on them
        /// needs parsing first.
        /// </summary>
        public string CurrentS { get; set; }
        public string Iq { get; set; }
        public string Ia { get; set; }
        public string Il { get; set; }
        public string SurgeCurrentComment { get; set; }
        public Boolean Addressable { get; set; }
        public int ledw { get; set; }
        public Boolean fApplyMaxLEDLimit { get; set; }
        public Boolean ObsoleteDevice { get; set; }
        public string DXcVersion { get; set; }
        public string DXcConfigVersion { get; set; }
        public string DXcComment { get; set; }
        public int level { get; set; }
        public DeviceAction Action { get; set; }
        public DevCategory DeviceCategory { get; set; }
        public int AppVersion { get; set; }
    }
}
