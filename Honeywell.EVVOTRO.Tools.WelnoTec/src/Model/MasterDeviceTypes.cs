/*
 * Holds one device-type record as plain settable properties on top of BaseDataModel: text
 * descriptors, numeric limits, boolean capability flags, version strings and two enum-typed
 * fields. The class has no logic of its own; every value comes from whoever fills the properties,
 * and the parameterless constructor only creates an empty instance to populate.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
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

        public bool DXCanBS { get; set; }

        public bool DXBSFitted { get; set; }

        /// <summary>
        /// DXMinAV and DXMaxAV are independent ints; nothing here keeps the minimum at or below the
        /// maximum.
        /// </summary>
        public int DXMinAV { get; set; }

        public int DXMaxAV { get; set; }

        public bool DXSilenceable { get; set; }

        public bool Evacuable { get; set; }

        public bool DXPulseable { get; set; }

        public bool HasVolFreq { get; set; }

        public int DXDBRef { get; set; }

        public string BaseType { get; set; }

        public int RawType { get; set; }

        public int DXPCSpec { get; set; }

        public bool Monitored { get; set; }

        public int DXMaxInputs { get; set; }

        public int DXMaxOutputs { get; set; }

        public string CurrentS { get; set; }

        public string Iq { get; set; }

        public string Ia { get; set; }

        public string Il { get; set; }

        public string SurgeCurrentComment { get; set; }

        public bool Addressable { get; set; }

        public int ledw { get; set; }

        public bool fApplyMaxLEDLimit { get; set; }

        public bool ObsoleteDevice { get; set; }

        public DeviceAction Action { get; set; }

        public DevCategory DeviceCategory { get; set; }

        /// <summary>
        /// Version values are kept as strings, so any ordering of them is textual: "10" sorts
        /// before "9".
        /// </summary>
        public string DXcVersion { get; set; }

        public string DXcConfigVersion { get; set; }

        public string DXcComment { get; set; }

        public int level { get; set; }
        public int AppVersion { get; set; }
        public MasterDeviceTypes()
        {
        }
    }
}
