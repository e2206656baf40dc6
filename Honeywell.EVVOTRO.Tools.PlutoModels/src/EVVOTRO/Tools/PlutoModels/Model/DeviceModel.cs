using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Model for Device Details.
    /// </summary>
    /// <seealso cref="Honeywell.EVVOTRO.Tools.DataAccess.BaseDataModel" />
    /// <remarks>
    /// Description<br></br>
    /// Profile
    /// ZoneDescription
    /// DeviceType
    /// DeviceAction
    /// DeviceLabel
    /// IsLatched
    /// IsSilenceable
    /// IsEvacuable
    /// IsMonitored
    /// IsPulsable
    /// IsSounder
    /// Pre-Warn Alarm Level
    /// Alarm Level
    /// Pre-Warn Alarm Level
    /// Alarm Level
    /// Flashing
    /// Level
    /// Mode
    /// Raw Type
    /// PC Specifier
    /// </remarks>
    public class DeviceModel : BaseDataModel
    {
        /// <summary>
        /// Gets or sets the loop identifier.
        /// </summary>
        /// <value>
        /// The loop identifier.
        /// </value>
        public int LoopId { get; set; }
        /// <summary>
        /// Gets or sets description of the  device.
        /// </summary>
        /// <value>
        /// device description.
        /// </value>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the  device identifier.
        /// </summary>
        /// <value>
        /// The  device identifier.
        /// </value>
        public int DeviceAddress { get; set; }
        /// <summary>
        /// Gets or sets the  zone identifier.
        /// </summary>
        /// <value>
        /// The zone identifier.
        /// </value>
        public int? ZoneIDs { get; set; }
        /// <summary>
        /// Gets or sets the zone description.
        /// </summary>
        /// <value>
        /// The zone description.
        /// </value>
        public string ZoneDescription { get; set; }
        /// <summary>
        /// Gets or sets the profile.
        /// </summary>
        /// <value>
        /// The profile.
        /// </value>
        public string DeviceProfile { get; set; } = "Profile 1";
        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        /// <value>
        /// The device type.
        /// </value>
        public DeviceType DeviceType { get; set; }
        /// <summary>
        /// Gets or sets the device category.
        /// </summary>
        /// <value>
        /// The device category.
        /// </value>
        public DeviceCategory DeviceCategory { get; set; }
        /// <summary>
        /// Gets or sets the device action.
        /// </summary>
        /// <value>
        /// The device action.
        /// </value>
        public DeviceAction DeviceAction { get; set; }
        /// <summary>
        /// Gets or sets the device label.
        /// </summary>
        /// <value>
        /// The device label.
        /// </value>
        public string DeviceLabel { get; set; }
        /// <summary>
        /// Gets or sets the is latched.
        /// </summary>
        /// <value>
        /// The is latched.
        /// </value>
        public bool IsLatched { get; set; } = true;
        /// <summary>
        /// Gets or sets the is silenceable.
        /// </summary>
        /// <value>
        /// The is silenceable.
        /// </value>
        public bool IsSilenceable { get; set; } = true;
        /// <summary>
        /// Gets or sets the is evacuable.
        /// </summary>
        /// <value>
        /// The is evacuable.
        /// </value>
        public bool IsEvacuable { get; set; } = true;
        /// <summary>
        /// Gets or sets the is monitored.
        /// </summary>
        /// <value>
        /// The is monitored.
        /// </value>
        public bool IsMonitored { get; set; } = true;
        /// <summary>
        /// Gets or sets the is pulsable.
        /// </summary>
        /// <value>
        /// The is pulsable.
        /// </value>
        public bool IsPulsable { get; set; } = true;
        /// <summary>
        /// Gets or sets the is sounder.
        /// </summary>
        /// <value>
        /// The is sounder.
        /// </value>
        public bool IsSounder { get; set; } = true;
        /// <summary>
        /// Gets or sets the alarm level.
        /// </summary>
        /// <value>
        /// The alarm level.
        /// </value>
        public int DPreAlarm { get; set; } = 80;
        /// <summary>
        /// Gets or sets the ion alarm level.
        /// </summary>
        /// <value>
        /// The ion alarm level.
        /// </value>
        public int DFullAlarm { get; set; } = 100;
        /// <summary>
        /// Gets or sets the ion alarm level.
        /// </summary>
        /// <value>
        /// The ion alarm level.
        /// </value>
        public int NPreAlarm { get; set; } = 80;
        /// <summary>
        /// Gets or sets the ion alarm level.
        /// </summary>
        /// <value>
        /// The ion alarm level.
        /// </value>
        public int NFullAlarm { get; set; } = 100;
        /// <summary>
        /// Gets or sets the is led blink.
        /// </summary>
        /// <value>
        /// The is led blink.
        /// </value>
        public bool IsLedBlink { get; set; } = true;
        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        public int? Level { get; set; }
        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public int? Mode { get; set; }

        /// <summary>
        /// Gets or sets the type of the raw.
        /// </summary>
        /// <value>
        /// The type of the raw.
        /// </value>
        public int? RawType { get; set; }

        /// <summary>
        /// Gets or sets the pc specifier.
        /// </summary>
        /// <value>
        /// The pc specifier.
        /// </value>
        public int? PCSpecifier { get; set; }
    }
}
