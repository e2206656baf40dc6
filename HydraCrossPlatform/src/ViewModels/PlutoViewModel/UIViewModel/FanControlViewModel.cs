/*
 * Holds the editable settings of one smoke-control fan: a loop id, loop number and address for
 * each of its start, stop, feedback and fault points, plus its duct detector zone, alarm operation
 * and CBE zone choice. The model constructor copies stored values, turning non-positive ones into
 * null; loop numbers, zone id and description, programmed zones and logic zone are filled later
 * through the properties. Each setter raises its own change and then a change for every derived
 * text or flag that reads it, so bound labels and the save state follow edits without a full
 * refresh. AvailableForSave decides whether the fan can be saved, and FanCBEZoneText builds a
 * multi-line summary from the programmed-zone list.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// View model for one smoke-control fan. It holds the fan's points, duct zone and programmed
    /// zones, and builds their display text. Property setters also raise change events for the text
    /// and save flags that depend on them.
    /// </summary>
    public class FanControlViewModel : ExtendedBindableObject, ICloneable
    {
        // ****************************************** FIELDS *********************************************
        private int? id;
        private int fanNumber;
        private int panelId;
        /// <summary>
        /// Internal rather than private, so other code in the same assembly can write it directly;
        /// such writes skip the change events for FanFunction and AvailableForSave that the
        /// property setter raises.
        /// </summary>
        internal FanFunction fanFunction;

        /// <summary>
        /// Each point has three values: the loop id, read by AvailableForSave; the loop number,
        /// read only by the point text; and the address, read by both.
        /// </summary>
        private int? fanONLoopId;
        private int? fanONLoopNumber;
        private int? fanONAddress;

        private int? fanOFFLoopId;
        private int? fanOFFLoopNumber;
        private int? fanOFFAddress;

        /// <summary>
        /// FB is the feedback point; its text is built by StatusPointText and labelled "MON" like
        /// the fault point.
        /// </summary>
        private int? fanFBLoopId;
        private int? fanFBLoopNumber;
        private int? fanFBAddress;

        private int? fanFaultLoopId;
        private int? fanFaultLoopNumber;
        private int? fanFaultAddress;

        private bool enabled;
        /// <summary>
        /// The id and the number must both be present for DuctDetectorZoneText to show anything,
        /// while the description is optional.
        /// </summary>
        private int? ductDetectorZoneId;
        private int? ductDetectorZoneNumber;
        private string ductDetectorZoneDescription;

        /// <summary>
        /// Nullable, so "not chosen" can be held; FanOperationText then gives an empty string and
        /// FanCBEZoneText starts with no description.
        /// </summary>
        private FanOperationInAlaram? fanOperationInAlaram;
        private FanCBEZone? fanCBEZone;

        /// <summary>
        /// May stay null; FanCBEZoneText treats null the same as an empty list.
        /// </summary>
        List<ProgZoneMapModel> progZones;
        /// <summary>
        /// Read only when FanCBEZone is LogicZone; in other cases it has no effect on the shown
        /// text.
        /// </summary>
        int? logicZoneNumber;

        /// <summary>
        /// Starts false, so a fan is never available for save until something sets IsUpdated to
        /// true.
        /// </summary>
        private bool isUpdated = false;

        //**************************************More Initializers*****************************************;
        public FanControlViewModel()
        {

        }

        /// <summary>
        /// A zero or negative loop id, address or duct zone in the model means "not set" and
        /// becomes null here. Loop numbers, the duct zone id and description, programmed zones and
        /// the logic zone are not taken from the model, so they must be set afterwards before the
        /// point and zone text can show.
        /// </summary>
        public FanControlViewModel(FanControlModel model)
        {
            // The id, fan number, panel and function are copied as they stand, with no check for
            // zero or negative values.
            this.id = model.Id;
            this.fanNumber = model.FanNumber;
            this.panelId = model.PanelId;
            this.fanFunction = model.FanFunction;
            // For example, a stored FanONLoopId of 0 becomes null here, so FanONLoopId.HasValue is
            // false and a FanControl fan cannot pass AvailableForSave until a loop is chosen.
            this.fanONLoopId = model.FanONLoopId <= 0 ? null : (int?)model.FanONLoopId;
            this.fanONAddress = model.FanONAddress <= 0 ? null : (int?)model.FanONAddress;
            this.fanOFFLoopId = model.FanOFFLoopId <= 0 ? null : (int?)model.FanOFFLoopId;
            this.fanOFFAddress = model.FanOFFAddress <= 0 ? null : (int?)model.FanOFFAddress;
            this.fanFBLoopId = model.FanFBLoopId <= 0 ? null : (int?)model.FanFBLoopId;
            this.fanFBAddress = model.FanFBAddress <= 0 ? null : (int?)model.FanFBAddress;
            this.fanFaultLoopId = model.FanFaultLoopId <= 0 ? null : (int?)model.FanFaultLoopId;
            this.fanFaultAddress = model.FanFaultAddress <= 0 ? null : (int?)model.FanFaultAddress;
            this.enabled = model.Enabled;
            // The model's single duct zone value becomes the zone number, not the zone id, so
            // DuctDetectorZoneText stays empty until DuctDetectorZoneId is set as well.
            this.ductDetectorZoneNumber = model.DuctDetectorZone <= 0 ? null : (int?)model.DuctDetectorZone;
            // The alarm operation and CBE zone are taken over unchanged, without the zero check
            // used for points.
            this.fanOperationInAlaram = model.FanOperationInAlaram;
            this.fanCBEZone = model.FanCBEZone;
        }
        //***************************************************************************************************;


        //**************************************** PROPERTIES ****************************************
        /// <summary>
        /// Id of the database
        /// </summary>
        public int? Id {
            get {
                return id;
            }
            set {
                id = value;
                // Nothing derived reads the id, so only its own change is raised.
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// Number of the Fan in Fan Control
        /// </summary>
        public int FanNumber {
            get {
                return fanNumber;
            }
            set {
                fanNumber = value;
                OnPropertyChanged("FanNumber");
            }
        }
        /// <summary>
        /// Foreign Key of the panel Database
        /// </summary>
        public int PanelId {
            get {
                return panelId;
            }
            set {
                // Only its own change is raised; no derived text uses the panel.
                panelId = value;
                OnPropertyChanged("PanelId");
            }
        }
        /// <summary>
        /// Fan Function
        /// </summary>
        public FanFunction FanFunction {
            get {
                return fanFunction;
            }
            // AvailableForSave depends on the function, so its binding is refreshed here too.
            set { fanFunction = value; OnPropertyChanged("FanFunction"); this.RaisePropertyChanged(() => AvailableForSave); }
        }
        /// <summary>
        /// Fan On Point Loop Id
        /// </summary>
        public int? FanONLoopId {
            get {
                return fanONLoopId;
            }
            set {
                fanONLoopId = value;
                OnPropertyChanged("FanONLoopId");
                // The loop id takes part in AvailableForSave only; StartPointText shows the loop
                // number instead, so it is not refreshed here.
                this.RaisePropertyChanged(() => AvailableForSave);
            }
        }
        /// <summary>
        /// A loop number only affects display text, so changing it refreshes StartPointText but
        /// never AvailableForSave.
        /// </summary>
        public int? FanONLoopNumber {
            get {
                return fanONLoopNumber;
            }
            set {
                fanONLoopNumber = value;
                OnPropertyChanged("FanONLoopNumber");
                this.RaisePropertyChanged(() => StartPointText);
            }
        }

        public int? FanONAddress {
            get {
                return fanONAddress;
            }

            set {
                fanONAddress = value;
                OnPropertyChanged("FanONAddress");
                // The address feeds both the save check and the start text, so both are refreshed.
                this.RaisePropertyChanged(() => AvailableForSave);
                this.RaisePropertyChanged(() => StartPointText);
            }
        }

        public int? FanOFFLoopId {
            get {
                return fanOFFLoopId;
            }
            set {
                fanOFFLoopId = value;
                OnPropertyChanged("FanOFFLoopId");
                // Same pattern as the start point: the stop loop id affects only the save check.
                this.RaisePropertyChanged(() => AvailableForSave);
            }
        }
        public int? FanOFFLoopNumber {
            get {
                return fanOFFLoopNumber;
            }
            set {
                fanOFFLoopNumber = value;
                OnPropertyChanged("FanOFFLoopNumber");
                this.RaisePropertyChanged(() => StopPointText);
            }
        }

        public int? FanOFFAddress {
            get {
                return fanOFFAddress;
            }

            set {
                fanOFFAddress = value;
                OnPropertyChanged("FanOFFAddress");
                // Clearing the stop address to null empties StopPointText and, for a FanControl
                // fan, makes AvailableForSave false.
                this.RaisePropertyChanged(() => AvailableForSave);
                this.RaisePropertyChanged(() => StopPointText);
            }
        }
        public int? FanFBLoopId {
            get {
                return fanFBLoopId;
            }
            set {
                fanFBLoopId = value;
                OnPropertyChanged("FanFBLoopId");
                // The feedback loop id is one of the six values AvailableForSave needs for a
                // FanControl fan.
                this.RaisePropertyChanged(() => AvailableForSave);
            }
        }
        public int? FanFBLoopNumber {
            get {
                return fanFBLoopNumber;
            }
            set {
                fanFBLoopNumber = value;
                OnPropertyChanged("FanFBLoopNumber");
                this.RaisePropertyChanged(() => StatusPointText);
            }
        }


        public int? FanFBAddress {
            get {
                return fanFBAddress;
            }

            set {
                fanFBAddress = value;
                OnPropertyChanged("FanFBAddress");
                this.RaisePropertyChanged(() => AvailableForSave);
                this.RaisePropertyChanged(() => StatusPointText);
            }
        }

        public int? FanFaultLoopId {
            get {
                return fanFaultLoopId;
            }
            set {
                fanFaultLoopId = value;
                OnPropertyChanged("FanFaultLoopId");
                // The fault loop id raises a change for AvailableForSave, but that check does not
                // read the fault point, so the result does not depend on it.
                this.RaisePropertyChanged(() => AvailableForSave);
            }
        }

        public int? FanFaultLoopNumber {

            get {
                return fanFaultLoopNumber;
            }
            set {
                fanFaultLoopNumber = value;
                OnPropertyChanged("FanFaultLoopNumber");
                this.RaisePropertyChanged(() => FaultPointText);
            }
        }

        public int? FanFaultAddress {
            get {
                return fanFaultAddress;
            }

            set {
                fanFaultAddress = value;
                OnPropertyChanged("FanFaultAddress");
                this.RaisePropertyChanged(() => AvailableForSave);
                // FaultPointText needs this address together with FanFaultLoopNumber.
                this.RaisePropertyChanged(() => FaultPointText);
            }
        }

        public bool Enabled {
            get {
                return enabled;
            }
            set {
                enabled = value;
                // Enabled is not read by AvailableForSave or any text, so changing it alone leaves
                // the save state as it was.
                OnPropertyChanged("Enabled");
            }
        }

        public int? DuctDetectorZoneId {
            get {
                return ductDetectorZoneId;
            }

            set {
                ductDetectorZoneId = value;
                // DuctDetectorZoneText is refreshed by the number and description setters, so when
                // the id is set before them their refresh already sees it.
                OnPropertyChanged("DuctDetectorZoneId");
            }
        }
        public int? DuctDetectorZoneNumber {
            get {
                return ductDetectorZoneNumber;
            }

            set {
                ductDetectorZoneNumber = value;
                OnPropertyChanged("DuctDetectorZoneNumber");
                // A null number empties DuctDetectorZoneText whatever the description holds.
                this.RaisePropertyChanged(() => DuctDetectorZoneText);
            }
        }

        public string DuctDetectorZoneDescription {
            get {
                return ductDetectorZoneDescription;
            }
            set {
                ductDetectorZoneDescription = value;
                OnPropertyChanged("DuctDetectorZoneDescription");
                // Changing only the description refreshes the zone text, which adds it after "Zone
                // N" when it applies.
                this.RaisePropertyChanged(() => DuctDetectorZoneText);
            }
        }


        public FanOperationInAlaram? FanOperationInAlaram {
            get {
                return fanOperationInAlaram;
            }
            set {
                fanOperationInAlaram = value;
                // FanOperationText reads this value and turns it into its description through
                // EnumsHelper.
                OnPropertyChanged("FanOperationInAlaram");
            }
        }

        public FanCBEZone? FanCBEZone {
            get {
                return fanCBEZone;
            }
            set {
                fanCBEZone = value;
                OnPropertyChanged("FanCBEZone");
                // The CBE zone choice selects which branch FanCBEZoneText builds, so the summary
                // is refreshed.
                this.RaisePropertyChanged(() => FanCBEZoneText);
            }
        }

        public List<ProgZoneMapModel> ProgZoneMapModels {
            get {
                return progZones;
            }

            set {
                progZones = value;
                OnPropertyChanged("ProgZoneMapModels");
                // Only replacing the whole list refreshes FanCBEZoneText; adding to or removing
                // from the same List raises nothing, because List<T> sends no change
                // notifications.
                this.RaisePropertyChanged(() => FanCBEZoneText);
            }
        }

        public int? LogicZoneNumber {
            get {
                return logicZoneNumber;
            }

            set {
                logicZoneNumber = value;
                OnPropertyChanged("LogicZoneNumber");
                // Changing the logic zone only changes the shown text while FanCBEZone is
                // LogicZone.
                this.RaisePropertyChanged(() => FanCBEZoneText);
            }
        }

        public bool IsUpdated {
            get {
                return isUpdated;
            }

            set {
                isUpdated = value;
                OnPropertyChanged("IsUpdated");
                // IsUpdated is the first condition of AvailableForSave, so setting it can turn
                // saving on or off by itself.
                this.RaisePropertyChanged(() => AvailableForSave);
            }
        }

        //******************************************;
        public bool AvailableForSave {
            get
            {
                // IsUpdated, like the point and function setters, raises a change for
                // AvailableForSave so a binding picks up the new value.
                if (IsUpdated) {
                    // A fan with no function needs no points, so any updated fan set to None can
                    // be saved.
                    if (FanFunction == FanFunction.None) {
                        return true;
                    } else if (FanFunction == FanFunction.FanControl) {
                        // Only the start, stop and feedback points are required; the fault point
                        // and all loop numbers are not checked. For example, with IsUpdated true
                        // and every value set except FanFBAddress, the result is false.
                        return (FanONLoopId.HasValue && FanONAddress.HasValue &&
                            FanOFFLoopId.HasValue && FanOFFAddress.HasValue &&
                            FanFBLoopId.HasValue && FanFBAddress.HasValue);
                    }
                }
                // Reached when IsUpdated is false or the function is neither None nor FanControl.
                return false;
            }
        }

        /// <summary>
        /// Needs both the address and the loop number; with either missing, it returns empty. For
        /// example, loop 2 and address 15 give "Loop: 2 | Address: 15 Relay".
        /// </summary>
        public string StartPointText {
            get {
                // The text is built from the loop number, not the loop id, so a point with only an
                // id and address still shows nothing.
                if (FanONAddress.HasValue && FanONLoopNumber.HasValue) {
                    return string.Format("Loop: {0} | Address: {1} {2}", this.FanONLoopNumber, this.FanONAddress, "Relay");
                } else {
                    return string.Empty;
                }
            }
        }
        public string StopPointText
        {
            get
            {
                // Same rule as the start point: both the stop address and the loop number are
                // needed.
                if (FanOFFAddress.HasValue && FanOFFLoopNumber.HasValue)
                {
                    return string.Format("Loop: {0} | Address: {1} {2}", this.FanOFFLoopNumber, this.FanOFFAddress, "Relay");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string StatusPointText
        {
            get
            {
                // The feedback point needs its address and loop number; for example loop 1 and
                // address 30 give "Loop: 1 | Address: 30 MON".
                if (FanFBAddress.HasValue && FanFBLoopNumber.HasValue)
                {
                    // Feedback and fault points are labelled "MON", while start and stop points
                    // are labelled "Relay".
                    return string.Format("Loop: {0} | Address: {1} {2}", this.FanFBLoopNumber, this.FanFBAddress, "MON");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string FaultPointText
        {
            get
            {
                // For example, fault loop 3 and address 8 give "Loop: 3 | Address: 8 MON"; either
                // value missing gives an empty string.
                if (FanFaultAddress.HasValue && FanFaultLoopNumber.HasValue)
                {
                    return string.Format("Loop: {0} | Address: {1} {2}", this.FanFaultLoopNumber, this.FanFaultAddress, "MON");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string DuctDetectorZoneText
        {
            get
            {
                // DuctDetectorZoneId must be set as well as the number, although the constructor
                // fills only the number.
                if (DuctDetectorZoneId.HasValue && DuctDetectorZoneNumber.HasValue)
                {
                    // For example, zone number 3 with the description "Stairwell" gives "Zone 3
                    // Stairwell", and a blank description gives "Zone 3".
                    string DuctDetectorZoneString = string.Format("Zone {0}", DuctDetectorZoneNumber);
                    // The description is added only when it is not blank and differs from the
                    // "Zone N" text itself, so a description of "Zone 3" shows as just "Zone 3"
                    // instead of "Zone 3 Zone 3".
                    if (!string.IsNullOrWhiteSpace(this.DuctDetectorZoneDescription)
                        && !DuctDetectorZoneString.Equals(this.DuctDetectorZoneDescription))
                    {
                        DuctDetectorZoneString += " " + this.DuctDetectorZoneDescription;

                    }
                    return DuctDetectorZoneString;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string FanOperationText
        {
			get
			{
                // With no value chosen the text is empty; otherwise it is the description
                // EnumsHelper gives for the enum value.
                return this.FanOperationInAlaram.HasValue ? EnumsHelper.GetDescription((FanOperationInAlaram)this.FanOperationInAlaram.Value) : string.Empty;
			}
        }

        /// <summary>
        /// First line is the CBE zone description. With CBE Off, a line follows for each
        /// programmed-zone type that has zones; with LZ and a logic zone number, a line naming it
        /// follows. Other cases give the description alone.
        /// </summary>
        public string FanCBEZoneText
        {
            get
            {
                // The first line is the description of the chosen CBE zone, or empty when none is
                // chosen, in which case the result can begin with a newline.
                string text = this.FanCBEZone.HasValue ? EnumsHelper.GetDescription((FanCBEZone)this.FanCBEZone.Value) : string.Empty;
                string cbeText = string.Empty;
                // The branch test reads the field directly; a null CBE zone matches neither branch
                // and leaves cbeText empty.
                if (this.fanCBEZone == Honeywell.EVVOTRO.Tools.DataAccess.FanCBEZone.ProgrammableZones)
                {
					if (this.ProgZoneMapModels != null && this.ProgZoneMapModels.Any())
					{
                        // One counter and one comma list per programmed-zone type; the counters
                        // are used only in the "more" note when a list is cut.
                        int progOnCount = 0;
                        int progPulseOnCount = 0;
                        int progDelayOnCount = 0;
                        int progCoincOnCount = 0;
                        int progCoincX3OnCount = 0;
                        int progOffCount = 0;
                        string progOnZones = string.Empty;
                        string progPulseOnZones = string.Empty;
                        string progDelayOnZones = string.Empty;
                        string progCoincZones = string.Empty;
                        string progCoincX3Zones = string.Empty;
                        string progOffZones = string.Empty;
                        string delayText = string.Empty;
                        // Groups zone numbers by type into comma lists, in list order, and counts
                        // each group. Each type appears at most once in the output.
                        foreach (ProgZoneMapModel prg in this.ProgZoneMapModels)
                        {
                            // The six type checks are separate ifs, but an entry has one type, so
                            // it lands in at most one list; entries of any other type are skipped.
                            if (prg.ProgZonesType == ProgZoneType.ON)
                            {
                                // The first zone of a type starts the list without a comma, and
                                // later ones are added after a comma. The counter is raised in
                                // both paths, so a zone number listed twice is shown and counted
                                // twice.
                                if (string.IsNullOrEmpty(progOnZones))
                                {
									progOnCount++;
                                    progOnZones = prg.ProgZonesNumber.ToString();

                                }
                                else
								{
									progOnCount++;
									progOnZones = progOnZones +","+ prg.ProgZonesNumber.ToString();
								}
                            }
                            // Pulse entries are gathered the same way, in the order they appear in
                            // the list.
                            if (prg.ProgZonesType == ProgZoneType.PULSE)
                            {
                                if (string.IsNullOrEmpty(progPulseOnZones))
                                {
									progPulseOnCount++;
                                    progPulseOnZones = prg.ProgZonesNumber.ToString();

                                }
                                else
								{
									progPulseOnCount++;
									progPulseOnZones = progPulseOnZones + "," + prg.ProgZonesNumber.ToString();
								}
                            }
                            if (prg.ProgZonesType == ProgZoneType.DELAYED)
                            {
								// Despite the names, min holds the leftover seconds and sec holds
								// whole minutes. For example, 125 gives "2 M 5 S", 120 gives "2
								// Mins" and 45 gives "45 Sec". Only the last DELAY entry's delay
								// survives into the text.
								var min = prg.ProgZoneDelay % 60;
								var sec = prg.ProgZoneDelay / 60;
								// A delay of 0 gives both parts 0, so this first branch shows "0
								// Mins".
								if (min == 0)
								{
									delayText = sec.ToString() + " Mins";
								}
								else if (sec == 0)
								{
									delayText = min.ToString() + " Sec";
								}
								else
								{
									delayText = sec.ToString() + " M " + min.ToString() + " S";
								}

                                // The zone list for delay entries is built in the same way as the
                                // other types, apart from the delay text above.
                                if (string.IsNullOrEmpty(progDelayOnZones))
                                {
									progDelayOnCount++;
                                    progDelayOnZones = prg.ProgZonesNumber.ToString();
                                }
                                else
								{
									progDelayOnCount++;
									progDelayOnZones = progDelayOnZones + "," + prg.ProgZonesNumber.ToString();
								}
                            }
                            // Coincidence entries gather into their own list, apart from the x3
                            // kind checked next.
                            if (prg.ProgZonesType == ProgZoneType.COINCIDENCE)
                            {
                                if (string.IsNullOrEmpty(progCoincZones))
                                {
									progCoincOnCount++;
									progCoincZones = prg.ProgZonesNumber.ToString();
                                }
                                else
								{
									progCoincOnCount++;
									progCoincZones = progCoincZones + "," + prg.ProgZonesNumber.ToString();
								}
                            }
                            if (prg.ProgZonesType == ProgZoneType.COINCIDENCEX3)
                            {
                                if (string.IsNullOrEmpty(progCoincX3Zones))
                                {
									progCoincX3OnCount++;
                                    progCoincX3Zones = prg.ProgZonesNumber.ToString();

                                }
                                else
								{
									progCoincX3OnCount++;
									progCoincX3Zones = progCoincX3Zones + "," + prg.ProgZonesNumber.ToString();
								}
                            }
                            if (prg.ProgZonesType == ProgZoneType.OFF)
                            {
                                if (string.IsNullOrEmpty(progOffZones))
                                {
									progOffCount++;
                                    progOffZones = prg.ProgZonesNumber.ToString();
                                }
                                else
								{
									progOffCount++;
									progOffZones = progOffZones + "," + prg.ProgZonesNumber.ToString();
								}
                            }
                        }

						// The output lines always come in the fixed order ON, Pulse, Delay,
						// Coincide, Coincidex3, Off, whatever order the entries had in the list.
						if (!string.IsNullOrEmpty(progOnZones))
						{
                            // Lists longer than 12 characters are cut to their first 9 characters
                            // plus a "more" note. The count in that note subtracts a fixed 5, so
                            // for example "1,2,3,4,5,6,7" (7 zones) becomes "1,2,3,4,5...+2 more".
                            // Multi-digit zone numbers can be cut mid-number.
                            if (progOnZones.Length > 12)
                            {
                                // The length test above ensures there are at least 13 characters,
                                // so indexes 0 to 8 always exist.
                                progOnZones = progOnZones[0].ToString() +
                                              progOnZones[1].ToString() +
                                              progOnZones[2].ToString() +
                                              progOnZones[3].ToString() +
                                              progOnZones[4].ToString() +
                                              progOnZones[5].ToString() +
                                              progOnZones[6].ToString() +
                                              progOnZones[7].ToString() +
                                              progOnZones[8].ToString() +
                                              "...+" + (progOnCount - 5).ToString() + " more";
                            }
                            // "@" marks line ends while the text is built; all of them are
                            // replaced with Environment.NewLine afterwards, so a trailing newline
                            // remains.
                            cbeText = cbeText + "ON | Zones " + progOnZones + "@";
						}
						if (!string.IsNullOrEmpty(progPulseOnZones))
						{
							if (progPulseOnZones.Length > 12)
							{
                                progPulseOnZones = progPulseOnZones[0].ToString() +
                                               progPulseOnZones[1].ToString() +
                                               progPulseOnZones[2].ToString() +
                                               progPulseOnZones[3].ToString() +
                                               progPulseOnZones[4].ToString() +
                                               progPulseOnZones[5].ToString() +
                                               progPulseOnZones[6].ToString() +
                                               progPulseOnZones[7].ToString() +
                                               progPulseOnZones[8].ToString() +
                                               "...+" + (progPulseOnCount - 5).ToString() + " more";
							}
							// Each line is the type name, a bar, then the zone list, for example
							// "Pulse | Zones 2,6".
							cbeText = cbeText + "Pulse | Zones " + progPulseOnZones + "@";
						}
						if (!string.IsNullOrEmpty(progDelayOnZones))
						{
							if (progDelayOnZones.Length > 12)
							{
                                progDelayOnZones = progDelayOnZones[0].ToString() +
                                            progDelayOnZones[1].ToString() +
                                            progDelayOnZones[2].ToString() +
                                            progDelayOnZones[3].ToString() +
                                            progDelayOnZones[4].ToString() +
                                            progDelayOnZones[5].ToString() +
                                            progDelayOnZones[6].ToString() +
                                            progDelayOnZones[7].ToString() +
                                            progDelayOnZones[8].ToString() +
                                            "...+" + (progDelayOnCount - 5).ToString() + " more";
							}
							// The delay text comes before the bar with no space, so delay 125 for
							// zones 4 and 7 gives "Delay , 2 M 5 S| Zones 4,7".
							cbeText = cbeText + "Delay , " + delayText + "| Zones " + progDelayOnZones + "@";
						}
						if (!string.IsNullOrEmpty(progCoincZones))
						{
							if (progCoincZones.Length > 12)
							{
                                progCoincZones = progCoincZones[0].ToString() +
                                               progCoincZones[1].ToString() +
                                               progCoincZones[2].ToString() +
                                               progCoincZones[3].ToString() +
                                               progCoincZones[4].ToString() +
                                               progCoincZones[5].ToString() +
                                               progCoincZones[6].ToString() +
                                               progCoincZones[7].ToString() +
                                               progCoincZones[8].ToString() +
                                               "...+" + (progCoincOnCount - 5).ToString() + " more";
							}
							// Coincidence lines use the word "Coincide", for example "Coincide |
							// Zones 1,2".
							cbeText = cbeText + "Coincide | Zones " + progCoincZones + "@";
						}
						if (!string.IsNullOrEmpty(progCoincX3Zones))
						{
							if (progCoincX3Zones.Length > 12)
							{
                                progCoincX3Zones = progCoincX3Zones[0].ToString() +
                                              progCoincX3Zones[1].ToString() +
                                              progCoincX3Zones[2].ToString() +
                                              progCoincX3Zones[3].ToString() +
                                              progCoincX3Zones[4].ToString() +
                                              progCoincX3Zones[5].ToString() +
                                              progCoincX3Zones[6].ToString() +
                                              progCoincX3Zones[7].ToString() +
                                              progCoincX3Zones[8].ToString() +
                                              "...+" + (progCoincX3OnCount - 5).ToString() + " more";
							}
							// Cut and counted the same way as the other types, with its own
							// counter.
							cbeText = cbeText + "Coincidex3 | Zones " + progCoincX3Zones + "@";
						}
						if (!string.IsNullOrEmpty(progOffZones))
						{
							if (progOffZones.Length > 12)
							{
                                progOffZones = progOffZones[0].ToString() +
                                         progOffZones[1].ToString() +
                                         progOffZones[2].ToString() +
                                         progOffZones[3].ToString() +
                                         progOffZones[4].ToString() +
                                         progOffZones[5].ToString() +
                                         progOffZones[6].ToString() +
                                         progOffZones[7].ToString() +
                                         progOffZones[8].ToString() +
                                         "...+" + (progOffCount - 5).ToString() + " more";
							}
							// Off is the last line before the markers are turned into line breaks.
							cbeText = cbeText + "Off | Zones " + progOffZones + "@";
						}
                        // For example, ON zones 1 and 2 plus Off zone 5 give "ON | Zones 1,2" and
                        // "Off | Zones 5" on separate lines, each followed by a line break.
                        cbeText = cbeText.Replace("@", System.Environment.NewLine);
					}
                    else
					{
                        // An empty or null programmed-zone list under CBE Off still gives a second
                        // line.
                        cbeText = "No Prg Zone assigned ";
					}
                    
                }
                else if(this.fanCBEZone == Honeywell.EVVOTRO.Tools.DataAccess.FanCBEZone.LogicZone)
                {
					// With LogicZone chosen but no logic zone number, cbeText stays empty and only
					// the description is returned.
					if (this.LogicZoneNumber.HasValue )
					{
                        // For example, logic zone 4 gives "Assigned to Logic Zone 4".
                        cbeText = string.Format("Assigned to Logic Zone {0}", this.LogicZoneNumber.Value);
					}
                   
                }
                // Cases with no extra line, including a null CBE zone, return just the description
                // text.
                if (cbeText.Length > 0)
                {
                    // Uses "\n" here while the zone lines use Environment.NewLine.
                    text = string.Format("{0}\n{1}", text, cbeText);
                }
                // For example, logic zone 4 returns the LogicZone description, a "\n", then
                // "Assigned to Logic Zone 4".
                return text;
            }
        }
        /// <summary>
        /// Shallow copy: the clone shares the same ProgZoneMapModels list and gets no
        /// PropertyChanged subscribers of its own only as far as MemberwiseClone copies the event
        /// field.
        /// </summary>
        public object Clone()
        {
            // The result is typed object and needs a cast back to FanControlViewModel; later value
            // changes made through the copy's setters change only the copy's own fields.
            return this.MemberwiseClone();
        }
    }
}
