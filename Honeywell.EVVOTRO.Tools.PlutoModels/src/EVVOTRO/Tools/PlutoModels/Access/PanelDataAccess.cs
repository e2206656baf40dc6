/*
 * Stores and reads panel records and everything hung off a panel (zones, loops, detectors,
 * modules, onboard inputs and outputs, relay cards, timers, fan controls and logic zones) through
 * a SQLite-net connection. SaveApp and SaveImportedBinaryData are the two write paths, and each
 * runs inside one connection transaction that is rolled back and rethrown on any exception. The
 * panel row is always inserted first because every child takes the panel's new Id. Zones come
 * next, since loops, devices, onboard IO, relays and programmed zones map zone numbers onto stored
 * zone ids. Much of the child persistence in the import path goes through
 * DataPersistence.PersistenceInstance.PerformOperation, naming a data-access type and an operation
 * string. The remaining public methods are single-table reads and updates, plus a cascading delete
 * and a loop-count update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DataAccess.Extensions;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    /// <summary>
    /// Data access for PanelModel rows built on BaseDataAccess. The simple overrides pass through
    /// to the base class, and the public helpers below take the connection as a parameter instead
    /// of holding it, so the class keeps no state between calls.
    /// </summary>
    public class PanelDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Returns null when no connection is supplied; otherwise it looks the panel up by primary
        /// key with SQLite-net's Get, which throws rather than returning null when no row has that
        /// key.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
            {
                return dbConnection.Get<PanelModel>(modelId);
            }
            return null;
        }
        /// <summary>
        /// Copies every PanelModel row into a list typed as the base model so callers can treat all
        /// data-access results alike. With no connection it returns an empty list, not null.
        /// </summary>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var dataModels = new List<BaseDataModel>();
                foreach (var dbModel in dbConnection.Table<PanelModel>().Select(v => v))
                {
                    dataModels.Add(dbModel);
                }

                return dataModels;
            }
            return new List<BaseDataModel>();
        }

        /// <summary>
        /// Tags the model with the Save transaction type before the base class persists it, so the
        /// base save receives it already marked.
        /// </summary>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel.SetTransactionDetails(model, TransactionType.Save);
            return base.Save(dbConnection, model);
        }
        /// <summary>
        /// Passes straight to the base delete for this one row. The Delete(SQLiteConnection, int)
        /// overload further down is the one that also removes the panel's loops and devices.
        /// </summary>
        public override int Delete(SQLiteConnection dbConnection, BaseDataModel model)
        {
            return base.Delete(dbConnection, model);
        }
        public PanelModel GetCompletePanelMoodel(SQLiteConnection dbConnection, int PanelId)
        {
            return null;
        }
        /// <summary>
        /// Saves a whole new panel tree in one transaction and returns the new panel Id, or -1 when
        /// the model is not a PanelModel (no transaction is opened in that case). The call order
        /// matters: SavePanel inserts the panel and its zones, SaveLoopDetails then reads those
        /// zone rows back to fill device ZoneIds, and onboard IO and relays need the panel Id for
        /// their rows and zone lookups.
        /// </summary>
        public int SaveApp(SQLiteConnection dbConnection, BaseDataModel panelSiteDataModel)
        {
            try
            {
                if (panelSiteDataModel is PanelModel)
                {
                    var panelModel = panelSiteDataModel as PanelModel;
                    dbConnection.BeginTransaction();
                    // panelModel and the cast argument are the same object, so the Id returned by
                    // SavePanel is written back onto the model that the later steps read.
                    panelModel.Id = SavePanel(dbConnection, (PanelModel)panelSiteDataModel);
                    SaveLoopDetails(dbConnection, panelModel);
                    SaveOnboardIOModules(dbConnection, panelModel);
                    SaveRelays(dbConnection, panelModel);
                    dbConnection.Commit();
                    return panelModel.Id;
                }
                return -1;
            }
            catch (Exception ex)
            {
                // Any failure in the panel, loop, IO or relay steps undoes every insert made so
                // far in this transaction before the exception is passed on.
                dbConnection.Rollback();
                throw ex;
            }
        }

        /// <summary>
        /// Writes a panel taken from an import into the database. Child objects arrive with
        /// identifiers and zone numbers from the import, so the method clears their Ids, points
        /// them at the new panel, loop and zone ids, and fills device currents from the master
        /// default tables. The ordering is deliberate: panel, zones, timers, onboard IO and relays,
        /// loops with their devices and programmed zones, fan controls, and last the logic zones,
        /// which refer back to almost everything before them. All of it sits in one transaction
        /// that is rolled back on failure.
        /// </summary>
        public void SaveImportedBinaryData(SQLiteConnection dbConnection, PanelModel panel)
        {
            try
            {
                dbConnection.BeginTransaction();
                // An unset variant is treated as StartXUL, which drives the defaults chosen in
                // SaveOnboardIOModules and SaveRelays.
                panel.Variant = panel.Variant == default(PanelVariant) ? PanelVariant.StartXUL : panel.Variant;
                // The module and detector master defaults are fetched once up front and searched
                // by DeviceTypeId for every imported device below.
                var lstmoduleMaster = (List<ModuleMDefaultsModel>)(DataPersistence.PersistenceInstance.PerformOperation<DevicesMasterDefaultsAccess>(typeof(DevicesMasterDefaultsAccess), "GetModulesMaster"));
                var lstDetectorMaster = (List<DetectorMDefaultsModel>)(DataPersistence.PersistenceInstance.PerformOperation<DevicesMasterDefaultsAccess>(typeof (DevicesMasterDefaultsAccess), "GetDetectorMaster"));
                // Inserts the panel row. Insert fills panel.Id, and if it stays 0 none of the
                // children are saved, though the transaction is still committed.
                this.Create(dbConnection, panel, false);
                var availableZones = new List<ZoneModel>();
                if (panel.Id != 0)
                {
                    if (panel.Zones != null)
                    {

                        // Only zones flagged available are kept. Their Ids are cleared and their
                        // PanelId set to the new panel before SaveAll, and every later zone-number
                        // lookup in this method reads zone.Id from these same objects, so it
                        // relies on SaveAll leaving the stored ids on them.
                        availableZones =
                            panel.Zones.Where(z =>
                                z.IsAvailable == true).ToList();
                        availableZones.ForEach(zone =>
                        {
                            zone.Id = 0;
                            zone.PanelId = panel.Id;
                        });
                        var zonePersisitence = (int)(DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "SaveAll", availableZones));
                    }
                    if (panel.TimersList != null)
                    {
                        // Timers are stored one at a time with their Id cleared and tied to the
                        // new panel.
                        panel.TimersList.ForEach(timer =>
                        {
                            timer.Id = 0;
                            timer.PanelId = panel.Id;
                            DataPersistence.PersistenceInstance.PerformOperation<TimerDataAccess>(typeof(TimerDataAccess), "Save", timer);
                        });
                    }
                    // Onboard IO and relays are saved after the zones because their programmed
                    // zones resolve zone numbers through GetZoneIdByZoneNumber for this panel.
                    // They are saved before the logic zones because logic zone outputs later pick
                    // up their Ids.
                    SaveOnboardIOModules(dbConnection, panel);
                    SaveRelays(dbConnection, panel);

                    if (panel.Loops != null)
                    {
                        // Loops are passed to Update, not inserted, with only PanelId rewritten.
                        // The loop Ids they already carry become the LoopId of every detector and
                        // module below.
                        panel.Loops.ForEach(l =>
                        {
                            l.PanelId = panel.Id;
                            DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "Update", l);
                        });
                        // Programmed zones from every loop's modules are gathered here and stored
                        // in one SaveAll after all loops, once each module has its own Id.
                        var progList = new List<ProgZoneMapModel>();
                        panel.Loops.ForEach(loop =>
                        {
                            if (loop.Modules != null)
                            {
                                loop.Modules.ForEach(module =>
                                {
                                    // Each module is re-pointed at its loop. Its text ZoneNumber
                                    // is turned into an int and matched against the available
                                    // zones, so a module with ZoneNumber "3" gets the Id of
                                    // available zone 3.
                                    module.Id = 0;
                                    module.LoopId = loop.Id;
                                    module.ZoneId = availableZones.FirstOrDefault(z => z.ZoneNumber == Convert.ToInt32(module.ZoneNumber)).Id;
                                    #region 12490- Set the currents for device params after import


                                    // The currents and alarm and quiescent limits are copied from
                                    // the module master row with the same device type, replacing
                                    // whatever the import carried.
                                    var valuesFromModuleMaster = lstmoduleMaster.FirstOrDefault(k => k.DeviceType == module.DeviceTypeId);
                                    module.QuiscentCurrent = valuesFromModuleMaster.QuiscentCurrent;
                                    module.AlarmCurrent = valuesFromModuleMaster.AlarmCurrent;
                                    module.LedCurrent = valuesFromModuleMaster.LEDCurrent;
                                    module.SurgeCurrent = valuesFromModuleMaster.SurgeCurrent;
                                    module.MinAlarm = valuesFromModuleMaster.MinAlarm;
                                    module.MaxAlarm = valuesFromModuleMaster.MaxAlarm;
                                    module.MinQuiescent = valuesFromModuleMaster.MinQuiescent;
                                    module.MaxQuiescent = valuesFromModuleMaster.MaxQuiescent;
                                    #endregion
                                });
                                // Programmed zones are only built when SaveAll's result equals the
                                // loop's module count. For example, 5 modules and a result of 4
                                // means this loop contributes no programmed zones at all.
                                var modulePersistence =
                                    (int)
                                    (DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess),
                                                                                          "SaveAll", loop.Modules));
                                if (modulePersistence == loop.Modules.Count)
                                {
                                    loop.Modules.ForEach(module =>
                                    {
                                        // A module's programmed zones are kept only when their
                                        // ProgZonesNumber matches an available zone. Each kept
                                        // entry is cleared, tied to the module's new Id as an
                                        // output of type Module, and its zone number is replaced
                                        // by that zone's Id.
                                        var modulesFiltered = module.ProgZonesList.Where(
                                        p => availableZones.Any(y => y.ZoneNumber == p.ProgZonesNumber)).ToList();
                                            modulesFiltered.ForEach(progZone =>
                                            {

                                                progZone.Id = 0;
                                                progZone.ModuleID = module.Id;
                                                progZone.ProgOutPutType = OutputType.Module;
                                                // The enum type is also stored as its integer value
                                                // in ProgZoneTypeID.
                                                progZone.ProgZoneTypeID = (int)progZone.ProgZonesType;
                                                progZone.ZoneID = availableZones.FirstOrDefault(z => z.ZoneNumber == progZone.ProgZonesNumber).Id;
                                            });
                                        progList.AddRange(modulesFiltered);

                                    });
                                }
                            }
                            if (loop.Detectors != null)
                            {
                                // Detectors follow the same pattern as modules: Id cleared, LoopId
                                // set, zone number matched to an available zone, and currents and
                                // limits taken from the detector master row with the same device
                                // type. Detectors carry no programmed zones.
                                loop.Detectors.ForEach(item =>
                                {
                                    item.Id = 0;
                                    item.LoopId = loop.Id;
                                    item.ZoneId = availableZones.FirstOrDefault(z => z.ZoneNumber == Convert.ToInt32(item.ZoneNumber)).Id;
                                    #region 12490- Set the currents for device params after import
                                    var valuesFromDetectorMaster = lstDetectorMaster.FirstOrDefault(k => k.DeviceType == item.DeviceTypeId);
                                    item.QuiscentCurrent = valuesFromDetectorMaster.QuiscentCurrent;
                                    item.AlarmCurrent = valuesFromDetectorMaster.AlarmCurrent;
                                    item.LedCurrent = valuesFromDetectorMaster.LedCurrent;
                                    item.SurgeCurrent= valuesFromDetectorMaster.SurgeCurrent;
                                    item.MinAlarm = valuesFromDetectorMaster.MinAlarm;
                                    item.MaxAlarm = valuesFromDetectorMaster.MaxAlarm;
                                    item.MinQuiescent = valuesFromDetectorMaster.MinQuiescent;
                                    item.MaxQuiescent = valuesFromDetectorMaster.MaxQuiescent;
                                    #endregion
                                });
                                DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "SaveAll", loop.Detectors);
                            }
                        });
                        DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "SaveAll", progList);
                    }
                    // Links each imported fan control to the loop modules that drive it. The fan's
                    // event definition is found by FanNumber, then every module on every loop is
                    // checked: a module whose address parses as an int and whose FanEvent equals
                    // the fan's ON, OFF, feedback or fault event supplies that address and its
                    // loop Id. Scanning continues after a match, so a later module with the same
                    // event overwrites an earlier one.
                    if (panel.FanControls != null)
                    {
                        var fanEvents = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof (FanControlDataAccess), "GetFanControlEvents") as List<FanControlEventModel>;
                        panel.FanControls.ForEach(fc =>
                        {
                            var fanEvent = fanEvents.FirstOrDefault(e => e.FanNumber == fc.FanNumber);
                            if (fanEvent != null)
                            {
                                panel.Loops.ForEach(loop =>
                                {
                                    loop.Modules.ForEach(m =>
                                    {
                                        int addr;
                                        if (int.TryParse(m.DeviceAddress, out addr))
                                        {
                                            if (m.FanEvent == fanEvent.FanONEvent)
                                            {
                                                // Example: a module at DeviceAddress "12" on loop 3
                                                // whose FanEvent equals FanONEvent sets FanONAddress
                                                // to 12 and FanONLoopId to 3.
                                                fc.FanONAddress = addr;
                                                fc.FanONLoopId = loop.Id;
                                            }
                                            else if (m.FanEvent == fanEvent.FanOFFEvent)
                                            {
                                                fc.FanOFFAddress = addr;
                                                fc.FanOFFLoopId = loop.Id;
                                            }
                                            else if (m.FanEvent == fanEvent.FanFBEvent)
                                            {
                                                fc.FanFBAddress = addr;
                                                fc.FanFBLoopId = loop.Id;
                                            }
                                            else if (m.FanEvent == fanEvent.FanFaultEvent)
                                            {
                                                fc.FanFaultAddress = addr;
                                                fc.FanFaultLoopId = loop.Id;
                                            }
                                        }
                                    });
                                });
                                fc.PanelId = panel.Id;
                                // A fan control is saved only when ON, OFF and feedback all have a
                                // positive loop Id and address. The fault pair is not checked, and
                                // fans that fail the test keep Id 0, which the logic zone step
                                // below treats as not saved.
                                if (fc.FanONLoopId > 0 && fc.FanONAddress > 0 && fc.FanOFFLoopId > 0 &&
                                    fc.FanOFFAddress > 0 && fc.FanFBLoopId > 0 && fc.FanFBAddress > 0)
                                {
                                    fc.Id = (int)(DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), SAVE, fc));
                                }
                            }
                        });
                    }
                    if (panel.LogicZones != null)
                    {
                        // Logic zones are saved in a first pass so that every one has its new Id
                        // before any input is translated. Inputs can name another logic zone by
                        // number, and that zone may come later in the list.
                        panel.LogicZones.ForEach(lz =>
                        {
                            lz.PanelId = panel.Id;
                            lz.Id = (int)(DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), SAVE, lz));
                        });
                        panel.LogicZones.ForEach(lz =>
                        {
                            // Inputs whose SelectedInput is 0 are skipped here but are still saved
                            // with the rest of the list below. For the others, SelectedInput holds
                            // a number from the import and is replaced by a stored Id.
                            lz.Inputs.Where(ip => ip.SelectedInput != 0).ToList()?.ForEach(iz =>
                            {
                                {
                                    iz.LogicZoneId = lz.Id;
                                    iz.PanelId = panel.Id;
                                    if (iz.InputType == InputCategoryType.Zone)
                                    {
                                        if (iz.SelectedInput != 0)
                                        {
                                            // For a zone input, the zone number is swapped for the
                                            // zone's Id in this panel. For example, SelectedInput
                                            // 4 becomes the Id of zone number 4.
                                            iz.SelectedInput =(int) (DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneIdByZoneNumber",
                                                                                                                iz.SelectedInput, panel.Id));
                                        }
                                    }

                                    if (iz.InputType == InputCategoryType.LogicZone)
                                    {
                                        if (iz.SelectedInput != 0)
                                        {
                                            // For a logic zone input, the number is swapped for
                                            // the Id saved in the first pass. SingleOrDefault
                                            // throws if two logic zones share that number.
                                            iz.SelectedInput =
                                            panel.LogicZones.Where(l => l.LogicZoneNumber == iz.SelectedInput).
                                            SingleOrDefault().Id;
                                        }
                                    }
                                }

                            });
                            if (lz.Inputs != null)
                            {
                                var savelogicinput = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof (LogicZoneDataAccess),
                                                                                                          Save_ALL,
                                                                                                          lz.Inputs);
                            }
                                // Each output is tied to this logic zone and panel, and
                                // SelectedOutput is set to the Id of the matching record. For a
                                // loop device, the match is a module in the output's loop with
                                // this logic zone number whose DeviceAddress equals
                                // SelectedOutputDescription. For onboard outputs and relay cards,
                                // the type's description text must equal
                                // SelectedOutputDescription. The lists are scanned to the end, so
                                // the last match wins.
                                lz.Outputs?.ForEach(lo =>
                                {
                                    lo.LogicZoneId = lz.Id;
                                    lo.PanelId = panel.Id;
                                    if (lo.OutputType == OutputCategoryType.LoopDevice)
                                    {
                                        panel.Loops.ForEach(loop =>
                                        {
                                            loop.Modules.ForEach(m =>
                                            {
                                                if (m.LogicZone_No == lz.LogicZoneNumber && m.DeviceAddress.Equals(lo.SelectedOutputDescription) && lo.LoopId == loop.Id)
                                                {
                                                    lo.SelectedOutput = m.Id;

                                                }                                        
                                        });
                                    });
                                    }
                                    // The onboard outputs and relay cards carry Ids here only
                                    // because SaveOnboardIOModules and SaveRelays ran earlier in
                                    // this method.
                                    if (lo.OutputType == OutputCategoryType.OnboardOutput)
                                    {
                                        panel.OnBoardOutput.ForEach(o =>
                                        {
                                            if (o.LogicZone_No == lz.LogicZoneNumber && o.OnboardOutputTypeId.GetDescription().Equals(lo.SelectedOutputDescription))
                                            {
                                                lo.SelectedOutput = o.Id;
                                            }
                                        });

                                    }
                                    if (lo.OutputType == OutputCategoryType.RelayIOCardOutput)
                                    {
                                        panel.RelayModels.ForEach(r =>
                                        {
                                            if (r.LogicZone_No == lz.LogicZoneNumber && r.RelayCardType.GetDescription().Equals(lo.SelectedOutputDescription))
                                            {
                                                lo.SelectedOutput = r.Id;
                                            }
                                        });

                                    }
                                });
                            // Folds fan start and stop modules into a single fan output. For each
                            // saved fan of FanFunction.FanControl, its start and stop modules are
                            // found by loop Id and address text, so FanONAddress 12 matches
                            // DeviceAddress "12" but not "012".
                            if (lz.Outputs != null)
                            {
                                var panelModules = panel.Loops.SelectMany(l => l.Modules).ToList();
                                panel.FanControls.Where(f => f.FanFunction == FanFunction.FanControl).ForEach(f =>
                                {
                                    var startModule = panelModules.FirstOrDefault(m => m.LoopId == f.FanONLoopId && m.DeviceAddress.Equals(f.FanONAddress.ToString()));
                                    var stopModule = panelModules.FirstOrDefault(m => m.LoopId == f.FanOFFLoopId && m.DeviceAddress.Equals(f.FanOFFAddress.ToString()));
                                    if (f.Id != 0 && startModule != null && stopModule != null)
                                    {
                                        var inModuleStartOutput =
                                        lz.Outputs.Where(
                                            o => o.OutputType == OutputCategoryType.LoopDevice).FirstOrDefault(
                                            o => o.LoopId == startModule.LoopId && o.SelectedOutput == startModule.Id);
                                        var inModuleStopOutput =
                                        lz.Outputs.Where(
                                            o => o.OutputType == OutputCategoryType.LoopDevice).FirstOrDefault(
                                            o => o.LoopId == stopModule.LoopId && o.SelectedOutput == stopModule.Id);
                                        // If either module is a loop-device output of this logic
                                        // zone, the fan's CBE zone is set to LogicZone.
                                        if (inModuleStartOutput != null || inModuleStopOutput != null)
                                        {
                                            DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess),
                                                                                             "UpdateCBEZone",
                                                                                             FanCBEZone.LogicZone, f.Id);
                                        }
                                        // Only when both modules appear are their two outputs
                                        // replaced by one FanControl output whose SelectedOutput
                                        // is the fan's Id.
                                        if (inModuleStartOutput != null && inModuleStopOutput != null)
                                        {
                                            lz.Outputs.Remove(inModuleStartOutput);
                                            lz.Outputs.Remove(inModuleStopOutput);
                                            var logicZoneOutputFan = new LogicZoneOutputModel
                                            {
                                                SelectedOutput = f.Id,
                                                OutputType = OutputCategoryType.FanControl,
                                                PanelId = lz.PanelId,
                                                LogicZoneId = lz.Id
                                            };
                                            lz.Outputs.Add(logicZoneOutputFan);
                                        }
                                    }
                                });
                                // The outputs are saved after the fan substitution, so a replaced
                                // start/stop pair is stored as the single fan output.
                                var savelogicZoneoutput = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof (LogicZoneDataAccess),
                                                                                                               Save_ALL,
                                                                                                               lz.Outputs);
                            }
                        });
                    }
                }
                // Committing here covers the import whether or not the panel got an Id.
                dbConnection.Commit();

            }
            catch (Exception ex)
            {
                dbConnection.Rollback();
                throw ex;
            }
        }
        /// <summary>
        /// Stores a panel's onboard inputs and outputs, with two modes for each. An empty list is
        /// filled with default rows built from the master tables, filtered by panel variant. A
        /// non-empty list is saved as given after being tied to the panel. Both master tables are
        /// read up front even though each is only needed in its empty-list branch. Saved outputs
        /// also store their programmed zones, limited to zone numbers that are available on the
        /// panel.
        /// </summary>
        private void SaveOnboardIOModules(SQLiteConnection dbConnection,PanelModel panelSiteModel)
        {
            try
            {
                var inputModules = dbConnection.Table<OnBoardInputMasterModel>().ToList();
                var outputModules = dbConnection.Table<OnBoardOutputMasterModel>().ToList();
                if (panelSiteModel.OnBoardInput.Count == 0)
                {
                    var inputMaster = inputModules.ToList();
                    // StartXUL and StartXRUL take the StartXUL rows, SmartXUL the SmartXUL rows,
                    // SmartXAUS and SmartXFireConnexAUS the SmartXAUS rows. Any other variant keeps the whole
                    // master list.
                    if (panelSiteModel.Variant == PanelVariant.StartXUL || panelSiteModel.Variant == PanelVariant.StartXRUL)
                    {
                        inputMaster = inputMaster.Where(i => i.StartXUL == true).ToList();
                    }
                    else if(panelSiteModel.Variant == PanelVariant.SmartXUL)
                    {
                        inputMaster = inputMaster.Where(i => i.SmartXUL == true).ToList();
                    }
                    else if (panelSiteModel.Variant == PanelVariant.SmartXAUS || panelSiteModel.Variant == PanelVariant.SmartXFireConnexAUS)
                    {
                        inputMaster = inputMaster.Where(i => i.SmartXAUS == true).ToList();
                    }
          
                    if (inputMaster != null)
                    {
                        inputMaster.ForEach(m =>
                        {
                            // Each default input is put in the panel's zone number 1, resolved
                            // through GetZoneIdByZoneNumber, and takes its latching flag and
                            // default action from the master row.
                            var inModule = new OnboardInputModel()
                            {
                                PanelId = panelSiteModel.Id,
                                OnboardInputTypeId = (OnBoardInput)m.OnboardInputTypeId,
                                ZoneId = (int)(DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneIdByZoneNumber", 1, panelSiteModel.Id)),
                                Latching = m.Latching,
                                Action = (OnboardIOAction)m.DefaultAction
                            };
                            DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "Save",
                                                                                 inModule);
                            // Created rows are appended to the panel model so later code reading
                            // the model sees them along with the Ids assigned by Save.
                            panelSiteModel.OnBoardInput.Add(inModule);
                        });
                    }
                }
                else
                {
                    try
                    {
                        panelSiteModel.OnBoardInput.ForEach(oIn =>
                        {
                            oIn.PanelId = panelSiteModel.Id;
                            // Inputs with a ZoneNumber of 0 or below are neither re-zoned nor
                            // saved. Each one that is saved has its zone number swapped for the
                            // zone Id in this panel.
                            if (oIn.ZoneNumber > 0)
                            {
                                oIn.ZoneId = ( int ) ( DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess> ( typeof ( ZoneDataAccess ), "GetZoneIdByZoneNumber", oIn.ZoneNumber, panelSiteModel.Id ) );
                                DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess> ( typeof ( OnBoardIODataAccess ), SAVE, oIn );
                            }

                        });
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                if (panelSiteModel.OnBoardOutput.Count == 0)
                {
                    var outputMaster = outputModules.ToList();
                    // Outputs are filtered for StartXUL/StartXRUL and SmartXUL only. SmartXAUS, SmartXFireConnexAUS
                    // and the rest receive every master output row.
                    if (panelSiteModel.Variant == PanelVariant.StartXUL || panelSiteModel.Variant == PanelVariant.StartXRUL)
                    {
                        outputMaster = outputMaster.Where( i => i.StartXUL == true ).ToList ();
                    }
                    else if (panelSiteModel.Variant == PanelVariant.SmartXUL)
                    {
                        outputMaster = outputMaster.Where ( i => i.SmartXUL == true ).ToList ();
                    }
                    if (outputMaster != null)
                    {
                        outputMaster.ForEach(m =>
                        {
                            // Default outputs copy their type and the evac, silence, sounder,
                            // pulse, monitored and supervisory flags from the master row.
                            var onBoardOutputModel = new OnboardOutputModel()
                            {
                                PanelId = panelSiteModel.Id,
                                OnboardOutputTypeId = (OnBoardOutput)m.OnboardOutputTypeId,
                                Evac = m.Evac,
                                Silence = m.Silence,
                                Sounder = m.Sounder,
                                Pulse = m.Pulse,
                                Monitered = m.Monitered,
                                IsSupervisory=m.IsSupervisory
                            };
                            DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess),
                                                                                             "Save", onBoardOutputModel);
                            // Programmed zones are only written when Save left a non-zero Id on
                            // the output, because each entry needs that Id as its ModuleID.
                            if (onBoardOutputModel.Id != 0)
                            {
                                onBoardOutputModel.OnBoardIOProgZones.Where(p =>
                                                                            panelSiteModel.Zones.Any(
                                                                                y =>
                                                                                y.ZoneNumber == p.ProgZonesNumber &&
                                                                                y.IsAvailable)).ToList().ForEach(
                                                                                    progZone =>
                                                                                    {
                                                                                        progZone.Id = 0;
                                                                                        progZone.ModuleID = onBoardOutputModel.Id;
                                                                                        progZone.ProgOutPutType =
                                                                                            OutputType.OnBoard;
                                                                                        progZone.ZoneID =
                                                                                            (int)
                                                                                            (DataPersistence.
                                                                                                    PersistenceInstance.
                                                                                                    PerformOperation<ZoneDataAccess>(
                                                                                                        typeof (
                                                                                                            ZoneDataAccess
                                                                                                            ),
                                                                                                        "GetZoneIdByZoneNumber",
                                                                                                        progZone.
                                                                                                            ProgZonesNumber,
                                                                                                        panelSiteModel
                                                                                                            .Id));
                                                                                        progZone.ProgZoneTypeID =
                                                                                            (int) progZone.ProgZonesType;
                                                                                        DataPersistence.
                                                                                            PersistenceInstance.
                                                                                            PerformOperation<ProgZoneDataAccess>(
                                                                                                typeof (
                                                                                                    ProgZoneDataAccess),
                                                                                                    SAVE, progZone);
                                                                                    });
                            }
                           panelSiteModel.OnBoardOutput.Add(onBoardOutputModel);
                        });
                    }
                }
                else
                {
                    // For StartXUL and StartXRUL panels, the last ProgRelay output found is removed
                    // before saving. With none present, Remove gets a fresh object that is not in
                    // the list, so nothing changes.
                    if (panelSiteModel.Variant == PanelVariant.StartXUL || panelSiteModel.Variant == PanelVariant.StartXRUL)
                    {
                        var antonomlousRemovel = new OnboardOutputModel();
                        foreach (var op in panelSiteModel.OnBoardOutput)
                        {
                            if (op.OnboardOutputTypeId == OnBoardOutput.ProgRelay)
                            {
                                antonomlousRemovel = op;
                            }
                        }
                        panelSiteModel.OnBoardOutput.Remove(antonomlousRemovel);
                    }
                    // Each output is saved against the panel. Its programmed zones with available
                    // zone numbers are then re-created with Id 0, typed as OnBoard, linked to the
                    // output's Id, and given the zone Id for their number.
                    panelSiteModel.OnBoardOutput.ForEach(op =>
                    {
                        op.PanelId = panelSiteModel.Id;
                        DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), SAVE, op);
                        if (op.Id != 0)
                        {
                            op.OnBoardIOProgZones.Where(p => panelSiteModel.Zones.Any(y => y.ZoneNumber == p.ProgZonesNumber && y.IsAvailable)).ToList().ForEach(
                                                            progZone =>
                                                            {
                                                                progZone.Id = 0;
                                                                progZone.ModuleID = op.Id;
                                                                progZone.ProgOutPutType = OutputType.OnBoard;
                                                                progZone.ZoneID = (int)(DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneIdByZoneNumber", progZone.ProgZonesNumber, panelSiteModel.Id));
                                                                progZone.ProgZoneTypeID = (int)progZone.ProgZonesType;
                                                                DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), SAVE, progZone);
                                                            });
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same scheme as the onboard outputs, for relay cards. An empty RelayModels list is filled
        /// from the relay card master table, and a non-empty one is saved as supplied. Every saved
        /// card then stores its programmed zones for available zone numbers with OutputType.Relay.
        /// </summary>
        private void SaveRelays(SQLiteConnection dbConnection, PanelModel panelSiteModel)
        {
            try
            {
                var relayModules = dbConnection.Table<RelayCardMasterModel>().ToList();
                if (panelSiteModel.RelayModels.Count == 0)
                {
                    // Only StartXUL/StartXRUL and SmartXUL filter the master; other variants get every
                    // relay card row.
                    if (panelSiteModel.Variant == PanelVariant.StartXUL || panelSiteModel.Variant == PanelVariant.StartXRUL)
                    {
                        relayModules = relayModules.Where(i => i.StartXUL == true).ToList();
                    }
                    else if (panelSiteModel.Variant == PanelVariant.SmartXUL)
                    {
                        relayModules = relayModules.Where(i => i.SmartXUL == true).ToList();
                    }

                    if (relayModules != null)
                    {
                        relayModules.ForEach(m =>
                        {
                            // Default relay cards copy their type and output flags from the master
                            // row and start with an empty label.
                            var relayCardModel = new RelayModel()
                            {
                                PanelId = panelSiteModel.Id,
                                RelayCardType = (RelayCard)m.RelayCardTypeId,
                                Evac = m.Evac,
                                Silence = m.Silence,
                                Sounder = m.Sounder,
                                Pulse = m.Pulse,
                                Monitered = m.Monitered,
                                IsSupervisory =m.IsSupervisory,
                                Label=string.Empty
                            };
                            DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess),
                                                                                             "Save", relayCardModel);
                            if (relayCardModel.Id != 0)
                            {
                                relayCardModel.RelayProgZones.Where(p => panelSiteModel.Zones.Any(y => y.ZoneNumber == p.ProgZonesNumber && y.IsAvailable)).ToList().ForEach(
                                                                progZone =>
                                                                {
                                                                    progZone.Id = 0;
                                                                    progZone.ModuleID = relayCardModel.Id;
                                                                    progZone.ProgOutPutType = OutputType.Relay;
                                                                    progZone.ZoneID = (int)(DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneIdByZoneNumber", progZone.ProgZonesNumber, panelSiteModel.Id));
                                                                    progZone.ProgZoneTypeID = (int)progZone.ProgZonesType;
                                                                    DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), SAVE, progZone);
                                                                });
                            }
                            panelSiteModel.RelayModels.Add(relayCardModel);
                        });
                    }
                }
                else
                {
                    panelSiteModel.RelayModels.ForEach(r =>
                    {
                        r.PanelId = panelSiteModel.Id;
                        // A null Label is replaced with an empty string before saving, which
                        // matches the value given to default cards.
                        if (r.Label == null)
                        {
                            r.Label = string.Empty;
                        }
                        DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), SAVE, r);
                        if (r.Id != 0)
                        {
                            r.RelayProgZones.Where(p => panelSiteModel.Zones.Any(y => y.ZoneNumber == p.ProgZonesNumber && y.IsAvailable)).ToList().ForEach(
                                                            progZone =>
                                                            {
                                                                progZone.Id = 0;
                                                                progZone.ModuleID = r.Id;
                                                                progZone.ProgOutPutType = OutputType.Relay;
                                                                progZone.ZoneID = (int)(DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneIdByZoneNumber", progZone.ProgZonesNumber, panelSiteModel.Id));
                                                                progZone.ProgZoneTypeID = (int)progZone.ProgZonesType;
                                                                DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), SAVE, progZone);
                                                            });
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Inserts the panel row and its zones, and returns the Id assigned by the insert. Zones
        /// sent with the panel are inserted only when available. With no zones, a block numbered 1
        /// to at least 10 is built, extended to the highest zone number above 10 used by any
        /// detector or module. For example, detectors in zones 3 and 14 with modules in 12 give
        /// zones 1 to 14, all inserted with one InsertAll.
        /// </summary>
        private int SavePanel(SQLiteConnection dbConnection, BaseDataModel panelSiteDataModel)
        {
            try
            {
               List<ZoneModel> zoneDetails = new List<ZoneModel>();
                PanelModel panelSiteModel = new PanelModel();
                panelSiteModel = panelSiteDataModel as PanelModel;
                dbConnection.Insert(panelSiteModel);
                // At least ten zones are always generated, because only zone numbers above 10 can
                // raise this value.
                int maxZoneNumber = 10;
                if (panelSiteModel.Zones != null && panelSiteModel.Zones.Count > 0)
                {
                    foreach (var item in panelSiteModel.Zones)
                    {
                        if (item.IsAvailable)
                        {
                            item.PanelId = panelSiteModel.Id;
                            dbConnection.Insert(item);
                        }

                    }
                    zoneDetails = panelSiteModel.Zones;
                }
                else
                {
                   
                    // Collects detectors that have ZoneDetails, skipping null loops, loops without
                    // a detector list and null detectors, so the zone-number scans below can read
                    // ZoneDetails safely.
                    var loopsDevices = panelSiteModel.Loops.Where(loop => loop != null && loop.Detectors != null).SelectMany(loop => loop.Detectors, (loop, device) => new { loop, device }).Where(a => a.device != null && a.device.ZoneDetails != null).Select(a => a.device);
                    List<DetectorsModel> detectorModelList = loopsDevices?.ToList();
                    if (detectorModelList != null)
                    {
                        var zoneNumberList = detectorModelList.Select(d => d.ZoneDetails.ZoneNumber).Distinct()?.Where(x => x > 10);
                        if (zoneNumberList != null && zoneNumberList.ToList() != null && zoneNumberList.ToList().Count > 0)
                        {
                            maxZoneNumber = zoneNumberList.Max();
                        }
                    }
                    var loopsModules = panelSiteModel.Loops.Where(loop => loop != null && loop.Modules != null).SelectMany(loop => loop.Modules, (loop, device) => new { loop, device }).Where(a => a.device != null && a.device.ZoneDetails != null).Select(a => a.device);
                    List<ModulesModel> moduleModelList = loopsModules?.ToList();
                    if (moduleModelList != null)
                    {
                        // When modules use a zone above 10, their highest number replaces the one
                        // found from detectors if it is higher.
                        var zoneNumberList = moduleModelList.Select(d => d.ZoneDetails.ZoneNumber).Distinct()?.Where(x => x > 10);
                        if (zoneNumberList != null && zoneNumberList.ToList() != null && zoneNumberList.ToList().Count > 0)
                        {
                            maxZoneNumber = Math.Max(maxZoneNumber, zoneNumberList.Max());
                        }
                    }
                    List<BaseDataModel> ListofDevices = new List<BaseDataModel>();
                    // Detectors are added before modules. CreateOrUpdateZone takes the first
                    // device in the zone, so a detector's zone description wins over a module's.
                    ListofDevices.AddRange(detectorModelList);
                    ListofDevices.AddRange(moduleModelList);
                    for (int i = 1; i <= maxZoneNumber; i++)
                    {
                        CreateOrUpdateZone(zoneDetails, panelSiteModel,ListofDevices,i, "Zone "+ i);
                    }
                    dbConnection.InsertAll(zoneDetails, true/*runInTransaction*/);
                }
                return panelSiteModel.Id; 
            }
            catch ( Exception ex )
            {
                throw ex;
            }
        }
        /// <summary>
        /// Adds exactly one ZoneModel for zoneNumber to zoneDetails, marked available, dated today
        /// and tied to PanelModel.Id, which must therefore already be set. Its description is taken
        /// from the first device in ListofDevices whose ZoneDetails has that number, with the
        /// default text used when no device matches or the list is empty.
        /// </summary>
        private void CreateOrUpdateZone( List<ZoneModel> zoneDetails, PanelModel PanelModel, List<BaseDataModel> ListofDevices, int zoneNumber, string defaultZoneDescription)
        {
            try
            {

                if (ListofDevices != null && ListofDevices.Count > 0)
                {
                    foreach (var item in ListofDevices)
                    {
                        if (item is DetectorsModel && ((DetectorsModel)item).ZoneDetails.ZoneNumber == zoneNumber)
                        {
                            zoneDetails.Add(new ZoneModel { 
                            ZoneNumber = zoneNumber, ZoneDescription = ((DetectorsModel)item).ZoneDetails.ZoneDescription, 
                            PanelId = PanelModel.Id, LastModifiedDate = DateTime.Today ,IsAvailable = true
                            }); 
                            return;
                        }                        
                        else  if(item is ModulesModel && ((ModulesModel)item).ZoneDetails.ZoneNumber == zoneNumber)
                        {
                            zoneDetails.Add(new ZoneModel
                            {
                                ZoneNumber = zoneNumber,
                                ZoneDescription = ((ModulesModel)item).ZoneDetails.ZoneDescription,
                                PanelId = PanelModel.Id,
                                LastModifiedDate = DateTime.Today,IsAvailable = true
                            });
                            return;
                        }
                    }
                    zoneDetails.Add(new ZoneModel
                    {
                        ZoneNumber = zoneNumber,
                        ZoneDescription = defaultZoneDescription,
                        PanelId = PanelModel.Id,
                        LastModifiedDate = DateTime.Today,
                        IsAvailable = true
                    });
                }
                else
                {
                    zoneDetails.Add(new ZoneModel
                    {
                        ZoneNumber = zoneNumber,
                        ZoneDescription = defaultZoneDescription,
                        PanelId = PanelModel.Id,
                        LastModifiedDate = DateTime.Today,
                        IsAvailable=true
                    });
                }
            }
            catch ( Exception ex )
            {
                throw ex;
            }
        }
        /// <summary>
        /// Reads this panel's zones once, then inserts each loop to obtain its Id. A loop's
        /// detectors and modules are only saved when it has at least one, since they need that loop
        /// Id and the zone list.
        /// </summary>
        private void SaveLoopDetails(SQLiteConnection dbConnection, PanelModel panelSiteModel)
        {
            try
            {
                var panelZones = dbConnection.Table<ZoneModel>().Where(z => z.PanelId == panelSiteModel.Id).ToList();
                foreach (var item in panelSiteModel.Loops)
                {
                    item.PanelId = panelSiteModel.Id;
                    item.Id= SaveDetails(dbConnection, item);
                    if(item.Detectors.Count > 0 || item.Modules.Count > 0)
                    SaveDeviceDetails(dbConnection, item, panelZones);
                }
            }
            catch ( Exception ex )
            {
                throw ex;
            }
        }
        /// <summary>
        /// Inserts any model and returns the Id that SQLite-net's Insert writes onto it. The lock
        /// on the connection object makes callers that share this same connection instance insert
        /// one at a time.
        /// </summary>
        private int SaveDetails(SQLiteConnection dbConnection,BaseDataModel DataModel)
        {
            try
            {
                lock (dbConnection)
                {
                    dbConnection.Insert(DataModel);
                    return DataModel.Id;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Inserts a loop's detectors and then its modules, each linked to the loop. ZoneId is
        /// looked up among the panel's zones by ZoneDetails.ZoneNumber, or by the text ZoneNumber
        /// when that is 0, and FirstOrDefault gives 0 when no zone matches. A device without
        /// ZoneDetails gets an empty one and keeps its current ZoneId.
        /// </summary>
        private void SaveDeviceDetails(SQLiteConnection dbConnection,LoopModel item,List<ZoneModel> zones)
        {
                foreach (var device in item.Detectors)
                {
                    device.LoopId =item.Id;
                    if (device.ZoneDetails != null)
                    {
                        device.ZoneDetails.PanelId = item.Id;
                        device.ZoneDetails.LastModifiedDate = DateTime.Today;
                        if (device.ZoneDetails.ZoneNumber != 0)
                        {
                            // Example: ZoneDetails.ZoneNumber 5 gives the Id of zone 5 in this
                            // panel. With ZoneDetails.ZoneNumber 0 and ZoneNumber "7", zone 7 is
                            // used instead.
                            device.ZoneId = zones.Where(v => v.PanelId.Equals(item.PanelId) && v.ZoneNumber.Equals(device.ZoneDetails.ZoneNumber)).Select(v => v.Id).FirstOrDefault(); 
                        }
                        else
                        {
                            device.ZoneId = zones.Where(v => v.PanelId.Equals(item.PanelId) && v.ZoneNumber.Equals(Convert.ToInt32(device.ZoneNumber)) ).Select(v => v.Id).FirstOrDefault();
                        }
                    }
                    else
                    {
                        device.ZoneDetails = new ZoneModel();
                    }
                    SaveDetails(dbConnection,device);
                }
                foreach (var device in item.Modules)
                {
                    device.LoopId = item.Id;
                    if (device.ZoneDetails != null)
                    {
                        device.ZoneDetails.PanelId = item.Id;
                        device.ZoneDetails.LastModifiedDate = DateTime.Today;
                        if (device.ZoneDetails.ZoneNumber != 0)
                        {
                            device.ZoneId = zones.Where(v => v.PanelId.Equals(item.PanelId) && v.ZoneNumber.Equals(device.ZoneDetails.ZoneNumber)).Select(v => v.Id).FirstOrDefault();
                        }
                        else
                        {
                            device.ZoneId = zones.Where(v => v.PanelId.Equals(item.PanelId) && v.ZoneNumber.Equals(Convert.ToInt32(device.ZoneNumber))).Select(v => v.Id).FirstOrDefault();
                        }
                    }
                    else
                    {
                        device.ZoneDetails = new ZoneModel();
                    }
                    SaveDetails(dbConnection, device);
                    #region 12490 - Restore the input control zone relationship
                    // After a module is inserted, its programmed zones that name an available zone
                    // of this panel are stored against the module's new Id, with each zone number
                    // replaced by its zone Id.
                    if (device.Id != 0)
                    {
                        device.ProgZonesList.Where(p => zones.Any(y => y.PanelId.Equals(item.PanelId) && y.ZoneNumber == p.ProgZonesNumber && y.IsAvailable)).ToList().ForEach(
                                                                progZone =>
                                                                {
                                                                    progZone.Id = 0;
                                                                    progZone.ModuleID = device.Id;
                                                                    progZone.ProgOutPutType = OutputType.Module; 
                                                                    progZone.ProgZoneTypeID = (int)progZone.ProgZonesType;
                                                                    progZone.ZoneID = (int)(DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneIdByZoneNumber",progZone.ProgZonesNumber, item.PanelId));
                                                                    DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), SAVE, progZone);
                                                                });
                    }
                    #endregion
                }
        }
        /// <summary>
        /// Removes a panel in child-to-parent order: the detectors and modules of each loop, then
        /// the loops, then the panel row, each through raw delete statements. The loop query is run
        /// again for the second pass, and the loops are still there at that point because the first
        /// pass only deletes devices. Only these four tables are touched.
        /// </summary>
        public void Delete(SQLiteConnection dbConnection,int modelId)
        {
            try
            {
                var loops = dbConnection.Table<LoopModel>().Where(v => v.PanelId.Equals(modelId));
                foreach (var loop in loops)
                {
                    foreach (var device in dbConnection.Table<DetectorsModel>().Where(v => v.LoopId.Equals(loop.Id)))
                    {
                        dbConnection.Query<DetectorsModel>("Delete From DetectorsModel where Id=?", device.Id);
                    }
                    foreach (var device in dbConnection.Table<ModulesModel>().Where(v => v.LoopId.Equals(loop.Id)))
                    {
                        dbConnection.Query<ModulesModel>("Delete From ModulesModel where Id=?", device.Id);
                    }
                }
                foreach (var loop in loops)
                {
                    dbConnection.Query<LoopModel>("Delete From LoopModel where Id=?", loop.Id);
                   
                }
                dbConnection.Query<PanelModel>("Delete From PanelModel where Id=?", modelId);
            }
            catch ( Exception ex )
            {
                throw ex;
            }
        }
    
        /// <summary>
        /// Tags the model with the Update transaction type before the base update writes it.
        /// </summary>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        { 
            BaseDataModel.SetTransactionDetails(model, TransactionType.Update);
            return base.Update(dbConnection, model);
        }
        /// <summary>
        /// Updates the panel row, then makes its stored loops match NoOfLoops. Loops are ordered by
        /// Id, and the extras beyond the first NoOfLoops are deleted together with their detectors
        /// and modules. When there are too few, new loops numbered after the existing count are
        /// added. It returns the row count from Update. A panel with no stored loops gets none
        /// added, and a model that is not a PanelModel throws InvalidCastException at the casts.
        /// </summary>
        public int UpdateApp(SQLiteConnection dbConnection,BaseDataModel model)
        {
            try
            {
                List<LoopModel> newLoopModelList = new List<LoopModel>();
                int result = dbConnection.Update(model);
                var exisitingLoops = dbConnection.Table<LoopModel>().Where(v => v.PanelId.Equals(((PanelModel)model).Id)).OrderBy(v=>v.Id)?.ToList();
                if(exisitingLoops!=null && exisitingLoops.Count > 0)
                {
                    var existingCount = exisitingLoops.Count;
                    if (existingCount > ((PanelModel)model).NoOfLoops)
                    { 
                            // Example: four stored loops and NoOfLoops 2 remove the loops at
                            // positions 2 and 3, which have the two highest Ids.
                            for ( int i = ((PanelModel)model).NoOfLoops; i < existingCount; i++)
                            {
                                int loopId = exisitingLoops[i].Id;
                                var modelWithLoopIdDetector = dbConnection.Table<DetectorsModel>().Where(v => v.LoopId.Equals(loopId));
                                if (modelWithLoopIdDetector != null && modelWithLoopIdDetector.Count() > 0)
                                {
                                    foreach (var device in modelWithLoopIdDetector)
                                    {
                                        dbConnection.Query<DetectorsModel>("Delete From DetectorsModel where Id=?", device.Id);
                                    }
                                }
                                var modelWithLoopIdModules = dbConnection.Table<ModulesModel>().Where(v => v.LoopId.Equals(loopId));
                                if (modelWithLoopIdModules != null && modelWithLoopIdModules.Count() > 0)
                                {
                                    foreach (var device in modelWithLoopIdModules)
                                    {
                                        dbConnection.Query<ModulesModel>("Delete From ModulesModel where Id=?", device.Id);
                                    }
                                }
                                dbConnection.Query<LoopModel>("Delete from LoopModel where Id=?", loopId);
                            }
                    }
                    else
                    {
                        // Example: two stored loops and NoOfLoops 4 add "Loop 3" and "Loop 4" with
                        // LoopNumber 3 and 4. When the counts are equal, the list stays empty and
                        // nothing is inserted.
                        for ( int i = 1; i <= ( ( PanelModel ) model ).NoOfLoops - existingCount; i++ )
                        {
                            newLoopModelList.Add ( new LoopModel {
                            LoopDescription = "Loop " + (existingCount + i) ,LoopNumber= existingCount + i,PanelId = model.Id,LastModifiedDate = DateTime.Now  
                            } ); 
                        }
                        dbConnection.InsertAll(newLoopModelList, true);
                    }
                }
                return result;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns every panel whose SiteId matches, as base models. An unknown site gives an empty
        /// list.
        /// </summary>
        public List<BaseDataModel> GetPanelsBySiteId(SQLiteConnection dbConnection , int siteId)
        {
            var allDataModels = new List<BaseDataModel>();
            var panels = dbConnection.Table<PanelModel>().Where(e => e.SiteId == siteId).ToList();
            allDataModels.AddRange(panels);
           
            return allDataModels;
        }
        /// <summary>
        /// FirstOrDefault gives false when no panel has this Id, so a missing panel reads the same
        /// as one without a relay card.
        /// </summary>
        public bool GetIsRelayCardFitted(SQLiteConnection dbConnection, int panelId)
        {
            return dbConnection.Table<PanelModel>()
                .Where(e => e.Id == panelId).Select(p=> p.IsRelayCardFitted).FirstOrDefault();
        }
        /// <summary>
        /// Writes the flag with a raw update and returns panelId whether or not any row matched.
        /// </summary>
        public int UpdateIsRelayCardFitted(SQLiteConnection dbConnection, int panelId, bool isRelayCardFitted)
        {
            dbConnection.Query<PanelModel>( "Update PanelModel set IsRelayCardFitted=? where Id=?", isRelayCardFitted, panelId );
            return panelId;
        }
        /// <summary>
        /// Records connection details with a raw update: serial number, last-connected and modified
        /// times, and the event log size and position, which default to 0. It returns the given Id.
        /// </summary>
        public int UpdateSerialNumber(SQLiteConnection dbConnection,string serialNo,DateTime LCTime ,DateTime modified ,int Id,int eventsize = 0 ,int eventpositoin = 0)
        {
            dbConnection.Query<PanelModel>( "Update PanelModel set SerialNumber=?,LastConnected=?,LastModifiedDate=?,EventLogSize=?,EventLogPosition=? where Id=?", serialNo,LCTime,modified,eventsize,eventpositoin, Id );
            return Id;
        }
        public int UpdateSiteID(SQLiteConnection dbConnection, int SiteId , int Id )
        {
            dbConnection.Query<PanelModel>( "Update PanelModel set SiteId=? where Id=?", SiteId , Id  );
            return Id;
        }
        /// <summary>
        /// Inserts the panel and returns the Id that Insert assigned. The createDefaults flag is
        /// not read.
        /// </summary>
        public int Create(SQLiteConnection dbConnection, BaseDataModel panelDataModel , bool createDefaults = false)
        {
            try
            {
                PanelModel panel = ( PanelModel ) panelDataModel;
                dbConnection.Insert( panel );
                return panel.Id;
            }
            catch ( Exception ex )
            {
                throw ex;
            }
        }
        /// <summary>
        /// Replaces a panel's stored events with the given list. Existing rows are deleted for the
        /// PanelID of the first item only, so every item is expected to belong to that panel. Each
        /// item is stamped with the current time, and the count from InsertAll is returned, or -1
        /// with no connection.
        /// </summary>
        public int SaveEvents(SQLiteConnection dbConnection, List<PlutoEventDetails> models)
        {
            if (dbConnection != null)
            {
                dbConnection.Query<PlutoEventDetails>("Delete from PlutoEventDetails where PanelID=?", models.FirstOrDefault().PanelID);
                models.ForEach(i=> { i.LastModifiedDate=DateTime.Now; });
                return dbConnection.InsertAll(models);
            }
            return -1;
        }

        /// <summary>
        /// Returns the first panel on the site with exactly this Label, or null when there is none
        /// or no connection.
        /// </summary>
        public BaseDataModel CheckPanelDuplicate(SQLiteConnection dbConnection, string panelName, int siteId)
        {
            if (dbConnection != null)
            {
                return dbConnection.Table<PanelModel>().Where(e => e.Label == panelName && e.SiteId == siteId).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Returns the events stored for the panel, or an empty list when no connection is given.
        /// </summary>
        public List<PlutoEventDetails> GetEvents(SQLiteConnection dbConnection, int panelId)
        {
            List<PlutoEventDetails> eventModels = new List<PlutoEventDetails>();

            if (dbConnection != null)
            {
                eventModels = dbConnection.Table<PlutoEventDetails>().Where(e=>e.PanelID == panelId)?.ToList();
            }
            return eventModels;
        }
    }
}
