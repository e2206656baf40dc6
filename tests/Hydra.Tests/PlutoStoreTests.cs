/*
 * Exercises the Pluto store on a started phone through DataPersistence.PersistenceInstance and
 * PerformOperation, the same untyped calls the app makes. Open starts the phone and returns the
 * store, and a second Open reopens it. This lets tests check both that seeding is not repeated and
 * that imported data survives a reopen. ImportPanel follows the panel reader's order: loops saved
 * first, devices attached to them, then the whole panel passed to SaveImportedBinaryData. The
 * reads then expect the zone numbers, device addresses and programmable zone numbers given there
 * to come back as row ids.
 */
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// The Pluto store (PlutoDB.db3 with PlutoModels' access classes) as LoadSetup opens it on each
    /// start, used through PerformOperation as the view models and the panel import use it.
    /// </summary>
    [Collection("Android host")]
    public class PlutoStoreTests
    {
        /// <summary>
        /// Starts the app, which opens the store; a second start in the same phone opens it again.
        /// </summary>
        static DataPersistence Open(TestPhone phone)
        {
            phone.Start();
            // The instance is taken after Start, since it is the start that opens the store.
            return DataPersistence.PersistenceInstance;
        }

        [Fact]
        public void OpeningLoadsTheMasterRowsAndReferenceDataWithoutRepeatingThem()
        {
            using var phone = new TestPhone();
            Open(phone);
            // The store is opened twice before any check, so each count below would grow if the
            // second open seeded again.
            var store = Open(phone);
            // Schema version 2 after both opens.
            Assert.Equal(2, store.GetDBVersion());

            var types = ((List<BaseDataModel>)store.PerformOperation<DeviceTypesDataAccess>(typeof(DeviceTypesDataAccess), BaseDataAccess.GET_ALL)).Cast<DeviceTypesModel>().ToList();
            // Intersect keeps only the three named types among those flagged as modules, so the
            // check holds when other modules exist and fails if any of the three is not a module.
            Assert.Equal(new[] { "Control Module", "Relay", "Sounder" }, types.Where(t => t.IsModule).Select(t => t.DeviceType).Intersect(new[] { "Sounder", "Relay", "Control Module" }).OrderBy(t => t));
            // No DeviceType name appears twice after the two opens.
            Assert.Equal(types.Count, types.Select(t => t.DeviceType).Distinct().Count());
            // Six programmable zone types are seeded.
            Assert.Equal(6, ((List<BaseDataModel>)store.PerformOperation<ProgZoneTypesDataAccess>(typeof(ProgZoneTypesDataAccess), BaseDataAccess.GET_ALL)).Count);

            // The JSON reader gives the master lists to compare with: detector and module masters
            // must match it in order, fan events only in count.
            var json = new HydraCrossPlatform.Utils.ReadJSONToModel();
            var detectors = (List<DetectorMDefaultsModel>)store.PerformOperation<DevicesMasterDefaultsAccess>(typeof(DevicesMasterDefaultsAccess), "GetDetectorMaster");
            var modules = (List<ModuleMDefaultsModel>)store.PerformOperation<DevicesMasterDefaultsAccess>(typeof(DevicesMasterDefaultsAccess), "GetModulesMaster");
            Assert.Equal(json.GetDetectorsMaster().Select(d => d.DeviceType), detectors.Select(d => d.DeviceType));
            Assert.Equal(json.GetModulesMaster().Select(m => m.DeviceType), modules.Select(m => m.DeviceType));
            Assert.Equal(json.GetFanControlEventsMaster().Count, ((List<FanControlEventModel>)store.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlEvents")).Count);
        }

        /// <summary>
        /// A panel as the panel reader hands it to the store: loops saved first, then the panel with
        /// its zones, devices, programmable zones and logic zones through SaveImportedBinaryData.
        /// </summary>
        static int ImportPanel(DataPersistence store, int siteId)
        {
            // Loops 1 and 2 are saved before any device is attached, and loops[0].Id is used by
            // the logic zone output below.
            var loops = Enumerable.Range(1, 2).Select(n => new LoopModel { LoopDescription = "Loop " + n, LoopNumber = n }).ToList();
            loops.ForEach(l => store.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), BaseDataAccess.SAVE, l));
            // References are given as numbers and addresses, not ids: this detector sits in zone
            // 2.
            loops[0].Detectors.Add(new DetectorsModel { DeviceAddress = "1", ZoneNumber = "2", DeviceTypeId = DeviceType.Optical_Smoke, Description = "Office" });
            // The sounder at address 5 is in zone 1 and logic zone 1, and pulses programmable zone
            // 2.
            loops[0].Modules.Add(new ModulesModel
            {
                DeviceAddress = "5",
                ZoneNumber = "1",
                DeviceTypeId = DeviceType.Sounder,
                ModulesCategory = ModuleCategory.Output_Modules,
                LogicZone_No = 1,
                ProgZonesList = { new ProgZoneMapModel { ProgZonesNumber = 2, ProgZonesType = ProgZoneType.PULSE } }
            });
            // The panel carries the saved loops, three available zones numbered 1 to 3 and one OR
            // logic zone.
            var panel = new PanelModel
            {
                Label = "Panel 1",
                SiteId = siteId,
                NoOfLoops = 2,
                Variant = PanelVariant.SmartXUL,
                Loops = loops,
                Zones = Enumerable.Range(1, 3).Select(n => new ZoneModel { ZoneNumber = n, ZoneDescription = "Zone " + n, IsAvailable = true }).ToList(),
                LogicZones =
                {
                    new LogicZoneModel
                    {
                        // The input names zone number 2 and the output names address 5 on loop 1;
                        // the read expects both replaced by row ids.
                        LogicZoneNumber = 1,
                        Description = "Doors",
                        Operator = OperatorType.OR,
                        Inputs = new List<LogicZoneInputModel> { new LogicZoneInputModel { InputType = InputCategoryType.Zone, SelectedInput = 2 } },
                        Outputs = new List<LogicZoneOutputModel> { new LogicZoneOutputModel { OutputType = OutputCategoryType.LoopDevice, SelectedOutputDescription = "5", LoopId = loops[0].Id } }
                    }
                }
            };
            // One call stores the panel and everything hanging from it; panel.Id is then read from
            // the model, so this save sets the id there.
            store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "SaveImportedBinaryData", panel);
            return panel.Id;
        }

        [Fact]
        public void SiteWithPanelLoopsDevicesZonesProgrammableAndLogicZonesIsSavedAndReadBack()
        {
            using var phone = new TestPhone();
            var store = Open(phone);
            int siteId = (int)store.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.SAVE, new SiteModel { Label = "Warehouse", City = "Leeds" });
            int panelId = ImportPanel(store, siteId);

            // Reopening before the reads makes every check run against stored rows.
            store = Open(phone);
            Assert.Equal("Warehouse", ((SiteModel)store.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.GET, siteId)).Label);
            var panel = (PanelModel)store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.GET, panelId);
            Assert.Equal(("Panel 1", siteId), (panel.Label, panel.SiteId));
            var loops = ((List<BaseDataModel>)store.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", panelId)).Cast<LoopModel>().OrderBy(l => l.LoopNumber).ToList();
            // Loop 1 counts its detector and its module, giving 2; loop 2 has no devices.
            Assert.Equal(new[] { 2, 0 }, loops.Select(l => l.DeviceCount));

            var zones = ((List<BaseDataModel>)store.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panelId)).Cast<ZoneModel>().ToList();
            Assert.Equal(new[] { 1, 2, 3 }, zones.Select(z => z.ZoneNumber).OrderBy(n => n));
            // Zone 2 holds the single detector.
            var detector = Assert.Single(zones.Single(z => z.ZoneNumber == 2).Detectors);
            Assert.Equal(("1", "Office"), (detector.DeviceAddress, detector.Description));
            // Currents come from the detector master defaults.
            Assert.True(detector.QuiscentCurrent > 0);

            // The module is read by loop id; its zone number 1 has become zone 1's id.
            var module = Assert.Single((List<ModulesModel>)store.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", loops[0].Id));
            Assert.Equal(zones.Single(z => z.ZoneNumber == 1).Id, module.ZoneId);
            // Programmable zone 2, given as PULSE, shows as the module's pulse text "2", with
            // "Assign to Prg Zone" in ProgZoneOn.
            Assert.Equal(("Assign to Prg Zone", "2"), (module.ProgZoneOn, module.ProgZonePulse));
            // The map row points at zone 2's id, not at the number 2.
            var progZone = Assert.Single((List<ProgZoneMapModel>)store.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", module.Id));
            Assert.Equal(zones.Single(z => z.ZoneNumber == 2).Id, progZone.ZoneID);

            var logicZone = Assert.Single(((List<BaseDataModel>)store.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", panelId)).Cast<LogicZoneModel>());
            // Input 2 resolves to zone 2's id and output address 5 to the module's id.
            Assert.Equal(("Doors", zones.Single(z => z.ZoneNumber == 2).Id, module.Id),
                (logicZone.Description, Assert.Single(logicZone.Inputs).SelectedInput, Assert.Single(logicZone.Outputs).SelectedOutput));

            // The panel had no onboard inputs of its own, so it gets the master defaults.
            Assert.Equal(3, ((List<OnboardInputModel>)store.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardInputByPanelId", panelId)).Count);
        }

        [Fact]
        public void AFanWithoutItsFeedbackPointLeavesTheLogicZonesModuleOutputsOnImport()
        {
            using var phone = new TestPhone();
            var store = Open(phone);
            int siteId = (int)store.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.SAVE, new SiteModel { Label = "Car park" });
            // The loop is saved first so its Id exists when the outputs are built.
            var loop = new LoopModel { LoopDescription = "Loop 1", LoopNumber = 1 };
            store.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), BaseDataAccess.SAVE, loop);
            // Relays 5 and 6 use fan events 1 and 2, both in logic zone 1; the panel's fan control
            // has only FanNumber set and no feedback point.
            foreach (var (address, fanEvent) in new[] { ("5", 1), ("6", 2) })
                loop.Modules.Add(new ModulesModel { DeviceAddress = address, ZoneNumber = "1", DeviceTypeId = DeviceType.Relay, ModulesCategory = ModuleCategory.Output_Modules, LogicZone_No = 1, FanEvent = fanEvent });
            var panel = new PanelModel
            {
                Label = "Panel 1",
                SiteId = siteId,
                NoOfLoops = 1,
                Variant = PanelVariant.SmartXUL,
                Loops = { loop },
                Zones = { new ZoneModel { ZoneNumber = 1, ZoneDescription = "Zone 1", IsAvailable = true } },
                FanControls = { new FanControlModel { FanNumber = 1 } },
                LogicZones =
                {
                    new LogicZoneModel
                    {
                        LogicZoneNumber = 1,
                        Description = "Extract",
                        Operator = OperatorType.OR,
                        Inputs = new List<LogicZoneInputModel> { new LogicZoneInputModel { InputType = InputCategoryType.Zone, SelectedInput = 1 } },
                        Outputs = new[] { "5", "6" }.Select(a => new LogicZoneOutputModel { OutputType = OutputCategoryType.LoopDevice, SelectedOutputDescription = a, LoopId = loop.Id }).ToList()
                    }
                }
            };
            store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "SaveImportedBinaryData", panel);

            var logicZone = Assert.Single(((List<BaseDataModel>)store.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", panel.Id)).Cast<LogicZoneModel>());
            // Both loop-device outputs resolve to the two relays' ids.
            Assert.Equal(loop.Modules.Select(m => m.Id).OrderBy(id => id), logicZone.Outputs.Where(o => o.OutputType == OutputCategoryType.LoopDevice).Select(o => o.SelectedOutput).OrderBy(id => id));
            // No output is removed: there are still exactly two.
            Assert.Equal(2, logicZone.Outputs.Count);
        }

        [Fact]
        public void DeletingAPanelRemovesItsZonesLogicZonesAndOnboardPoints()
        {
            using var phone = new TestPhone();
            var store = Open(phone);
            int siteId = (int)store.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.SAVE, new SiteModel { Label = "Annex" });
            int panelId = ImportPanel(store, siteId);

            // The checks below expect every row hanging from the panel to be gone after this
            // delete by id.
            store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.DELETE, panelId);

            Assert.Empty((List<BaseDataModel>)store.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panelId));
            Assert.Empty((List<BaseDataModel>)store.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", panelId));
            Assert.Empty((List<OnboardInputModel>)store.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardInputByPanelId", panelId));
            // GET_ALL covers the whole programmable zone table, so the module's map row from
            // ImportPanel must be gone, and no other panel's rows may exist in this store.
            Assert.Empty((List<BaseDataModel>)store.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), BaseDataAccess.GET_ALL));
        }
    }
}
