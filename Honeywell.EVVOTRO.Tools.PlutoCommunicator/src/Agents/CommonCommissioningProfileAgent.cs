/*
 * Converts a panel configuration between the tool's object model and the fixed-layout comm
 * structure of a panel file, and formats history log locations. Saving:
 * FillCommStructWithPanelData sets the header, SavePanelModelDatFromStruct fills each config
 * section, and an exporter turns both into bytes. Loading: LoadModelsListFromStruct rebuilds the
 * model's collections section by section. Both directions share one layout: 160 zones, 200 device
 * entries per loop, 21-byte text slots with slot 0 unused, and cause-and-effect rows picked by
 * pattern number. Load order matters, since zone bits need the zones built from zone text, and
 * logic zones gather outputs loaded before them.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DataAccess.Common;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents
{

    /// <summary>
    /// class to serialize pluto panel file into .dat
    /// </summary>
    public class CommonCommissioningProfileAgent
    {
        /// <summary>
        /// Size of every zone table handled here. The save pads the zone list to this many entries,
        /// and the text, dependency and availability tables are walked up to it. It is also the
        /// per-loop stride of module pattern numbers, so loop 2's patterns start 160 higher than
        /// loop 1's.
        /// </summary>
        public const int zonesCount = 160;
        /// <summary>
        /// Data of a reply frame runs from index 4 to the CRC; vpackdataposition + 2 counts the
        /// start byte, two address bytes, command, two CRC bytes and end byte around it.
        /// </summary>
        public const int vpackdataposition = 5;

        /// <summary>
        /// To save model details to pluto panel file
        /// </summary>
        /// <param name="impexdata">impex file structure</param>
        /// <param name="panel">panel model</param>
        public void SavePanelModelDatFromStruct(ref ImpExFile impexdata, PanelModel panel)
        {
            // With no loop list the whole save is skipped, and the structure keeps the values it
            // already had, including the header set by the caller.
            if (panel.Loops != null)
            {
                // Only this step takes the file by ref; every later step writes through arrays
                // reached from config, so its changes reach the caller's structure. General
                // options run first and need OnBoardOutput to hold one ProgRelay entry, whose
                // supervisory flag they copy.
                SaveGeneralOptionsToCommStruct(ref impexdata, panel);
                SaveOnboardInputstoCommStruct(impexdata.config.gcfg_options.on_board_inputs, panel);
                SaveOnBoardoutPutstoCommstruct(impexdata.config, panel);
                SaveRelayOutPutstoCommstruct(impexdata.config, panel);
                // The detection mode goes into every programmable timer, while only the first two
                // entries of the stage and verify time arrays are written.
                SaveDetectionModeAndTimes(impexdata.config.gcfg_options.programmable_timers,
                    impexdata.config.gcfg_options.stage1_2_times, impexdata.config.gcfg_options.verify_times, panel);
                // Devices are written before cause and effect, because SaveCasueAndEffects then
                // overwrites the fan event byte in each device's flat slot.
                SavePanelModelToCommStruct(panel.Loops, impexdata.config, panel.Variant);
                SaveCasueAndEffects(panel.Loops, impexdata.config);
                SaveFancontrols(panel, impexdata.config);
                SaveLogicZones(panel, impexdata.config);

                // SaveZoneTextToCommStruct reads positions 0 to 159 and expects position k to hold
                // zone k+1, so unless the model has exactly 160 zones a full list is rebuilt by
                // number. Example: zones 1, 2 and 4 give a list of 1, 2, a new unavailable "Zone
                // 3", 4, and new entries 5 to 160.
                var missingZoneList = new List<ZoneModel>();
                if (panel.Zones.Count != zonesCount)
                {
                    for (int zone = 1; zone <= zonesCount; zone++)
                    {
                        // If the zone database does not contain all zones, then the missing zones are created
                        // and moved into main list to save.
                        var missingZone = panel.Zones.FirstOrDefault(item => item.ZoneNumber == zone);
                        // FirstOrDefault keeps the first of any duplicate zone numbers, and zones
                        // numbered outside 1 to 160 are left out of the rebuilt list.
                        if (missingZone != null)
                        {
                            missingZoneList.Add(missingZone);
                        }
                        else
                        {
                            // Placeholders carry a "Zone n" description and IsAvailable false, so
                            // the text and availability writers still have a value for every
                            // position.
                            missingZoneList.Add(new ZoneModel()
                            {
                                ZoneNumber = zone,
                                ZoneDescription = "Zone " + zone,
                                PanelId = 0,
                                LastModifiedDate = DateTime.Today,
                                IsAvailable = false
                            });
                        }
                    }
                    SaveZoneTextToCommStruct(missingZoneList.OrderBy(i => i.ZoneNumber).ToList(), impexdata.config);
                }
                else
                {
                    // A model with exactly 160 zones is saved as it stands. An entry whose number
                    // does not match its sorted position is skipped by the text and dependency
                    // writers, though the availability bits still follow list order.
                    SaveZoneTextToCommStruct(panel.Zones.OrderBy(i => i.ZoneNumber).ToList(), impexdata.config);
                }
                // Logic zone text is written last and covers logic zone numbers 1 to 100 only.
                SaveLogicZoneTextToCommStruct(panel.LogicZones, impexdata.config);
            }
        }
        /// <summary>
        /// To retrieve model values from pluto panel file
        /// </summary>
        public void LoadModelsListFromStruct(ImpExFile impf, PanelModel panel)
        {
            // Load general options to panel model
            LoadGeneralOptions(impf, panel);
            // Each loader replaces what the model held. The onboard inputs, outputs and relays are
            // cleared first, and zones, loops, fans and logic zones are given new lists.
            LoadOnboardIutputsFromCommStructToModel(impf.config.gcfg_options.on_board_inputs, panel);
            // Any exception from the onboard output loader is caught and dropped, so loading goes
            // on with whatever OnBoardOutput held when it stopped, possibly the preset entries
            // only partly updated.
            try
            {
                LoadOnboardOutputsFromCommStructToModel(impf.config, panel);
            }
            catch (Exception)
            {
            }

            // Unlike the onboard outputs, a failure in the relay loader ends the whole load.
            LoadRelayOutputsFromCommStructToModel(impf.config, panel);
            LoadDetectionModeAndTimers(impf.config.gcfg_options.programmable_timers,
                impf.config.gcfg_options.stage1_2_times, impf.config.gcfg_options.verify_times, panel);
            // Device descriptions are read before the sensors because
            // LoadSensorConfigurationFromCommStructToModel looks them up by a flat index into this
            // list.
            var deviceDecriptionList = LoadDeviceTextFromStruct(impf.config.Devicetext232);
            // Zone text has to load first. It replaces panel.Zones with 160 fresh zones numbered 1
            // to 160, and the availability, Type B and fire dependency loaders that follow index
            // that list by position.
            LoadZoneTextListFromStruct(impf.config.Zonetext232, panel);
            LoadAvailableZones(impf.config.gAvailableZones, panel);
            // Load TypeB 
            LoadTypeB(impf.config.gTypeB, panel);
            //Load Fire Alaram Dependency
            LoadFireDependency(impf.config.gDependency_EN_AUS, panel);
            // Serialize Sensor configuration struct to list of Modules and detectors
            LoadSensorConfigurationFromCommStructToModel(impf.config, panel, deviceDecriptionList);
            // Fans do not depend on the loops, but logic zones do, since they collect as outputs
            // the modules, onboard outputs and relays whose LogicZone_No matches.
            LoadFancontrols(impf.config, panel);
            LoadLogicZones(impf.config, panel);
            // Text is read after the rules because only logic zones already in panel.LogicZones
            // receive a description.
            LoadLogicZoneTextListFromStruct(impf.config.Ev_Logic_Rule_Text, panel);
        }

        /// <summary>
        /// Convert a supported Pattern output action to Tool supported Prog zone.
        /// </summary>
        /// <param name="poActions">Pluto Pattern action</param>
        /// <returns>Tool supported ProgZone Type</returns>
        private ProgZoneType ConvertToToolPatternMode(TPatternOutputActions poActions)
        {
            // Any pattern action without a case falls back to ON.
            var progType = ProgZoneType.ON;
            switch (poActions)
            {
                case TPatternOutputActions.zone_o_p_TURN_ON:
                    progType = ProgZoneType.ON;
                    break;
                case TPatternOutputActions.zone_o_p_DELAYED_ON:
                    progType = ProgZoneType.DELAYED;
                    break;
                case TPatternOutputActions.zone_o_p_COINCIDENCE:
                    progType = ProgZoneType.COINCIDENCE;
                    break;
                case TPatternOutputActions.zone_o_p_PULSE:
                    progType = ProgZoneType.PULSE;
                    break;
                case TPatternOutputActions.zone_o_p_TURN_OFF:
                    progType = ProgZoneType.OFF;
                    break;
                case TPatternOutputActions.zone_o_p_COINCIDENCE_X3:
                    progType = ProgZoneType.COINCIDENCEX3;
                    break;
                default:
                    break;
            }

            return progType;
        }

        /// <summary>
        /// Load General options Panel profile from com structure
        /// Convert Pluto panel variant to tool panle variant.
        /// </summary>
        /// <param name="impf">impext file con strucre</param>
        /// <param name="panel">Pluto panel model</param>
        protected void LoadGeneralOptions(ImpExFile impf, PanelModel panel)
        {
            // GetString decodes the whole fixed-size field, so the label keeps any trailing zero
            // bytes as '\0' characters; the same holds for site name, phone and service company
            // name below. The save writes Label to both Project_Number and Project_Location, but
            // only Project_Location is read back.
            panel.Label = Encoding.UTF8.GetString(impf.config.gcfg_options.Project_Location, 0, impf.config.gcfg_options.Project_Location.Length);
            // A missing site is created, so the site name always has a model to go into.
            if (panel.Site != null)
            {
                panel.Site.Label = Encoding.UTF8.GetString(impf.config.gcfg_options.site_name, 0, impf.config.gcfg_options.site_name.Length);
            }
            else
            {
                panel.Site = new SiteModel();
                panel.Site.Label = Encoding.UTF8.GetString(impf.config.gcfg_options.site_name, 0, impf.config.gcfg_options.site_name.Length);
            }
            // The tool variant comes from the header's panel type and loop type together;
            // FillCommStructWithPanelData writes these two header fields on save.
            panel.Variant = CommonUtilities.ConvertToToolAppPanelVariant((PlutoPanelVariant)impf.header.panel_type, (LoopType)impf.header.loop_type);
            panel.PhoneNo = Encoding.UTF8.GetString(impf.config.gcfg_options.phone, 0, impf.config.gcfg_options.phone.Length);
            // Only DD_MM_YYYY sets DateFormat to true; any other stored value reads as false,
            // which the save writes back as MM_DD_YYYY.
            if (impf.config.gcfg_options.date_format == TDateFormat.date_DD_MM_YYYY)
            {
                panel.DateFormat = true;
            }
            else
            {
                panel.DateFormat = false;
            }
            // A zero year leaves NextServiceDate as the model had it. Years below 1000 are moved
            // into the 2000s, so 25 becomes 2025, while the save always stores the full year. A
            // zero or out-of-range month or day makes the DateTime constructor throw, which ends
            // the load.
            if (impf.config.gcfg_options.service_date.year > 0)
            {
                if (impf.config.gcfg_options.service_date.year < 1000)
                {
                    impf.config.gcfg_options.service_date.year = (ushort)(impf.config.gcfg_options.service_date.year + 2000);
                }
                panel.NextServiceDate = new DateTime(impf.config.gcfg_options.service_date.year, impf.config.gcfg_options.service_date.month, impf.config.gcfg_options.service_date.day);
            }
            panel.Protocol = impf.config.gcfg_options.loop_protocol;
            panel.NoOfLoops = impf.header.no_of_loops;
            panel.InhibitTimeout = impf.config.gcfg_options.inhibit_timeout;
            panel.NoofFaultPolls = impf.config.gcfg_options.Polls_for_fault_report;
            // Convert.ToBoolean gives true for any nonzero byte, so a stored 2 reads as true and
            // is saved back as 1.
            panel.IsBlinking = Convert.ToBoolean(impf.config.gcfg_options.blinking);
            panel.NumberOfRepeater = impf.config.gcfg_options.qty_of_repeaters;
            panel.IsExtendedPSUFitted = Convert.ToBoolean(impf.config.gcfg_options.AuxillaryBatteryMonitor);
            // The stored byte is cast to PanelLanguage without a range check, so an unknown code
            // yields an enum value with no name.
            panel.Language = (PanelLanguage)impf.config.gcfg_options.language;
            panel.AccessTimeout = impf.config.gcfg_options.access_level_timeout;
            panel.AutoCaliberate = Convert.ToBoolean(impf.config.gcfg_options.auto_hightest_time);
            panel.PrinterEnabled = Convert.ToBoolean(impf.config.gcfg_options.bPrinterEnabled);
            panel.IsSounderDisable = Convert.ToBoolean(impf.config.gcfg_options.sounder_disable_option);
            panel.IsAutoResound = Convert.ToBoolean(impf.config.gcfg_options.auto_resound_on_new_alarm);
            // Only the first entry of the ADF timer array is read, matching the save, which writes
            // only that entry.
            panel.ADFTimer = Convert.ToInt32(impf.config.gu16AdfSetTimer[0]);
            panel.IsRelayCardFitted = Convert.ToBoolean(impf.config.gcfg_options.Relay_IO_Card_Fitted);
            panel.Integration_Mode = Convert.ToBoolean(impf.config.gcfg_options.Integration_Mode);
            panel.Service_Company_Name = Encoding.UTF8.GetString(impf.config.gcfg_options.Service_Company_Name, 0, impf.config.gcfg_options.Service_Company_Name.Length);
        }

        /// <summary>
        /// Load Onboard Inputs from comm structure to model.
        /// </summary>
        /// <param name="on_board_inputs">Comm struct</param>
        /// <param name="panel">Pluto panel model</param>
        private void LoadOnboardIutputsFromCommStructToModel(TOnboardInputSettings[] on_board_inputs, PanelModel panel)
        {
            // clear the oninput collection in panelmodel
            panel.OnBoardInput.Clear();
            // Exactly three inputs are rebuilt, each read from the slot its enum value indexes:
            // key switch, monitored input 1 and monitored input 2, in that order. Any nonzero
            // latching byte reads as latched.
            var localOnInput = on_board_inputs[(int)TOnboardInputs.KEYSWITCH_INPUT];
            panel.OnBoardInput.Add(new OnboardInputModel()
            {
                OnboardInputTypeId = OnBoardInput.KeySwitch,
                Action = ConvertToToolInputAction(localOnInput.details.action_Item0),
                ZoneNumber = localOnInput.zone,
                Latching = Convert.ToBoolean(localOnInput.details.latching_item2),
            });
            var supervisory = on_board_inputs[(int)TOnboardInputs.MONITORED_INPUT_1];
            panel.OnBoardInput.Add(new OnboardInputModel()
            {
                OnboardInputTypeId = OnBoardInput.MonitoredInput1,
                Action = ConvertToToolInputAction(supervisory.details.action_Item0),
                ZoneNumber = supervisory.zone,
                Latching = Convert.ToBoolean(supervisory.details.latching_item2)
            });
            var onboardFully = on_board_inputs[(int)TOnboardInputs.MONITORED_INPUT_2];
            panel.OnBoardInput.Add(new OnboardInputModel()
            {
                OnboardInputTypeId = OnBoardInput.MonitoredInput2,
                Action = ConvertToToolInputAction(onboardFully.details.action_Item0),
                ZoneNumber = onboardFully.zone,
                Latching = Convert.ToBoolean(onboardFully.details.latching_item2)
            });
        }

        /// <summary>
        /// Convert Pluto panel action to tool panel input action
        /// </summary>
        /// <param name="action">Pluto action</param>
        /// <returns>Tool Action</returns>
        private OnboardIOAction ConvertToToolInputAction(TInputAction action)
        {
            // Codes with no case here, such as plant, PSU fault and max_actions, all become
            // NoAction, so a later save writes them back as no_action.
            var toolAction = OnboardIOAction.NoAction;
            switch (action)
            {
                case TInputAction.no_action:
                    toolAction = OnboardIOAction.NoAction;
                    break;
                case TInputAction.fire_action:
                    toolAction = OnboardIOAction.Fire;
                    break;
                case TInputAction.remote_access_action:
                    toolAction = OnboardIOAction.Level2Access;
                    break;
                case TInputAction.supervisory_action:
                    toolAction = OnboardIOAction.Supervisory;
                    break;
                case TInputAction.max_actions:
                    break;
                default:
                    break;
            }

            return toolAction;
        }

        /// <summary>
        /// Load Onboard outputs from comm struct to model.
        /// </summary>
        /// <param name="configFile">Comm Structure</param>
        /// <param name="panel">Panel model</param>
        private void LoadOnboardOutputsFromCommStructToModel(gConfigFile configFile, PanelModel panel)
        {
            // Three outputs are created with preset flags, and then Evac, Pulse, Silence and
            // fire-trip latching are overwritten from the stored slot. Sounder and Monitored keep
            // their presets, since the struct is not read for them.
            var onboardOutPuts = configFile.gcfg_options.on_board_outputs;
            panel.OnBoardOutput.Clear();
            panel.OnBoardOutput.Add(new OnboardOutputModel
            {
                OnboardOutputTypeId = OnBoardOutput.Sounder1,
                Sounder = true,
                Silence = true,
                Evac = true,
                Pulse = true,
                Monitered = true,
                OnBoardIOProgZones = new List<ProgZoneMapModel>()
            });
            panel.OnBoardOutput.Add(new OnboardOutputModel
            {
                OnboardOutputTypeId = OnBoardOutput.Sounder2,
                Sounder = true,
                Silence = true,
                Evac = true,
                Pulse = true,
                Monitered = true,
                OnBoardIOProgZones = new List<ProgZoneMapModel>()
            });
            panel.OnBoardOutput.Add(new OnboardOutputModel
            {
                OnboardOutputTypeId = OnBoardOutput.ProgRelay,
                Sounder = false,
                Silence = false,
                Evac = true,
                Pulse = true,
                Monitered = false,
                IsFireTripLatching = false,
                IsSupervisory = true,
                OnBoardIOProgZones = new List<ProgZoneMapModel>()
            });
            foreach (var item in panel.OnBoardOutput)
            {
                var type = ConvertToPanelOnboardOutputs(item.OnboardOutputTypeId);
                // The pattern field names the cause-and-effect row that holds this output's zone
                // actions. The save sets it to 801, 802 or 805, but the load follows whatever
                // value is stored.
                var patternNo = onboardOutPuts[(int)type].pattern;
                item.Evac = Convert.ToBoolean(onboardOutPuts[(int)type].evacuate_item2);
                item.Pulse = Convert.ToBoolean(onboardOutPuts[(int)type].pulse_Item0);
                item.Silence = Convert.ToBoolean(onboardOutPuts[(int)type].silence_Item1);
                item.IsFireTripLatching = Convert.ToBoolean(onboardOutPuts[(int)type].fireTrip_Item3);
                // If the conversion throws, LogicZone_No keeps the value it had when the output
                // was created.
                try
                {
                    item.LogicZone_No = Convert.ToByte(onboardOutPuts[(int)type].event_no);
                }
                catch (Exception)
                {
                    // no error handling. just ignoring invalid logic zone no
                }
                // The programmable relay's supervisory flag lives in the global
                // Onboard_masterbox_interface option, not in its output slot, and the save writes
                // that option from this same flag. The two sounders are always non-supervisory.
                if (item.OnboardOutputTypeId == OnBoardOutput.ProgRelay)
                {
                    item.IsSupervisory = Convert.ToBoolean(configFile.gcfg_options.Onboard_masterbox_interface);
                }
                else
                {
                    item.IsSupervisory = false;
                }
                // Builds the prog zone list from the row named by the stored pattern number.
                LoadOnBoardOutputProgZones(configFile, patternNo, item);
            }
        }

        /// <summary>
        /// Load Relay outputs from comm struct to model.
        /// </summary>
        /// <param name="configFile">Comm Structure</param>
        /// <param name="panel">Panel model</param>
        private void LoadRelayOutputsFromCommStructToModel(gConfigFile configFile, PanelModel panel)
        {
            // The ARE and Relay8 entries are always created, whether or not a relay card is
            // fitted. Each reads the output slot that ConvertToPanelRelayOutputs picks for it.
            var onboardOutPuts = configFile.gcfg_options.on_board_outputs;
            panel.RelayModels.Clear();
            panel.RelayModels.Add(new RelayModel()
            {
                RelayCardType = RelayCard.ARE,
                Sounder = false,
                Silence = false,
                Evac = false,
                Pulse = false,
                Monitered = false,
                RelayProgZones = new List<ProgZoneMapModel>()
            });
            panel.RelayModels.Add(new RelayModel()
            {
                RelayCardType = RelayCard.Relay8,
                Sounder = false,
                Silence = false,
                Evac = false,
                Pulse = false,
                Monitered = false,
                RelayProgZones = new List<ProgZoneMapModel>()
            });

            foreach (var item in panel.RelayModels)
            {
                var type = ConvertToPanelRelayOutputs(item.RelayCardType);
                var patternNo = onboardOutPuts[(int)type].pattern;
                item.Evac = Convert.ToBoolean(onboardOutPuts[(int)type].evacuate_item2);
                item.Pulse = Convert.ToBoolean(onboardOutPuts[(int)type].pulse_Item0);
                item.Silence = Convert.ToBoolean(onboardOutPuts[(int)type].silence_Item1);
                item.IsFireTripLatching = Convert.ToBoolean(onboardOutPuts[(int)type].fireTrip_Item3);
                // The logic zone conversion is not guarded here, so a failure ends the load.
                item.LogicZone_No = Convert.ToByte(onboardOutPuts[(int)type].event_no);
                item.IsSupervisory = false;

                //Get the label
                var onLabel = new byte[21];
                // Both relay entries take their label from the first 21 bytes of the shared device
                // text description. The save writes only the Relay8 label there, so the ARE entry
                // reads back the same text.
                Array.Copy(configFile.gDeviceText.description, 0, onLabel, 0, 21);
                var onText = Encoding.UTF8.GetString(onLabel, 0, onLabel.Length);
                item.Label = onText;
                LoadRelayOutputProgZones(configFile, patternNo, item);
            }
        }

        /// <summary>
        /// Load Detection Mode and T1 and T2 Times.
        /// </summary>
        /// <param name="programmable_timers">comm struct</param>
        /// <param name="stage1_2_times">comm struct</param>
        /// <param name="verify_times">comm struct</param>
        /// <param name="panel">Panel model</param>
        private void LoadDetectionModeAndTimers(TProgrammableTimer[] programmable_timers, ushort[] stage1_2_times,
            ushort[] verify_times, PanelModel panel)
        {
            // Only the first timer's action is read; the save writes the same mode into every
            // timer, so the two sides agree.
            panel.Detectionmode = (DetectionMode)programmable_timers[0].action;
            panel.DelayT1 = stage1_2_times[0];
            panel.DelayT2 = stage1_2_times[1];
            panel.VerificationT1 = verify_times[0];
            panel.VerificationT2 = verify_times[1];
        }

        /// <summary>
        /// Loads panel device text from struct.
        /// </summary>
        /// <param name="devicetext232">The device text array of the comm struct.</param>
        /// <returns></returns>
        private List<DeviceDecription> LoadDeviceTextFromStruct(byte[] devicetext232)
        {
            // The device text buffer is cut into 4200-byte blocks, one per loop, each holding 200
            // slots of 21 bytes. Slot 0 of a block is skipped, so each loop adds 199 descriptions
            // for addresses 1 to 199. Example: 8400 bytes give 398 entries, and loop 2 address 1
            // sits at index 199. A length that is not a multiple of 4200 makes Array.Copy throw on
            // the last block.
            var loopCount = 1;
            var devDeletionList = new List<DeviceDecription>();
            for (int i = 0; i < devicetext232.Length; i = i + 4200)
            {
                var arrLoopbytes = new byte[4200];
                Array.Copy(devicetext232, i, arrLoopbytes, 0, 4200);
                devDeletionList.AddRange(this.ConvertByteArrayIntoDeviceText1(loopCount, arrLoopbytes));
                loopCount++;
            }
            return devDeletionList;
        }

        /// <summary>
        /// Always produces 160 zones numbered 1 to 160 with empty descriptions, then copies slot n
        /// of the text table, at offset 21 × n, into zone n. Example: bytes 42 to 62 become zone
        /// 2's description. A table with more than 161 slots would index past the 160 zones and
        /// throw.
        /// </summary>
        private void LoadZoneTextListFromStruct(byte[] zoneTextArray, PanelModel panel)
        {
            var zoneCount = 0;
            panel.Zones = new List<ZoneModel>();
            for (int count = 1; count <= zonesCount; count++)
            {
                panel.Zones.Add(new ZoneModel()
                {
                    ZoneNumber = count,
                    ZoneDescription = string.Empty
                });
            }

            // first 21 bytes are not being used. so starting from 21st byte
            for (int i = 21; i < zoneTextArray.Length; i = i + 21)
            {
                var ZoneByteArray = new byte[21];
                Array.Copy(zoneTextArray, i, ZoneByteArray, 0, 21);
                string text = Encoding.UTF8.GetString(ZoneByteArray, 0, ZoneByteArray.Length);
                panel.Zones[zoneCount].ZoneDescription = text;
                zoneCount++;
            }
        }

        /// <summary>
        /// Loads sensor configuration from comm struct to model.
        /// </summary>
        /// <param name="conf">PLUTO Struct.</param>
        /// <param name="panel">Panel Model</param>
        /// <param name="devdeslist">Device description list</param>
        public void LoadSensorConfigurationFromCommStructToModel(gConfigFile conf, PanelModel panel, List<DeviceDecription> devdeslist)
        {
            // create loops from panel Number of loops
            panel.Loops = new List<LoopModel>();
            // Creates one loop per panel.NoOfLoops, numbered from 1, and passes each to the data
            // layer's SAVE operation as it is created. Device entries that belong to loops beyond
            // this count find no loop and are dropped.
            for (int i = 0; i < panel.NoOfLoops; i++)
            {
                var loop = new LoopModel();
                loop.LoopDescription = "Loop " + (i + 1);
                loop.LoopNumber = i + 1;
                DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess),
                    BaseDataAccess.SAVE, loop);
                panel.Loops.Add(loop);
            }

            // The sensor table is flat, with 200 entries per loop: entry i belongs to loop i / 200
            // + 1 at address i % 200. Example: entry 205 is loop 2, address 5.
            var arrTDeviceConfig = conf.gsensor_config;

            var isMonitoredDevice = false;
            for (int i = 0; i < arrTDeviceConfig.Length; i++)
            {
                // Serialize only if the Device is physically fitted (Not a None type device)
                var tDeviceConfig = arrTDeviceConfig[i];
                // Address 0 of every loop holds no device and is skipped, so CalculateLoopNumber
                // below only sees indices that are not multiples of 200.
                if (i % 200 != 0)
                {
                    // Types with no tool equivalent come back UNASSIGNED and fall through both
                    // branches below, so no model is created for them.
                    var devType = ConvertToToolDeviceTypes(tDeviceConfig.type_code);
                    if (tDeviceConfig.type_code == TLoopDeviceTypes.dev_type_MON)
                    {
                        isMonitoredDevice = true;
                    }
                    else
                    {
                        isMonitoredDevice = false;
                    }
                    var loopNumber = CalculateLoopNumber(i);
                    // Only the loop with the matching number takes the entry, and the scan over
                    // all loops is repeated for every table entry.
                    foreach (var loop in panel.Loops)
                    {
                        if (loop.LoopNumber == loopNumber)
                        {
                            var address = i % 200;
                            // If this is a conventional SENSOR
                            if (IsSensorDevice(devType))
                            {
                                var device = new DetectorsModel();

                                // Sensitivity is derived from the full_alarm threshold. For
                                // optical sensors, 90 is Medium, 80 is High and anything else is
                                // Low. For multi sensors, 3 is Low, 2 is Medium, 1 is High and
                                // anything else is HeatOnly. Other sensor types keep the model's
                                // default sensitivity.
                                var threshold = tDeviceConfig.details.device.analog.threshold.full_alarm;
                                if (devType == DeviceType.Optical_Smoke)
                                {
                                    device.Sensitivity = threshold == 90 ? SenstivityType.Medium : (threshold == 80 ? SenstivityType.High : SenstivityType.Low);
                                }
                                if (devType == DeviceType.Multi_Sensor)
                                {
                                    device.Sensitivity = threshold == 3 ? SenstivityType.Low : (threshold == 2 ? SenstivityType.Medium : (threshold == 1 ? SenstivityType.High : SenstivityType.HeatOnly));
                                }
                                // The day thresholds go to the D fields and full_alarm and
                                // full_prealarm go to the N fields, matching the four bytes the
                                // save writes back.
                                device.DFullAlarm = tDeviceConfig.details.device.analog.threshold.day_mode_alarm;
                                device.DPreAlarm = tDeviceConfig.details.device.analog.threshold.day_mode_prealarm;
                                device.NFullAlarm = tDeviceConfig.details.device.analog.threshold.full_alarm;
                                device.NPreAlarm = tDeviceConfig.details.device.analog.threshold.full_prealarm;
                                device.Action = ConvertToToolInputAction1(tDeviceConfig.details.action);
                                device.IsLatched = tDeviceConfig.details.Latching;
                                device.DeviceAddress = address.ToString();
                                device.DeviceTypeId = devType;
                                // Flat index into the description list, which holds 199 entries
                                // per loop starting at address 1. Example: loop 2, address 5 gives
                                // 200 + 5 − 2 = 203, that is, 199 entries for loop 1 plus position
                                // 4 of loop 2.
                                var index = (((loop.LoopNumber - 1) * 200) + Convert.ToInt32(device.DeviceAddress)) - loop.LoopNumber;
                                // Devices with no matching description entry keep the model's
                                // default description.
                                if (devdeslist.Count > index)
                                {
                                    device.Description = devdeslist[index].Description;
                                }
                                device.ZoneNumber = tDeviceConfig.zone.ToString();
                                loop.Detectors.Add(device);
                            }
                            // If this is a module or Non - conventional SENSOR
                            else if (devType != DeviceType.UNASSIGNED)
                            {
                                var module = new ModulesModel();
                                module.IsMonitorModuleType = isMonitoredDevice;
                                module.IsSilenceable = Convert.ToBoolean(tDeviceConfig.details.output.Silence_Item0);
                                module.IsEvacuable = Convert.ToBoolean(tDeviceConfig.details.output.Evacuate_Item1);
                                module.IsPulsable = Convert.ToBoolean(tDeviceConfig.details.output.Pulse_Item2);
                                module.IsSounder = Convert.ToBoolean(tDeviceConfig.details.output.Sounder_item3);
                                module.IsMonitored = Convert.ToBoolean(tDeviceConfig.details.output.Monitored_item4);
                                module.IsADF = Convert.ToBoolean(tDeviceConfig.details.output.ADF_item5);
                                module.IsFireTripLatching = Convert.ToBoolean(tDeviceConfig.details.output.FireTrip_item6);
                                module.Action = ConvertToToolInputAction1(tDeviceConfig.details.action);
                                module.IsLatched = tDeviceConfig.details.Latching;
                                // The logic zone number is kept so that LoadLogicZones can later
                                // list this module as an output of that rule.
                                module.LogicZone_No = Convert.ToInt32(tDeviceConfig.details.output.event_no);
                                module.DeviceAddress = address.ToString();

                                // Load description from dev desription list
                                var index = (((loop.LoopNumber - 1) * 200) + Convert.ToInt32(module.DeviceAddress)) - loop.LoopNumber;
                                if (devdeslist.Count > index)
                                {
                                    module.Description = devdeslist[index].Description;
                                }
                                module.ZoneNumber = tDeviceConfig.zone.ToString();
                                module.DeviceTypeId = devType;
                                // Non-ADF modules read their fan event from the cause-and-effect
                                // byte at index + LoopNumber, which is the flat slot (LoopNumber −
                                // 1) × 200 + address that SaveCasueAndEffects writes. Any nonzero
                                // byte marks fan control as configured, while ADF modules are
                                // never marked configured on load.
                                if (!module.IsADF)
                                {
                                    module.FanEvent = conf.CauseEffectEvent[index + loop.LoopNumber];
                                    module.ConfiguredFanControl = module.FanEvent == 0 ? false : true;
                                }
                                else
                                {
                                    module.ConfiguredFanControl = false;
                                }

                                // The builder records the pattern number and the row length. If
                                // anything in the block throws, the load stops with an exception
                                // whose message is that text, for example when the pattern number
                                // lies outside gcfg_cbe.
                                System.Text.StringBuilder objst = new System.Text.StringBuilder();
                                //Prog zone mapping
                                try
                                {
                                    objst.AppendLine("td.details.output.pattern_number ++++++   " + tDeviceConfig.details.output.pattern_number);
                                    // Every module, input or output, looks up the row its pattern
                                    // number names and takes its delay and zone actions from it.
                                    var cbeRuleConfig = conf.gcfg_cbe[tDeviceConfig.details.output.pattern_number];
                                    var zoneOpActionsList = cbeRuleConfig.zone;

                                    module.DelaySeconds = cbeRuleConfig.delay;
                                    module.ProgZonesList.Clear();
                                    objst.AppendLine("zoneOpActionsList.Length ++++++   " + zoneOpActionsList.Length);
                                    // Zone actions are read from position 1 up, with position 0
                                    // unused, so one entry per zone results, each carrying the
                                    // row's single delay.
                                    for (int prgzoneCount = 1; prgzoneCount < zoneOpActionsList.Length; prgzoneCount++)
                                    {
                                        var progz = new ProgZoneMapModel();
                                        progz.ProgZonesNumber = prgzoneCount;
                                        progz.ProgZonesType = ConvertToToolPatternMode((TPatternOutputActions)zoneOpActionsList[prgzoneCount].fire_zone_Item0);
                                        progz.ProgZoneDelay = module.DelaySeconds;
                                        module.ProgZonesList.Add(progz);
                                    }
                                }
                                catch (Exception)
                                {
                                    throw new Exception(objst.ToString());
                                }

                                loop.Modules.Add(module);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns one loop's 4200-byte block into descriptions for slots 1 upward, skipping slot 0.
        /// The address counter starts at 1, so each description's Address equals its slot number.
        /// </summary>
        List<DeviceDecription> ConvertByteArrayIntoDeviceText1(int loopNo, byte[] loopByteArray)
        {
            var devDescriptions = new List<DeviceDecription>();
            var ctr = 1;
            for (int i = 21; i < loopByteArray.Length; i = i + 21)
            {
                var arrTextbytes = new byte[21];
                Array.Copy(loopByteArray, i, arrTextbytes, 0, 21);
                string text = Encoding.UTF8.GetString(arrTextbytes, 0, arrTextbytes.Length);
                devDescriptions.Add(new DeviceDecription()
                {
                    Address = ctr,
                    Description = text
                });
                ctr++;
            }
            return devDescriptions;
        }

        /// <summary>
        /// Convert Pluto Panel Input action to Tool Input action.
        /// </summary>
        /// <param name="action">Pluto Action Type</param>
        private DeviceAction ConvertToToolInputAction1(TInputAction action)
        {
            // Any code without a case, such as remote access or max_actions, becomes Fire. The
            // onboard input conversion falls back to NoAction instead.
            DeviceAction toolAction = DeviceAction.Fire;
            switch (action)
            {
                case TInputAction.no_action:
                    toolAction = DeviceAction.No_Action;
                    break;
                case TInputAction.fire_action:
                    toolAction = DeviceAction.Fire;
                    break;
                case TInputAction.plant_action:
                    toolAction = DeviceAction.PlantWarning;
                    break;
                case TInputAction.ext_psu_fault_action:
                    toolAction = DeviceAction.External_PSU_Fault;
                    break;
                case TInputAction.supervisory_action:
                    toolAction = DeviceAction.Supervisory;
                    break;
                case TInputAction.max_actions:
                    break;
                default:
                    break;
            }
            return toolAction;
        }

        /// <summary>
        /// Gives the 1-based loop of a flat sensor index: 5 gives 1, 205 gives 2 and 399 gives 2.
        /// An exact multiple of 200 maps to the loop before it (200 gives 1, 0 gives 0), which is
        /// why the caller skips those address-0 entries.
        /// </summary>
        private int CalculateLoopNumber(int address)
        {
            if ((address % 200) > 0)
            {
                return (address / 200) + 1;
            }
            return address / 200;
        }
        /// <summary>
        ///  Convert Pluto Panel Device Types to Tool App Device Type.
        /// </summary>
        /// <param name="type_code">PLUTO device type</param>
        /// <returns>Tool device Device Type</returns>
        public DeviceType ConvertToToolDeviceTypes(TLoopDeviceTypes type_code)
        {
            // Panel codes without a tool type stay UNASSIGNED, and the sensor loader creates no
            // model for them.
            var toolDeviceType = DeviceType.UNASSIGNED;
            switch (type_code)
            {
                case TLoopDeviceTypes.dev_type_TMP:
                    toolDeviceType = DeviceType.Heat_Sensor;
                    break;
                case TLoopDeviceTypes.dev_type_OPT:
                    toolDeviceType = DeviceType.Optical_Smoke;
                    break;
                case TLoopDeviceTypes.dev_type_ION:
                    toolDeviceType = DeviceType.ION_Smoke_Sensor;
                    break;
                case TLoopDeviceTypes.dev_type_MCP:
                    toolDeviceType = DeviceType.CallPoint;
                    break;
                case TLoopDeviceTypes.dev_type_MON:
                    toolDeviceType = DeviceType.MON;
                    break;
                case TLoopDeviceTypes.dev_type_SND:
                    toolDeviceType = DeviceType.Sounder;
                    break;
                case TLoopDeviceTypes.dev_type_RLY:
                    toolDeviceType = DeviceType.Relay;
                    break;
                case TLoopDeviceTypes.dev_type_CTL:
                    toolDeviceType = DeviceType.CTRL;
                    break;
                case TLoopDeviceTypes.dev_type_ZMX:
                    toolDeviceType = DeviceType.ZoneMonitor;
                    break;
                case TLoopDeviceTypes.dev_type_MLT:
                    toolDeviceType = DeviceType.Multi_Sensor;
                    break;
                case TLoopDeviceTypes.dev_type_AVS:
                    break;
                case TLoopDeviceTypes.dev_type_AVR:
                    break;
                case TLoopDeviceTypes.dev_type_ESM:
                    break;
                case TLoopDeviceTypes.dev_type_EST:
                    break;
                case TLoopDeviceTypes.dev_type_DKM:
                    break;
                case TLoopDeviceTypes.dev_type_LSR:
                    break;
                case TLoopDeviceTypes.dev_type_IO:
                    break;
                case TLoopDeviceTypes.dev_type_CO:
                    break;
                case TLoopDeviceTypes.dev_type_FLM:
                    break;
                case TLoopDeviceTypes.dev_type_MMH:
                    break;
                case TLoopDeviceTypes.dev_type_FST:
                    break;
                case TLoopDeviceTypes.QTY_OF_DEVICE_TYPES:
                    break;
                default:
                    break;
            }
            return toolDeviceType;
        }
        /// <summary>
        /// Decides whether a loaded device becomes a detector or a module. The six sensor types
        /// listed return true; every other type, including the default branch, returns false.
        /// </summary>
        private bool IsSensorDevice(DeviceType devType)
        {
            var isSensor = false;
            switch (devType)
            {
                case DeviceType.Heat_Sensor:
                case DeviceType.Optical_Smoke:
                case DeviceType.Duct_Sensor:
                case DeviceType.ION_Smoke_Sensor:
                case DeviceType.Multi_Sensor:
                case DeviceType.Beam_Sensor:
                    isSensor = true;
                    break;
                case DeviceType.UNASSIGNED:
                    break;
                case DeviceType.CallPoint:
                    break;
                case DeviceType.MON:
                    break;
                case DeviceType.Sounder:
                    break;
                case DeviceType.Relay:
                    break;
                case DeviceType.CTRL:
                    break;
                case DeviceType.ZoneMonitor:
                    break;
                default:
                    break;
            }
            return isSensor;
        }
        /// <summary>
        /// Fill comm structure with panel model data.
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        public byte[] FillCommStructWithPanelData(PanelModel panel)
        {
            // Header fields are set here before the sections are filled;
            // SavePanelModelDatFromStruct itself writes only into config. The loop count is cast
            // to a byte.
            var impexData = new ImpExFile(1);
            impexData.header.no_of_loops = (byte)panel.NoOfLoops;
            // Loop type is 0 for the first variant tested, 1 for the two AUS variants and 2 for
            // all others. LoadGeneralOptions reads loop type back together with panel type to
            // rebuild the variant.
            if (panel.Variant == PanelVariant.StartXRUL)
            {
                impexData.header.loop_type = Convert.ToByte(0);
            }
            else if (panel.Variant == PanelVariant.SmartXAUS || panel.Variant == PanelVariant.SmartXFireConnexAUS)
            {
                impexData.header.loop_type = Convert.ToByte(1);
            }
            else
            {
                impexData.header.loop_type = Convert.ToByte(2);
            }
            impexData.header.panel_type = Convert.ToUInt16(CommonUtilities.ConvertToPlutoPanelVariant(panel.Variant));
            // The file is passed by ref, so the sections filled by the save land in this copy,
            // which is then exported with the header set above.
            SavePanelModelDatFromStruct(ref impexData, panel);
            // The exporter turns the filled config and header into the byte image of a panel file.
            var exporter = new FileExporter();
            return exporter.ExportConfigurationToByteArray(impexData.config, impexData.header);
        }

        #region  ----------------------------- Serialization save    ---------------------------//
        /// <summary>
        /// Save General options to panel struct
        /// </summary>
        /// <param name="panel">to be saved panel</param>
        /// <param name="impf">save struct</param>         
        protected void SaveGeneralOptionsToCommStruct(ref ImpExFile impf, PanelModel panel)
        {
            // This array is used only for its length: Project_Number receives at most 16 bytes of
            // the label.
            var protjectTextLength = new byte[16];
            // Project_Number gets at most the first 16 bytes, and none for a null Label.
            byte[] projectNumb = System.Text.Encoding.UTF8.GetBytes(panel.Label ?? string.Empty);
            System.Array.Copy(projectNumb, 0, impf.config.gcfg_options.Project_Number, 0,
                projectNumb.Length > protjectTextLength.Length ? protjectTextLength.Length : projectNumb.Length);
            // Project_Location receives the whole UTF-8 label, which must fit the field or
            // Array.Copy throws; the same applies to phone, site name and service company name
            // below. Bytes past the copied text keep what the field already held.
            if (panel.Label != null)
            {
                var projectText = System.Text.Encoding.UTF8.GetBytes(panel.Label);
                System.Array.Copy(projectText, 0, impf.config.gcfg_options.Project_Location, 0, projectText.Length);
            }

            if (panel.PhoneNo != null)
            {
                var phoneNoByteArray = System.Text.Encoding.UTF8.GetBytes(panel.PhoneNo);
                System.Array.Copy(phoneNoByteArray, 0, impf.config.gcfg_options.phone, 0, phoneNoByteArray.Length);
            }

            // A null site or an empty site label leaves site_name untouched.
            if (panel.Site != null && panel.Site.Label != string.Empty)
            {
                var siteNameByteArray = System.Text.Encoding.UTF8.GetBytes(panel.Site.Label);
                System.Array.Copy(siteNameByteArray, 0, impf.config.gcfg_options.site_name, 0, siteNameByteArray.Length);
            }

            // true stores DD_MM_YYYY and false stores MM_DD_YYYY; the load reverses this mapping.
            if (panel.DateFormat)
            {
                impf.config.gcfg_options.date_format = TDateFormat.date_DD_MM_YYYY;
            }
            else
            {
                impf.config.gcfg_options.date_format = TDateFormat.date_MM_DD_YYYY;
            }

            // The date is split as stored: it is the local date the load and the pages set.
            impf.config.gcfg_options.service_date.day = (byte)panel.NextServiceDate.Day;
            impf.config.gcfg_options.service_date.month = (byte)panel.NextServiceDate.Month;
            // The full year is stored, for example 2025. The load adds 2000 only to years below
            // 1000.
            impf.config.gcfg_options.service_date.year = (ushort)panel.NextServiceDate.Year;
            impf.config.gcfg_options.loop_protocol = panel.Protocol;
            // loops_in_use is filled from the same count that the header's no_of_loops carries,
            // and the load reads the header value.
            impf.config.gcfg_options.loops_in_use = (byte)panel.NoOfLoops;
            impf.config.gcfg_options.inhibit_timeout = (byte)panel.InhibitTimeout;
            impf.config.gcfg_options.Polls_for_fault_report = (byte)panel.NoofFaultPolls;
            impf.config.gcfg_options.blinking = Convert.ToByte(panel.IsBlinking);
            impf.config.gcfg_options.qty_of_repeaters = (byte)panel.NumberOfRepeater;
            impf.config.gcfg_options.AuxillaryBatteryMonitor = Convert.ToByte(panel.IsExtendedPSUFitted);
            impf.config.gcfg_options.language = (byte)panel.Language;
            impf.config.gcfg_options.access_level_timeout = (byte)panel.AccessTimeout;
            impf.config.gcfg_options.auto_hightest_time = Convert.ToByte(panel.AutoCaliberate);
            impf.config.gcfg_options.bPrinterEnabled = Convert.ToByte(panel.PrinterEnabled);
            impf.config.gcfg_options.sounder_disable_option = Convert.ToByte(panel.IsSounderDisable);
            impf.config.gcfg_options.auto_resound_on_new_alarm = Convert.ToByte(panel.IsAutoResound);
            impf.config.gcfg_options.bPrinterEnabled = Convert.ToByte(panel.PrinterEnabled);
            // OnBoardOutput must hold exactly one ProgRelay. SingleOrDefault throws on several,
            // and with none there is no entry whose flag can be read. The load mirrors this by
            // putting the option back into the ProgRelay's IsSupervisory.
            impf.config.gcfg_options.Onboard_masterbox_interface =
                Convert.ToByte(panel.OnBoardOutput.SingleOrDefault(output => output.OnboardOutputTypeId == OnBoardOutput.ProgRelay)
                    .IsSupervisory);
            // Whether control keys need level 2 is fixed by variant, not taken from any model
            // field: 0 for the two AUS variants and 1 for all others.
            impf.config.gcfg_options.control_keys_require_level_2 = Convert.ToByte(panel.Variant == PanelVariant.SmartXAUS || panel.Variant == PanelVariant.SmartXFireConnexAUS ? 0 : 1);
            impf.config.gu16AdfSetTimer[0] = (ushort)panel.ADFTimer;
            // The relay card flag is kept only for the AUS variants; any other variant stores 0
            // whatever the model says.
            impf.config.gcfg_options.Relay_IO_Card_Fitted = Convert.ToByte(panel.Variant == PanelVariant.SmartXAUS || panel.Variant == PanelVariant.SmartXFireConnexAUS ? panel.IsRelayCardFitted : false);
            impf.config.gcfg_options.Integration_Mode = Convert.ToByte(panel.Integration_Mode);
            if (panel.Service_Company_Name != null)
            {
                var serviceCompanyNameByteArray = System.Text.Encoding.UTF8.GetBytes(panel.Service_Company_Name);
                System.Array.Copy(serviceCompanyNameByteArray, 0, impf.config.gcfg_options.Service_Company_Name, 0, serviceCompanyNameByteArray.Length);
            }
        }
        /// <summary>
        /// Save Onboard inputs values to comm structure.
        /// Loop each value and pass it to new structure.
        /// </summary>
        /// <param name="onBoardInputs"> comm struct on board input settings </param>
        /// <param name="panel">Panel model from which onboard values to be extracted</param>
        private void SaveOnboardInputstoCommStruct(TOnboardInputSettings[] onBoardInputs, PanelModel panel)
        {
            // Each model input is written to the slot its type maps to, so when two entries share
            // a type, the later one's values remain. Zone numbers above 255 would be truncated by
            // the byte cast.
            foreach (var item in panel.OnBoardInput)
            {
                var boardInput = ConvertToPanelOnboardInputs(item.OnboardInputTypeId);
                onBoardInputs[(int)boardInput].zone = (byte)item.ZoneNumber;
                onBoardInputs[(int)boardInput].details.action_Item0 = ConvertToPanelInputAction(item.Action);
                onBoardInputs[(int)boardInput].details.latching_item2 = Convert.ToByte(item.Latching);
            }
        }
        /// <summary>
        /// Save Relay output values to comm structure.
        /// Loop each value and pass it to new structure.
        /// </summary>
        /// <param name="cfgFile"> Comm structure</param> 
        /// <param name="panel">panel model</param>
        private void SaveRelayOutPutstoCommstruct(gConfigFile cfgFile, PanelModel panel)
        {
            // Relay entries share the on_board_outputs array with the onboard outputs, at the
            // slots ConvertToPanelRelayOutputs gives.
            var onBoardOutput = cfgFile.gcfg_options.on_board_outputs;
            foreach (var item in panel.RelayModels)
            {
                var onBoardOutputRelays = ConvertToPanelRelayOutputs(item.RelayCardType);
                // ARE uses pattern row 811 and Relay8 uses row 815. The number goes into the
                // output's pattern field and the prog zones go into the same row, which is what
                // the load follows.
                if (item.RelayCardType == RelayCard.ARE)
                {
                    onBoardOutput[(int)onBoardOutputRelays].pattern = 811;
                    SaveOnBoardOutputProgZones(item.RelayProgZones, cfgFile, 811);
                }
                else if (item.RelayCardType == RelayCard.Relay8)
                {
                    // The label is zero-padded to 21 bytes and written over the start of
                    // gDeviceText.description, where the relay load reads it. A label longer than
                    // 21 UTF-8 bytes makes Array.Copy throw, and a null label makes GetBytes
                    // throw.
                    var onText = new byte[21];
                    onBoardOutput[(int)onBoardOutputRelays].pattern = 815;
                    var onLabel = System.Text.Encoding.UTF8.GetBytes(item.Label);
                    System.Array.Copy(onLabel, 0, onText, 0, onLabel.Length);
                    System.Array.Copy(onText, 0, cfgFile.gDeviceText.description, 0, onText.Length);
                    SaveOnBoardOutputProgZones(item.RelayProgZones, cfgFile, 815);
                }
                // These flags are written for every entry. A card type that matches neither branch
                // lands in the output-4 slot through the converter's default.
                onBoardOutput[(int)onBoardOutputRelays].pulse_Item0 = Convert.ToByte(item.Pulse);
                onBoardOutput[(int)onBoardOutputRelays].evacuate_item2 = Convert.ToByte(item.Evac);
                onBoardOutput[(int)onBoardOutputRelays].silence_Item1 = Convert.ToByte(item.Silence);
                onBoardOutput[(int)onBoardOutputRelays].fireTrip_Item3 = Convert.ToByte(item.IsFireTripLatching);
                onBoardOutput[(int)onBoardOutputRelays].event_no = Convert.ToByte(item.LogicZone_No);
            }
        }

        /// <summary>
        /// Save Onboard output values to comm structure.
        /// Loop each value and pass it to new structure.
        /// </summary>
        /// <param name="cfgFile"> Comm structure</param> 
        /// <param name="panel">panel model</param>
        private void SaveOnBoardoutPutstoCommstruct(gConfigFile cfgFile, PanelModel panel)
        {
            // Same scheme as the relays: Sounder1 uses row 801, Sounder2 row 802 and ProgRelay row
            // 805, and each number is also stored in the output's pattern field.
            var onBoardOutput = cfgFile.gcfg_options.on_board_outputs;
            foreach (var item in panel.OnBoardOutput)
            {
                var onBoardOutPut = ConvertToPanelOnboardOutputs(item.OnboardOutputTypeId);
                if (item.OnboardOutputTypeId == OnBoardOutput.Sounder1)
                {
                    onBoardOutput[(int)onBoardOutPut].pattern = 801;
                    SaveOnBoardOutputProgZones(item.OnBoardIOProgZones, cfgFile, 801);
                }
                else if (item.OnboardOutputTypeId == OnBoardOutput.Sounder2)
                {
                    onBoardOutput[(int)onBoardOutPut].pattern = 802;
                    SaveOnBoardOutputProgZones(item.OnBoardIOProgZones, cfgFile, 802);
                }
                else if (item.OnboardOutputTypeId == OnBoardOutput.ProgRelay)
                {
                    onBoardOutput[(int)onBoardOutPut].pattern = 805;
                    SaveOnBoardOutputProgZones(item.OnBoardIOProgZones, cfgFile, 805);
                }
                // Sounder and Monitored flags are not stored; only pulse, evacuate, silence, fire
                // trip and the logic zone number are.
                onBoardOutput[(int)onBoardOutPut].pulse_Item0 = Convert.ToByte(item.Pulse);
                onBoardOutput[(int)onBoardOutPut].evacuate_item2 = Convert.ToByte(item.Evac);
                onBoardOutput[(int)onBoardOutPut].silence_Item1 = Convert.ToByte(item.Silence);
                onBoardOutput[(int)onBoardOutPut].fireTrip_Item3 = Convert.ToByte(item.IsFireTripLatching);
                onBoardOutput[(int)onBoardOutPut].event_no = Convert.ToByte(item.LogicZone_No);
            }
        }

        /// <summary>
        /// Save Prog zones values to comm structure.
        /// </summary>
        /// <param name="progZones">ProgZOne List</param>
        /// <param name="cfgFile">Comm structure</param>
        /// <param name="patternNo">Prog zone pattern number</param>
        private void SaveOnBoardOutputProgZones(List<ProgZoneMapModel> progZones, gConfigFile cfgFile, int patternNo)
        {
            // clear cbe logic values           
            var onBoardCbe = cfgFile.gcfg_cbe[patternNo];
            // The row is cleared before filling, so zones absent from the list no longer carry an
            // action from an earlier save.
            onBoardCbe.clear();

            // A row has one delay, taken from the first prog zone entry; the other entries' delays
            // are not used. Example: entries with delays 30 and 60 store 30.
            onBoardCbe.delay = (ushort)progZones?.FirstOrDefault().ProgZoneDelay;
            foreach (var item in progZones)
            {
                // Each entry's action lands at the position of its zone number, so every entry
                // needs its Zone set, and position 0 stays cleared. The final assignment stores
                // the row back into the array, which matters if the row type is a value type.
                onBoardCbe.zone[item.Zone.ZoneNumber] = ConvertToPanelPatternModes(item.ProgZonesType);
            }
            // Assigning to 'gCBE' array to save the values.
            cfgFile.gcfg_cbe[patternNo] = onBoardCbe;
        }

        /// <summary>
        /// Load prog zone values from comm structure.
        /// </summary>
        /// <param name="cfgFile">Comm structure.</param>
        /// <param name="patternNo">pattern id.</param>
        /// <param name="model">Onboard output Model.</param>
        private void LoadOnBoardOutputProgZones(gConfigFile cfgFile, int patternNo, OnboardOutputModel model)
        {
            // Rebuilds the list with one entry per zone position from 1, each given the row's
            // single delay. ProgZonesNumber holds the zone number here, while the save locates
            // each entry by Zone.ZoneNumber instead.
            var onBoardCbe = cfgFile.gcfg_cbe[patternNo];
            var zoneOpActionsList = onBoardCbe.zone;
            // Clearing existing list before adding new items.
            model.OnBoardIOProgZones.Clear();
            for (int prgzoneCount = 1; prgzoneCount < zoneOpActionsList.Length; prgzoneCount++)
            {
                var progz = new ProgZoneMapModel();
                progz.ProgZonesNumber = prgzoneCount;
                progz.ProgZonesType = this.ConvertToToolPatternMode((TPatternOutputActions)zoneOpActionsList[prgzoneCount].fire_zone_Item0);
                progz.ProgZoneDelay = onBoardCbe.delay;
                model.OnBoardIOProgZones.Add(progz);
            }
        }


        /// <summary>
        /// Load relay prog zone values from comm structure.
        /// </summary>
        /// <param name="cfgFile">Comm structure.</param>
        /// <param name="patternNo">pattern id.</param>
        /// <param name="model">Relay Model.</param>
        private void LoadRelayOutputProgZones(gConfigFile cfgFile, int patternNo, RelayModel model)
        {
            // Same rebuild as for the onboard outputs, but into RelayProgZones.
            var onBoardCbe = cfgFile.gcfg_cbe[patternNo];
            var zoneOpActionsList = onBoardCbe.zone;
            // Clearing existing list before adding new items.
            model.RelayProgZones.Clear();
            for (int prgzoneCount = 1; prgzoneCount < zoneOpActionsList.Length; prgzoneCount++)
            {
                var progz = new ProgZoneMapModel();
                progz.ProgZonesNumber = prgzoneCount;
                progz.ProgZonesType = this.ConvertToToolPatternMode((TPatternOutputActions)zoneOpActionsList[prgzoneCount].fire_zone_Item0);
                progz.ProgZoneDelay = onBoardCbe.delay;
                model.RelayProgZones.Add(progz);
            }
        }

        /// <summary>
        /// Convert tool onboard input name to Pluto onboard input action
        /// </summary>
        /// <param name="inputName">Tool input name</param>
        /// <returns>Pluto Onboard input action</returns>
        private TOnboardInputs ConvertToPanelOnboardInputs(OnBoardInput inputName)
        {
            // Unknown input names fall back to the key switch slot.
            var panelOnBoardInput = TOnboardInputs.KEYSWITCH_INPUT;
            switch (inputName)
            {
                case OnBoardInput.KeySwitch:
                    panelOnBoardInput = TOnboardInputs.KEYSWITCH_INPUT;
                    break;
                case OnBoardInput.MonitoredInput1:
                    panelOnBoardInput = TOnboardInputs.MONITORED_INPUT_1;
                    break;
                case OnBoardInput.MonitoredInput2:
                    panelOnBoardInput = TOnboardInputs.MONITORED_INPUT_2;
                    break;
            }
            return panelOnBoardInput;
        }

        /// <summary>
        /// Convert tool onboard output name to Pluto onboard output action
        /// </summary>
        /// <param name="outputName">Tool output name</param>
        /// <returns>Pluto Onboard output</returns>
        private TOnboardOutputs ConvertToPanelOnboardOutputs(OnBoardOutput outputName)
        {
            // Unknown output names fall back to the Sounder 1 slot.
            var panelOnBoardOutput = TOnboardOutputs.SOUNDER_1;
            switch (outputName)
            {
                case OnBoardOutput.Sounder1:
                    panelOnBoardOutput = TOnboardOutputs.SOUNDER_1;
                    break;
                case OnBoardOutput.Sounder2:
                    panelOnBoardOutput = TOnboardOutputs.SOUNDER_2;
                    break;
                case OnBoardOutput.ProgRelay:
                    panelOnBoardOutput = TOnboardOutputs.PROG_RELAY;
                    break;
            }
            return panelOnBoardOutput;
        }

        /// <summary>
        /// Maps a relay card to its slot in on_board_outputs: ARE uses output 4, Relay8 uses output
        /// 8, and any other value uses output 4.
        /// </summary>
        private TOnboardOutputs ConvertToPanelRelayOutputs(RelayCard relayCardOutPut)
        {
            var panelRelayOutput = TOnboardOutputs.RELAY_IO_CARD_OUTPUT_4;
            switch (relayCardOutPut)
            {
                case RelayCard.ARE:
                    panelRelayOutput = TOnboardOutputs.RELAY_IO_CARD_OUTPUT_4;
                    break;
                case RelayCard.Relay8:
                    panelRelayOutput = TOnboardOutputs.RELAY_IO_CARD_OUTPUT_8;
                    break;
            }
            return panelRelayOutput;
        }

        /// <summary>
        /// Convert tool Input action to Pluto Input action
        /// </summary>
        /// <param name="action">tool action</param>
        /// <returns>Pluto Action</returns>
        private TInputAction ConvertToPanelInputAction(OnboardIOAction action)
        {
            // Tool actions without a case are saved as no_action.
            var panelAction = TInputAction.no_action;
            switch (action)
            {
                case OnboardIOAction.NoAction:
                    panelAction = TInputAction.no_action;
                    break;
                case OnboardIOAction.Supervisory:
                    panelAction = TInputAction.supervisory_action;
                    break;
                case OnboardIOAction.Level2Access:
                    panelAction = TInputAction.remote_access_action;
                    break;
                case OnboardIOAction.Fire:
                    panelAction = TInputAction.fire_action;
                    break;
            }
            return panelAction;
        }

        /// <summary>
        /// Convert Tool Fire dependency Types to Pluto App Fire dependency.
        /// </summary>
        /// <param name="dependency">tool type</param>
        /// <returns>pluto type</returns>
        private TFireDependency ConvertToPanelFireDependency(DependencyENAUS dependency)
        {
            // Unknown dependency values are saved as TypeC.
            var firedependency = TFireDependency.TypeC;
            switch (dependency)
            {
                case DependencyENAUS.TypeC:
                    firedependency = TFireDependency.TypeC;
                    break;
                case DependencyENAUS.TypeB:
                    firedependency = TFireDependency.TypeB;
                    break;
                case DependencyENAUS.AVF:
                    firedependency = TFireDependency.AVF;
                    break;
                case DependencyENAUS.ADF:
                    firedependency = TFireDependency.ADF;
                    break;
                default:
                    break;
            }
            return firedependency;
        }

        /// <summary>
        /// Save Detection Mode and T1 and T2 Times.
        /// </summary>
        /// <param name="programmable_timers">comm struct</param>
        /// <param name="stage1_2_times">comm struct</param>
        /// <param name="verify_times">comm struct</param>
        /// <param name="panel">Panel model</param>
        private void SaveDetectionModeAndTimes(TProgrammableTimer[] programmable_timers, ushort[] stage1_2_times,
            ushort[] verify_times, PanelModel panel)
        {
            // Mode and timer action are converted by numeric cast in both directions, so their
            // enum values correspond by number.
            for (int i = 0; i < programmable_timers.Length; i++)
            {
                programmable_timers[i].action = (TProgrammableTimerAction)panel.Detectionmode;
            }
            stage1_2_times[0] = (ushort)panel.DelayT1;
            stage1_2_times[1] = (ushort)panel.DelayT2;
            verify_times[0] = (ushort)panel.VerificationT1;
            verify_times[1] = (ushort)panel.VerificationT2;
        }

        /// <summary>
        /// Cerialize model to comm struct file.
        /// </summary>
        /// <param name="loops">Loop list</param>
        /// <param name="config">Comm struct file</param>
        /// <param name="variant">Panel variant</param>
        public void SavePanelModelToCommStruct(List<LoopModel> loops, gConfigFile config, PanelVariant variant)
        {
            var test = new System.Text.StringBuilder();
            foreach (var loop in loops)
            {
                // Byte offset of this loop's 4200-byte block in the device text table, which holds
                // 200 slots of 21 bytes; loop 2 starts at 4200.
                var deviceIndex = (loop.LoopNumber - 1) * 4200;
                string text = String.Empty;
                int deviceIndexDevDescription = 0;
                int j = 0;
                // One 21-byte buffer is reused for every device in the loop and cleared before
                // each use.
                var devDesc = new byte[21];
                // saving sensors to panel
                foreach (var item in loop.Detectors)
                {
                    // The address selects both the sensor table entry and the text slot, and it
                    // must lie within 0 to 199 to stay inside the loop's block.
                    j = Convert.ToInt32(item.DeviceAddress);
                    // The entry is read from and written back to the loop's own block, so the
                    // fields not set here keep that device's values.
                    var deviceType = config.gsensor_config[((loop.LoopNumber - 1) * 200) + j];
                    // Values cannot be saved without insatlling the detectors, so it is embedded to modules.
                    deviceType.zone = Convert.ToByte(item.ZoneDetails.ZoneNumber);
                    // Types without a panel code are stored as dev_type_NONE.
                    deviceType.type_code = ConvertToPanelDeviceTypes(item.DeviceTypeId);
                    deviceType.details.device.analog.threshold.day_mode_alarm = (byte)item.DFullAlarm;
                    deviceType.details.device.analog.threshold.day_mode_prealarm = (byte)item.DPreAlarm;
                    deviceType.details.device.analog.threshold.full_alarm = (byte)item.NFullAlarm;
                    deviceType.details.device.analog.threshold.full_prealarm = (byte)item.NPreAlarm;
                    deviceType.details.action = ConvertToPanelInputAction(item.Action);
                    // A Fire action is always stored as latched, whatever IsLatched says.
                    deviceType.details.Latching = item.Action == DeviceAction.Fire ? true : item.IsLatched;
                    var index = (((loop.LoopNumber - 1) * 200) + j);
                    config.gsensor_config[index] = deviceType;
                    text = item.Description;
                    // The text slot offset is the loop block plus 21 × address. Example: loop 2,
                    // address 5 gives 4200 + 105 = 4305, which is slot 5 of block 2, the slot the
                    // load reads for that device.
                    deviceIndexDevDescription = deviceIndex + (21 * j);
                    test.AppendLine("Loop Number " + loop.LoopNumber + " ----- Device Address " + j + " ----- deviceIndexDevDescription " + deviceIndexDevDescription + " ----- Description " + text);
                    // Clearing first pads the new text with zero bytes, so a shorter description
                    // does not keep the tail of the previous one. Text over 21 UTF-8 bytes makes
                    // the copy throw.
                    Array.Clear(devDesc, 0, devDesc.Length);
                    // A null description leaves the slot's stored bytes as they were.
                    if (text != null)
                    {
                        byte[] devDsc = System.Text.Encoding.UTF8.GetBytes(text);
                        Array.Copy(devDsc, 0, devDesc, 0, devDsc.Length);
                        Array.Copy(devDesc, 0, config.Devicetext232, deviceIndexDevDescription, devDesc.Length);
                        deviceIndexDevDescription += devDesc.Length;
                    }
                }

                foreach (var item in loop.Modules)
                {
                    j = Convert.ToInt32(item.DeviceAddress);
                    // Output modules share gcfg_cbe with the onboard and relay rows. Their row
                    // index is (LoopNumber − 1) × 160 plus the address less an offset, which is
                    // 100 for the two AUS variants and 160 for the rest. Example: AUS loop 2,
                    // address 105 gives 160 + 5 = 165; for other variants, loop 1, address 170
                    // gives 10.
                    int patternNo = 0;
                    if (variant == PanelVariant.SmartXFireConnexAUS || variant == PanelVariant.SmartXAUS)
                    {
                        patternNo = ((loop.LoopNumber - 1) * zonesCount) + (j - 100);
                    }
                    else
                    {
                        patternNo = ((loop.LoopNumber - 1) * zonesCount) + (j - zonesCount);
                    }

                    // Any failure while writing the row, such as a pattern number outside gcfg_cbe
                    // or a prog zone without Zone, is dropped, and the device entry is still
                    // written below.
                    try
                    {
                        // Only output modules get a cause-and-effect row; rows at input modules'
                        // positions are left as they are.
                        if (item.ModulesCategory == ModuleCategory.Output_Modules)
                        {

                            var progZone = config.gcfg_cbe[patternNo];
                            //Clearing prog zone
                            progZone.clear();

                            // A module has one delay for all its zones, and the load copies it
                            // into every ProgZoneMapModel.
                            progZone.delay = (ushort)item.DelaySeconds;

                            foreach (var zone in item.ProgZonesList)
                            {
                                progZone.zone[zone.Zone.ZoneNumber] = this.ConvertToPanelPatternModes(zone.ProgZonesType);
                            }

                            //Assigning
                            config.gcfg_cbe[patternNo] = progZone;
                        }
                    }
                    catch (Exception)
                    {
                        //// move on...
                    }
                   
                    // The entry is read, modified and written back, so fields not touched here
                    // keep their stored values.
                    var deviceType = config.gsensor_config[((loop.LoopNumber - 1) * 200) + j];
                    // Values cannot be saved without insatlling the detectors, so it is embedded to modules.
                    deviceType.zone = Convert.ToByte(item.ZoneDetails.ZoneNumber);
                    deviceType.type_code = ConvertToPanelDeviceTypes(item.DeviceTypeId);
                    // Output modules store their pattern number and output flags, and ADF modules
                    // are always stored as silenceable. Input modules store action and latching
                    // instead, and each path leaves the other's fields unchanged.
                    if (item.ModulesCategory == ModuleCategory.Output_Modules)
                    {
                        deviceType.details.output.pattern_number = (ushort)patternNo;
                        // If category is output, then output fields to be updated.
                        deviceType.details.output.Silence_Item0 = item.IsADF ? Convert.ToByte(true) : Convert.ToByte(item.IsSilenceable);
                        deviceType.details.output.Evacuate_Item1 = Convert.ToByte(item.IsEvacuable);
                        deviceType.details.output.Pulse_Item2 = Convert.ToByte(item.IsPulsable);
                        deviceType.details.output.Sounder_item3 = Convert.ToByte(item.IsSounder);
                        deviceType.details.output.Monitored_item4 = Convert.ToByte(item.IsMonitored);
                        deviceType.details.output.ADF_item5 = Convert.ToByte(item.IsADF);
                        deviceType.details.output.FireTrip_item6 = Convert.ToByte(item.IsFireTripLatching);
                        deviceType.details.output.event_no = Convert.ToByte(item.LogicZone_No);
                    }
                    else
                    {
                        // If category is input, then Input fields to be updated.
                        deviceType.details.action = ConvertToPanelInputAction(item.Action);
                        // Unlike detectors, input modules keep IsLatched even for a Fire action.
                        deviceType.details.Latching = item.IsLatched;
                    }
                    var index = (((loop.LoopNumber - 1) * 200) + j);
                    config.gsensor_config[index] = deviceType;
                    text = item.Description;
                    // The module's description slot uses the same layout as for detectors above.
                    deviceIndexDevDescription = deviceIndex + (21 * j);
                    test.AppendLine("Loop Number " + loop.LoopNumber + " ----- Device Address " + j + " ----- deviceIndexDevDescription " + deviceIndexDevDescription + " ----- Description " + text);
                    Array.Clear(devDesc, 0, devDesc.Length);
                    if (text != null)
                    {
                        byte[] devDsc = System.Text.Encoding.UTF8.GetBytes(text);
                        Array.Copy(devDsc, 0, devDesc, 0, devDsc.Length);
                        Array.Copy(devDesc, 0, config.Devicetext232, deviceIndexDevDescription, devDesc.Length);
                        deviceIndexDevDescription += devDesc.Length;
                    }
                }
            }
        }

        /// <summary>
        /// Save zone values to comm structure.
        /// </summary>
        /// <param name="zones">Zone list</param>
        /// <param name="config">comm struct</param>
        public void SaveZoneTextToCommStruct(List<ZoneModel> zones, gConfigFile config)
        {
            // Expects the list ordered by zone number with at least 160 entries, which
            // SavePanelModelDatFromStruct provides. A null or empty list writes nothing.
            if (zones != null && zones.Count > 0)
            {
                // Zone n's text goes to slot n at offset 21 × n, so zone 1 starts at 21 and zone 3
                // at 63, and slot 0 is not written. A slot is written only when the entry at
                // position n − 1 carries number n. Descriptions over 21 UTF-8 bytes make the copy
                // throw, and a null description makes GetBytes throw.
                var ZonesIndex = 21;
                var memindex = 0;
                for (memindex = 0; memindex < zonesCount; memindex++)
                {
                    var zone = zones[memindex];
                    var arrMemIndex = 0;
                    if (zone.ZoneNumber == memindex + 1)
                    {
                        var arrZoneTxt = new byte[21];
                        var arrTxt = System.Text.Encoding.UTF8.GetBytes(zone.ZoneDescription);
                        System.Array.Copy(arrTxt, 0, arrZoneTxt, 0, arrTxt.Length);
                        Array.Copy(arrZoneTxt, arrMemIndex, config.Zonetext232, ZonesIndex, arrZoneTxt.Length);
                    }
                    ZonesIndex = ZonesIndex + 21;
                }

                memindex = 0;
                // The fire dependency byte for zone n goes to gDependency_EN_AUS[n], leaving index
                // 0 unused, matching LoadFireDependency.
                for (var i = 0; i < zonesCount; i++)
                {
                    var zone = zones[i];
                    memindex = i;
                    if (zones.Count > memindex && zone.ZoneNumber == (i + 1))
                    {
                        var dependency = zone.FireAlarmDependency;
                        config.gDependency_EN_AUS[memindex + 1] = (byte)this.ConvertToPanelFireDependency(dependency);
                    }
                }
                var availIndex = 0;
                // Availability packs eight zones per byte: the zone at list position p goes to bit
                // p % 8 of byte p / 8, in CommUtil's bit numbering, which LoadAvailableZones reads
                // back with GetBit. Example: zone 10, at position 9, is bit 1 of byte 1. 160 zones
                // fill 20 bytes.
                for (var i = 0; i < zonesCount; i = i + 8)
                {
                    var offset = i;
                    if (zones.Count > offset)
                    {
                        for (int k = 0; k < 8; k++)
                        {
                            if (zones.Count > offset)
                            {
                                var avail = zones[offset].IsAvailable;
                                config.gAvailableZones[availIndex] = CommUtil.SetBit(config.gAvailableZones[availIndex], k, avail);
                            }
                            offset++;
                        }
                    }
                    availIndex++;
                }
            }
        }
        /// <summary>
        /// Writes one fan event byte per device at the flat index (LoopNumber − 1) × 200 + address.
        /// Detectors always get 0. An ADF module without configured fan control gets its zone
        /// number plus 30, so zone 12 gives 42; every other module gets its FanEvent. The load
        /// treats a nonzero byte as configured fan control only for non-ADF modules.
        /// </summary>
        public void SaveCasueAndEffects(List<LoopModel> loops, gConfigFile gConfig)
        {
            foreach (var loop in loops)
            {
                int address = 0;
                foreach (var det in loop.Detectors)
                {
                    address = Convert.ToInt32(det.DeviceAddress);
                    var index = (((loop.LoopNumber - 1) * 200) + address);
                    gConfig.CauseEffectEvent[index] = 0;
                }
                foreach (var module in loop.Modules)
                {
                    address = Convert.ToInt32(module.DeviceAddress);
                    var index = (((loop.LoopNumber - 1) * 200) + address);
                    if (!module.ConfiguredFanControl && module.IsADF)
                    {
                        gConfig.CauseEffectEvent[index] = (byte)(Convert.ToInt32(module.ZoneNumber) + 30);
                    }
                    else
                    {
                        gConfig.CauseEffectEvent[index] = (byte)module.FanEvent;
                    }
                }
            }
        }

        /// <summary>
        /// Convert Tool supported Pattern Output to Panel support Zone Output Actions
        /// </summary>
        /// <param name="progZonesType">Zone Type defined in Tool</param>
        /// <returns>Zone Output Actions, Panel Equivalent</returns>
        private TZoneOutputActions ConvertToPanelPatternModes(ProgZoneType progZonesType)
        {
            // Builds a fresh zone action with only fire_zone_Item0 set; any type without a case
            // becomes TURN_ON.
            var zoneOpAction = new TZoneOutputActions();
            var action = TPatternOutputActions.zone_o_p_TURN_ON;
            switch (progZonesType)
            {
                case ProgZoneType.ON:
                    action = TPatternOutputActions.zone_o_p_TURN_ON;
                    break;
                case ProgZoneType.PULSE:
                    action = TPatternOutputActions.zone_o_p_PULSE;
                    break;
                case ProgZoneType.DELAYED:
                    action = TPatternOutputActions.zone_o_p_DELAYED_ON;
                    break;
                case ProgZoneType.COINCIDENCE:
                    action = TPatternOutputActions.zone_o_p_COINCIDENCE;
                    break;
                case ProgZoneType.COINCIDENCEX3:
                    action = TPatternOutputActions.zone_o_p_COINCIDENCE_X3;
                    break;
                case ProgZoneType.OFF:
                    action = TPatternOutputActions.zone_o_p_TURN_OFF;
                    break;
                default:
                    break;
            }
            zoneOpAction.fire_zone_Item0 = (byte)action;
            return zoneOpAction;
        }

        /// <summary>
        ///  Convert Tool Device Types to Panel Device Type.
        /// </summary>
        /// <param name="deviceTypeId">Tool device type</param>
        /// <returns>PLUTO device type</returns>
        private TLoopDeviceTypes ConvertToPanelDeviceTypes(DeviceType deviceTypeId)
        {
            // Types without a case are stored as dev_type_NONE, which the load maps to UNASSIGNED
            // and skips.
            var plutoDeviceType = TLoopDeviceTypes.dev_type_NONE;
            switch (deviceTypeId)
            {
                case DeviceType.Optical_Smoke:
                // Three tool types share the optical code, so Duct and Beam sensors load back as
                // Optical_Smoke.
                case DeviceType.Duct_Sensor:
                case DeviceType.Beam_Sensor:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_OPT;
                    break;
                case DeviceType.Heat_Sensor:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_TMP;
                    break;
                case DeviceType.Multi_Sensor:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_MLT;
                    break;
                case DeviceType.ION_Smoke_Sensor:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_ION;
                    break;
                case DeviceType.Sounder:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_SND;
                    break;
                case DeviceType.CTRL:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_CTL;
                    break;
                case DeviceType.Relay:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_RLY;
                    break;
                case DeviceType.CallPoint:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_MCP;
                    break;
                case DeviceType.MON:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_MON;
                    break;
                case DeviceType.ZoneMonitor:
                    plutoDeviceType = TLoopDeviceTypes.dev_type_ZMX;
                    break;
                default:
                    break;
            }
            return plutoDeviceType;

        }
        /// <summary>
        /// Converts device actions for sensor and module entries. Any action without a case is
        /// stored as no_action, while the reverse conversion defaults to Fire.
        /// </summary>
        private TInputAction ConvertToPanelInputAction(DeviceAction action)
        {
            var plutoAction = TInputAction.no_action;
            switch (action)
            {
                case DeviceAction.Fire:
                    plutoAction = TInputAction.fire_action;
                    break;
                case DeviceAction.PlantWarning:
                    plutoAction = TInputAction.plant_action;
                    break;
                case DeviceAction.Supervisory:
                    plutoAction = TInputAction.supervisory_action;
                    break;
                case DeviceAction.External_PSU_Fault:
                    plutoAction = TInputAction.ext_psu_fault_action;
                    break;
                case DeviceAction.No_Action:
                    plutoAction = TInputAction.no_action;
                    break;
                default:
                    break;
            }
            return plutoAction;
        }

        /// <summary>
        /// Convert byte array impex file.
        /// </summary>
        /// <param name="arrBytes">file byte</param>
        /// <returns>ImpExFile</returns>
        public ImpExFile ConvertByteArrayToImpexFileStruct(byte[] arrBytes)
        {
            // Parsing the raw file bytes into header and config is left to CommConverter.
            var commConverter = new CommConverter();
            return commConverter.ConvertByteArrayToImpexFile(arrBytes);
        }



        /// <summary>
        /// Load logic zones from struct to model.
        /// </summary>
        /// <param name="conf">CommStructure configuration</param>
        /// <param name="panel">Pluto panel Model</param>
        public void LoadLogicZones(gConfigFile conf, PanelModel panel)
        {
            // Rule slot 0 is not used. Slots from 1 become logic zones numbered by their slot.
            panel.LogicZones = new List<LogicZoneModel>();
            var arrLogicZoneRules = conf.Ev_Logic_Rules;

            for (int lzCount = 1; lzCount < arrLogicZoneRules.Length; lzCount++)
            {
                var logicZoneModel = new LogicZoneModel();
                logicZoneModel.LogicZoneNumber = lzCount;
                logicZoneModel.IsNOTApplied = Convert.ToBoolean(arrLogicZoneRules[lzCount].Not_Ev_Result);
                logicZoneModel.PanelId = panel.Id ;
                logicZoneModel.Operator = (OperatorType)Convert.ToInt32(arrLogicZoneRules[lzCount].Ev_Operator);
                logicZoneModel.Inputs = new List<LogicZoneInputModel>();
                // The input count comes from EventInputCtrl. The selected input holds a zone
                // number, a device address or a logic zone number, depending on the category; any
                // other category leaves it at its default.
                for (int evInput = 0; evInput < arrLogicZoneRules[lzCount].EventInputCtrl; evInput++)
                {
                    var input = new LogicZoneInputModel();
                    input.InputType = (InputCategoryType)Convert.ToInt32(arrLogicZoneRules[lzCount].EventInputRule[evInput].Event_IP_Category);
                    if (input.InputType == InputCategoryType.Zone)
                    {
                        input.SelectedInput = Convert.ToInt32(arrLogicZoneRules[lzCount].EventInputRule[evInput].ZoneNo);
                    }
                    else if (input.InputType == InputCategoryType.Device)
                    {
                        input.SelectedInput = Convert.ToInt32(arrLogicZoneRules[lzCount].EventInputRule[evInput].DeviceAddr);
                    }
                    else if (input.InputType == InputCategoryType.LogicZone)
                    {
                        input.SelectedInput = Convert.ToInt32(arrLogicZoneRules[lzCount].EventInputRule[evInput].Event_Logic_Number);
                    }
                    logicZoneModel.Inputs.Add(input);
                }
                var modules = new List<ModulesModel>();
                // Outputs are not stored with the rule. They are rebuilt by gathering every
                // module, onboard output and relay whose LogicZone_No equals this rule's number,
                // so those loaders must run first.
                panel.Loops.ForEach(l =>
                {
                    var mods = l.Modules.Where(m => m.LogicZone_No == lzCount).ToList();
                    // Each matching module is given the Id of the loop that holds it, and that Id
                    // is then copied into its output entry.
                    mods.ForEach(m => m.LoopId = l.Id);
                    modules.AddRange(mods);
                });

                var onboardOutputs = panel.OnBoardOutput.Where(o => o.LogicZone_No == lzCount).ToList();
                var relayOutputs = panel.RelayModels.Where(o => o.LogicZone_No == lzCount).ToList();

                logicZoneModel.Outputs = new List<LogicZoneOutputModel>();
                // Loop device outputs are identified by device address plus loop Id; onboard and
                // relay outputs are identified by their enum description.
                modules.ForEach(m =>
                {
                    var output = new LogicZoneOutputModel()
                    {
                        LoopId = m.LoopId,
                        SelectedOutputDescription = m.DeviceAddress,
                        OutputType = OutputCategoryType.LoopDevice
                    };
                    logicZoneModel.Outputs.Add(output);
                });
                onboardOutputs.ForEach(o =>
                {
                    var output = new LogicZoneOutputModel()
                    {
                        SelectedOutputDescription = EnumsHelper.GetDescription(o.OnboardOutputTypeId),
                        OutputType = OutputCategoryType.OnboardOutput
                    };
                    logicZoneModel.Outputs.Add(output);
                });

                relayOutputs.ForEach(o =>
                {
                    var output = new LogicZoneOutputModel()
                    {
                        SelectedOutputDescription = EnumsHelper.GetDescription(o.RelayCardType),
                        OutputType = OutputCategoryType.RelayIOCardOutput
                    };
                    logicZoneModel.Outputs.Add(output);
                });
                // Only rules with at least one input are added, so a rule slot holding outputs
                // alone does not become a logic zone.
                if (logicZoneModel.Inputs.Count > 0)
                {
                    panel.LogicZones.Add(logicZoneModel);
                }
            }
        }

        /// <summary>
        /// Load logic zone text fro struct to model.
        /// </summary>
        /// <param name="lzoneTextArray">Text Array</param>
        /// <param name="panel">Panel Model</param>
        private void LoadLogicZoneTextListFromStruct(byte[] lzoneTextArray, PanelModel panel)
        {
            // Text slot n, at offset 21 * n, belongs to logic zone n, as the save writes it; slots
            // of logic zones that were not loaded are skipped.
            if (panel?.LogicZones.Count > 0)
            {
                for (int i = 21; i < lzoneTextArray.Length; i = i + 21)
                {
                    var logicZone = panel.LogicZones.FirstOrDefault(lz => lz.LogicZoneNumber == i / 21);
                    if (logicZone != null)
                    {
                        var ZoneByteArray = new byte[21];
                        Array.Copy(lzoneTextArray, i, ZoneByteArray, 0, 21);
                        string text = Encoding.UTF8.GetString(ZoneByteArray, 0, ZoneByteArray.Length);
                        logicZone.Description = text;
                    }
                }
            }
        }

        /// <summary>
        /// Save logic zones to struct.
        /// </summary>
        /// <param name="panel">Panel Model</param>
        /// <param name="gConfig">comm structure</param>
        public void SaveLogicZones(PanelModel panel, gConfigFile gConfig)
        {
            // A null panel or logic zone list writes nothing. Each rule is built fresh and stored
            // at the slot of its LogicZoneNumber, so rule slots not in the list keep their stored
            // contents.
            var logicZones = panel?.LogicZones;

            for (var i = 0; i < logicZones?.Count; i++)
            {
                var logiczoneNo = logicZones[i].LogicZoneNumber;
                var inputCount = logicZones[i].Inputs.Count;
                var evLogicRule = new Event_Logic_Rule();
                evLogicRule.Not_Ev_Result = Convert.ToByte(logicZones[i].IsNOTApplied);
                evLogicRule.Ev_Operator = Convert.ToByte(logicZones[i].Operator);
                evLogicRule.EventInputCtrl = Convert.ToByte(inputCount);
                // Four input entries are allocated, so a logic zone with more than four inputs
                // throws when it reaches the fifth.
                evLogicRule.EventInputRule = new EventLogicInput[4];
                for (var j = 0; j < inputCount; j++)
                {
                    evLogicRule.EventInputRule[j].Event_IP_Category = Convert.ToByte(this.ConvertToPanelInputCategory(logicZones[i].Inputs[j].InputType));
                    // LoopNo is written from the input's LoopId for every category.
                    evLogicRule.EventInputRule[j].LoopNo = Convert.ToByte(logicZones[i].Inputs[j].LoopId);
                    if (logicZones[i].Inputs[j].InputType == InputCategoryType.Device)
                    {
                        evLogicRule.EventInputRule[j].DeviceAddr = Convert.ToByte(logicZones[i].Inputs[j].SelectedInput);
                    }
                    // Logic zone and zone inputs hold the selected item's Id on save and are
                    // resolved to their numbers here, while device inputs already hold the
                    // address. On load, SelectedInput receives the numbers themselves.
                    if (logicZones[i].Inputs[j].InputType == InputCategoryType.LogicZone)
                    {
                        var logicZoneNumber = panel?.LogicZones.SingleOrDefault(lz => lz.Id == logicZones[i].Inputs[j].SelectedInput).LogicZoneNumber;
                        evLogicRule.EventInputRule[j].Event_Logic_Number = Convert.ToByte(logicZoneNumber);
                    }
                    if (logicZones[i].Inputs[j].InputType == InputCategoryType.Zone)
                    {
                        var zoneNumber = panel?.Zones.SingleOrDefault(z => z.Id == logicZones[i].Inputs[j].SelectedInput).ZoneNumber;
                        evLogicRule.EventInputRule[j].ZoneNo = Convert.ToByte(zoneNumber);
                    }
                }
                // Replaces the whole rule at its slot. The load reads slots from 1, so a logic
                // zone numbered 0 would not be read back.
                gConfig.Ev_Logic_Rules[logiczoneNo] = evLogicRule;
            }
        }
        /// <summary>
        /// Save Logic Zone Text.
        /// </summary>
        /// <param name="logicZones">Logic zone</param>
        /// <param name="config">comm structure</param>
        public void SaveLogicZoneTextToCommStruct(List<LogicZoneModel> logicZones, gConfigFile config)
        {
            // Handles up to 100 logic zones, with zone n at offset 21 × n, so zone 7 starts at
            // 147. Only zones present with a non-empty description are written, and other slots
            // stay unchanged. Duplicate numbers make SingleOrDefault throw, and text over 21 UTF-8
            // bytes makes the copy throw.
            if (logicZones != null && logicZones.Count > 0)
            {
                var offset = 21;
                var memindex = 0;
                for (memindex = 0; memindex < 100; memindex++)
                {
                    {
                        var logiczone = logicZones.SingleOrDefault(lz => lz.LogicZoneNumber == memindex + 1);
                        var arrMemIndex = 0;

                        if (logiczone != null)
                        {
                            if (logiczone.Description?.Length > 0)
                            {
                                var arrZoneTxt = new byte[21];
                                var arrTxt = System.Text.Encoding.UTF8.GetBytes(logiczone.Description);
                                System.Array.Copy(arrTxt, 0, arrZoneTxt, 0, arrTxt.Length);
                                Array.Copy(arrZoneTxt, arrMemIndex, config.Ev_Logic_Rule_Text, offset, arrZoneTxt.Length);
                            }
                        }
                    }
                    offset += 21;
                }
            }
        }

        /// <summary>
        /// Save fan controlls to struct.
        /// </summary>
        /// <param name="panel">Panel Model</param>
        /// <param name="gConfig">comm structure</param>
        public void SaveFancontrols(PanelModel panel, gConfigFile gConfig)
        {
            // Fan n goes to FAN_Config[n − 1], so a FanNumber of 0 or one beyond the array throws.
            // A null panel or fan list writes nothing. Each entry is replaced, so only the duct
            // detector zone and the start/stop setting are kept.
            var fans = panel?.FanControls;

            for (var i = 0; i < fans?.Count; i++)
            {
                var fanNo = fans[i].FanNumber;
                var fanConfig = new TFAN_Config();
                fanConfig.DuctDetectrorZone = Convert.ToUInt16(fans[i].DuctDetectorZone);
                fanConfig.StartStopCBE = Convert.ToByte(fans[i].FanOperationInAlaram);
                gConfig.FAN_Config[fanNo - 1] = fanConfig;
            }
        }
        /// <summary>
        /// Load fan controlls from struct to model
        /// </summary>
        /// <param name="gConfig">comm structure</param>
        /// <param name="panel">Pluto panel Model</param>
        public void LoadFancontrols(gConfigFile gConfig, PanelModel panel)
        {
            // Creates one model per FAN_Config entry, numbered from 1, each marked enabled with
            // the FanControl function whatever the entry holds.
            panel.FanControls = new List<FanControlModel>();
            var arrFanRules = gConfig.FAN_Config;
            for (int fanCount = 0; fanCount < arrFanRules.Length; fanCount++)
            {
                var fanConfig = new FanControlModel();
                fanConfig.DuctDetectorZone = arrFanRules[fanCount].DuctDetectrorZone;
                fanConfig.FanOperationInAlaram = (FanOperationInAlaram)arrFanRules[fanCount].StartStopCBE;
                fanConfig.FanNumber = fanCount + 1;
                fanConfig.FanFunction = FanFunction.FanControl;
                fanConfig.Enabled = true;
                panel.FanControls.Add(fanConfig);
            }
        }

        /// <summary>
        /// Convert tool input category type to comm struct input category type
        /// </summary>
        /// <param name="categoryType">Tool Type</param>
        /// <returns>Comm struct type</returns>
        private TEventInputCategory ConvertToPanelInputCategory(InputCategoryType categoryType)
        {
            var panelCategory = TEventInputCategory.ZONAL_IP;
            switch (categoryType)
            {
                case InputCategoryType.Device:
                    panelCategory = TEventInputCategory.LOOP_DEVICE_IP;
                    break;
                case InputCategoryType.LogicZone:
                    panelCategory = TEventInputCategory.LOGIC_ZONE_IP;
                    break;
                case InputCategoryType.Zone:
                    panelCategory = TEventInputCategory.ZONAL_IP;
                    break;
            }
            return panelCategory;
        }

        #endregion

        #region  ----------------------------- ZONE SAVE -------------------------------------------//
        /// <summary>
        /// Load zone availability from struct.
        /// </summary>
        /// <param name="pnl">PluTo Panel Model</param>
        void LoadAvailableZones(byte[] gAvailableZones, PanelModel pnl)
        {
            // Bits are taken in order, eight per byte, so the zone at list position p reads bit p
            // % 8 of byte p / 8, and filling stops after 160 zones. panel.Zones must already hold
            // 160 entries.
            var index = 0;
            foreach (var bytes in gAvailableZones)
            {
                for (int start = 0; start < 8; start++)
                {
                    if (index != zonesCount)
                    {
                        pnl.Zones[index++].IsAvailable = CommUtil.GetBit(bytes, start);
                    }
                }
            }
        }
        /// <summary>
        /// Load dependecy EN AUSNZ from struct.
        /// </summary>
        /// <param name="pnl">PluTo Panel Model</param>
        void LoadDependencyENAUS(byte[] dependencyENAUS, PanelModel pnl)
        {
            // Uses the same bit layout as availability, writing each bit into the zone's TypeB
            // flag.
            var index = 0;
            foreach (var bytes in dependencyENAUS)
            {
                for (int start = 0; start < 8; start++)
                {
                    if (index != zonesCount)
                    {
                        pnl.Zones[index++].TypeB = CommUtil.GetBit(bytes, start);
                    }
                }
            }
        }

        /// <summary>
        /// Load Type B from struct.
        /// </summary>
        /// <param name="pnl">PluTo Panel Model</param>
        void LoadTypeB(byte[] gTypeB, PanelModel pnl)
        {
            // Uses the same layout as availability: eight zones per byte in list order, stopping
            // at 160.
            var index = 0;
            foreach (var bytes in gTypeB)
            {
                for (int start = 0; start < 8; start++)
                {
                    if (index != zonesCount)
                    {
                        pnl.Zones[index++].TypeB = CommUtil.GetBit(bytes, start);
                    }
                }
            }
        }
        /// <summary>
        /// Load fire dependecy from struct.
        /// </summary>
        /// <param name="pnl">PluTo Panel Model</param>
        void LoadFireDependency(byte[] gfireDependency, PanelModel pnl)
        {
            // Byte n gives zone n's dependency, and index 0 is unused. The position check holds
            // for the list that LoadZoneTextListFromStruct builds. The byte is cast to the enum
            // without a range check.
            int index = 0;
            for (int i = 0; i < zonesCount; i++)
            {
                index = i + 1;
                if (pnl.Zones[i].ZoneNumber == (i + 1))
                {
                    pnl.Zones[i].FireAlarmDependency = (DependencyENAUS)gfireDependency[index];
                }
            }
        }
        #endregion

        private void printaddressandcode(ImpExFile impExFile)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var devConfig in impExFile.config.gsensor_config)
            {
                var details = devConfig;
                sb.AppendLine(details.type_code.ToString());
                sb.AppendLine(details.details.action.ToString());
            }
        }

        /// <summary>
        /// Maps an onboard circuit address to a tab-prefixed label. Addresses 0 and 1 give the same
        /// label, and unlisted addresses give an empty string.
        /// </summary>
        private string GetOnboardCktName(int adrs)
        {
            string cktstr = "";

            switch (adrs)
            {
                case 0:
                case 1:
                    cktstr = "\tLocal Sdr";
                    break;
                case 2:
                    cktstr = "\tMon Input";
                    break;
                case 3:
                    cktstr = "\tPanel MCP";
                    break;
                case 10:

                    cktstr = "\t\t";
                    break;
                case 11:
                    cktstr = "\t\tLoop 2";
                    break;
                case 12:
                    cktstr = "\t\tLoop 3";
                    break;
                case 13:
                    cktstr = "\t\tLoop 4";
                    break;
                case 14:
                    cktstr = "\t\tLoop 5";
                    break;
                case 255:
                    cktstr = "\t\tA.R.E. Input";
                    break;
                default:
                    break;
            }

            return cktstr;
        }

        /// <summary>
        /// Builds the location text of a history log entry; any exception inside yields an empty
        /// string.
        /// </summary>
        public string GetLogText(PlutoEventDetails entry)
        {
            try
            {
                string logLocation = "";

                switch (entry.circuit)
                {
                    case TCircuitIDs.SYSTEM_CIRCUIT:

                        switch (entry.code)
                        {
                            case PlutoHistoryLogEventCode.HL_EV_CODE_MCP_FIRE:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_MCP_SUPV:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_REMOTE_ACCESS:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SUPERVISORY:

                                // Gives the label of address − 1 followed by the address. Example:
                                // address 4 gives the label of 3, "\tPanel MCP", then "4".
                                logLocation = GetOnboardCktName(entry.address - 1) + Convert.ToString(entry.address);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_BREAK_GLASS:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_MCP_BREAK_GLASS:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SENSOR_OP_FIRE:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SENSOR_OP_PLANT:
                                // Gives the label of address − 1, followed by address − 2 unless
                                // the label is the panel MCP. Example: address 3 gives "\tMon
                                // Input" then "1"; address 4 gives "\tPanel MCP" alone.
                                logLocation = GetOnboardCktName(entry.address - 1);
                                logLocation = logLocation.ToLower().Contains("panel mcp") ? logLocation : logLocation + Convert.ToString(entry.address - 2);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SENSOR_OP_ALARM_SILENCE:
                                logLocation = GetOnboardCktName(entry.address - 1);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_LAST_USER_LEVEL:
                                logLocation = this.GetUserLevelText(entry.address);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_ONBOARD_OP1_ON:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_EXTRA_CONTACTS_1_ON:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_REMOTE_HORN_FAULT_OK:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_REMOTE_HORN_FAULT_FAULT:
                                // Shifted one step further: the label of address − 2, then address
                                // − 3. Example: address 3 gives "\tLocal Sdr" followed by "0".
                                logLocation = this.GetOnboardCktName(entry.address - 2);
                                logLocation = logLocation.ToLower().Contains("panel mcp") ? logLocation : logLocation + Convert.ToString(entry.address - 3);
                                break;
                            default:
                                logLocation = EnumsHelper.GetDescription(entry.circuit);
                                break;
                        }
                        break;
                    case TCircuitIDs.PERIPHERAL_CIRCUIT:
                        // Only address 128 takes the FAT-FBF text; clearing bit 7 leaves 0, so it
                        // prints "FAT-FBF  0". Other addresses print as RPTR numbered address %
                        // 100, so 105 gives "RPTR  5".
                        if (entry.address == 128)
                        {
                            logLocation = string.Format("\tFAT-FBF  {0}", (entry.address &= (~(1 << 7))) % 100);
                        }
                        else
                        {
                            logLocation = string.Format("\tRPTR  {0}", entry.address % 100);
                        }
                        break;
                    default:
                        // Circuits above 3 use the circuit's description alone, fan start and run
                        // codes show "FAN" with the sub address, and any other event gets "L"
                        // before the circuit description.
                        if ((int)entry.circuit > 3)
                        {
                            logLocation = EnumsHelper.GetDescription(entry.circuit);
                        }
                        else if (entry.code == PlutoHistoryLogEventCode.HL_EV_CODE_FAN_STARTED1
                            || entry.code == PlutoHistoryLogEventCode.HL_EV_CODE_FAN_STARTED2
                            || entry.code == PlutoHistoryLogEventCode.HL_EV_CODE_FAN_RUNNING1
                            || entry.code == PlutoHistoryLogEventCode.HL_EV_CODE_FAN_RUNNING2)
                        {
                            logLocation = "FAN " + entry.Sub_Addrs;
                        }
                        else
                        {
                            logLocation = "L" + EnumsHelper.GetDescription(entry.circuit);
                        }
                        break;
                }
                return logLocation;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps user level codes 3, 4 and 255 to text; any other code gives an empty string.
        /// </summary>
        private string GetUserLevelText(int adrs)
        {
            string level = "";

            switch (adrs)
            {
                case 3:
                    level = "\tLevel 3";
                    break;
                case 4:
                    level = "\tLevel 4";
                    break;
                case 255:
                    level = "\tLevel 3 and 4";
                    break;
                default:
                    break;
            }

            return level;
        }

    }
}
