/*
 * Exercises the Hydra data store end to end on a started test phone. Each test builds a TestPhone,
 * starts it, takes DataPersistence.HydraPersistenceInstance and drives every read and write
 * through PerformOperation, passing an access type and an operation name. The untyped result is
 * cast to the list, id, task or model that operation returns. Data saved before a second
 * phone.Start() is read back after it, so the checks cover what survives a reopen of the store.
 * Small helpers build devices and commissioning profiles and wrap the typed calls the tests share;
 * the last test only parses an in-memory event log record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.LoopAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.QuickConfigAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// The Hydra store (HydraDB.db3 with WelnoTec's access classes) as LoadSetup opens it on each
    /// start, used through PerformOperation as the view models use it.
    /// </summary>
    [Collection("Android host")]
    public class HydraStoreTests
    {
        /// <summary>
        /// GET_ALL hands back a List&lt;BaseDataModel&gt;, so the result is cast to that list first
        /// and then each element to MasterDeviceTypes.
        /// </summary>
        static List<MasterDeviceTypes> MasterTypes(DataPersistence store) =>
            ((List<BaseDataModel>)store.PerformOperation<MasterDeviceTypeAccess>(typeof(MasterDeviceTypeAccess), BaseDataAccess.GET_ALL)).Cast<MasterDeviceTypes>().ToList();

        [Fact]
        public void OpeningSeedsTheDeviceTypesByTheVersionOneScriptOnce()
        {
            // The phone is disposed when the test method ends, so each test works with its own
            // phone.
            using var phone = new TestPhone();
            phone.Start();
            var store = DataPersistence.HydraPersistenceInstance;
            Assert.Equal(1, store.GetDBVersion());
            var types = MasterTypes(store);
            // One sensor row and one output module row are checked, including that Sounders are
            // marked silenceable.
            Assert.Contains(types, t => t.DType == "Optical sensor" && t.BaseType == nameof(BaseType.OPT) && t.DeviceCategory == DevCategory.Sensors);
            Assert.Contains(types, t => t.DType == "Sounders" && t.DeviceCategory == DevCategory.OutputModules && t.DXSilenceable);

            // The second start opens the database again; an unchanged row count shows the seed
            // rows are not added a second time.
            phone.Start();
            Assert.Equal(types.Count, MasterTypes(store).Count);
        }

        /// <summary>
        /// Builds an unsaved device whose description joins type and address, for example "Sounder
        /// 2" for Device("2", "Sounder", ...); its zone is given only by number and text in a
        /// nested ZoneDetailsModel, and that is what the later zone checks find.
        /// </summary>
        static DeviceDetailModel Device(string address, string type, BaseType baseType, DevCategory category, int zone, string zoneText) =>
            new DeviceDetailModel
            {
                DeviceAddress = address,
                Description = type + " " + address,
                DeviceType = type,
                BaseType = baseType,
                DeviceCategory = category,
                ZoneDetails = new ZoneDetailsModel { ZoneNumber = zone, ZoneDescription = zoneText }
            };

        [Fact]
        public async Task JobSiteWithPanelLoopsDevicesZonesAndPatternsIsSavedAndReadBack()
        {
            using var phone = new TestPhone();
            phone.Start();
            var store = DataPersistence.HydraPersistenceInstance;
            // The job site needs a user id and a general options id, so a user and an options row
            // are saved first; the user id is taken from GET_ALL, not from the SAVE result.
            store.PerformOperation<UserRegistrationAccess>(typeof(UserRegistrationAccess), BaseDataAccess.SAVE, new UserDetailsModel { UserName = "Installer", EmailID = "installer@example.com" });
            var users = (List<BaseDataModel>)store.PerformOperation<UserRegistrationAccess>(typeof(UserRegistrationAccess), BaseDataAccess.GET_ALL);
            // SAVE on GeneralOptionsAccess returns the new row id boxed as object, hence the int
            // cast.
            int optionsId = (int)store.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.SAVE, new GeneralOptionsDataModel());
            int jobId = (int)store.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.SAVE,
                new JobSiteModel { SiteName = "Depot", SiteLocation = "North yard", UserID = users.First().Id, GeneralOptionsID = optionsId });
            var panel = new PanelDetailsModel
            {
                PanelName = "Panel 1",
                ProjectID = jobId,
                GeneralOptionsID = optionsId,
                NumberOfLoops = 2,
                ListofLoops = new List<LoopDetailsModel>
                {
                    new LoopDetailsModel
                    {
                        // Loop 1 carries a sensor in zone 3 and a sounder in zone 7; Loop 2 has no
                        // devices, which is read back as an empty list.
                        LoopName = "Loop 1",
                        ListofDevices =
                        {
                            Device("1", "Optical Smoke", BaseType.OPT, DevCategory.Sensors, 3, "Lobby"),
                            Device("2", "Sounder", BaseType.SND, DevCategory.OutputModules, 7, "Stairs")
                        }
                    },
                    new LoopDetailsModel { LoopName = "Loop 2" }
                }
            };
            // QuickConfigAccess SAVE returns a Task<int> rather than an int, so the result is cast
            // and awaited to get the panel id before the restart.
            int panelId = await (Task<int>)store.PerformOperation<QuickConfigAccess>(typeof(QuickConfigAccess), BaseDataAccess.SAVE, panel);

            // Restarting here makes every read below go through a freshly opened store rather than
            // the objects built above.
            phone.Start();
            var job = (JobSiteModel)store.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.GET, jobId);
            Assert.Equal(("Depot", "North yard", optionsId), (job.SiteName, job.SiteLocation, job.GeneralOptionsID));
            // Each level is fetched by its parent's id with a named operation: panels by job,
            // loops by panel, devices by loop.
            var panels = (List<BaseDataModel>)store.PerformOperation<PanelAccess>(typeof(PanelAccess), "GetAllObjectsBasedonID", jobId);
            Assert.Equal(panelId, Assert.IsType<PanelDetailsModel>(Assert.Single(panels)).Id);
            // Ordering by Id makes loops[0] the first loop saved, which the name check then
            // confirms is Loop 1.
            var loops = ((List<BaseDataModel>)store.PerformOperation<LoopAccess>(typeof(LoopAccess), "GetAllObjectsBasedonPanelID", panelId)).Cast<LoopDetailsModel>().OrderBy(l => l.Id).ToList();
            Assert.Equal(new[] { "Loop 1", "Loop 2" }, loops.Select(l => l.LoopName));
            var devices = ((List<BaseDataModel>)store.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "GetAllObjectsBasedonLoopID", loops[0].Id)).Cast<DeviceDetailModel>().ToList();
            // Device read order is not relied on, so addresses are sorted before comparing.
            Assert.Equal(new[] { "1", "2" }, devices.Select(d => d.DeviceAddress).OrderBy(a => a));
            Assert.Empty((List<BaseDataModel>)store.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "GetAllObjectsBasedonLoopID", loops[1].Id));

            // Zones 1 to 7 (the highest a device uses), the devices in the zones they were given.
            var zones = ((List<BaseDataModel>)store.PerformOperation<ZoneAccess>(typeof(ZoneAccess), "GetZonesforPanel", panelId)).Cast<ZoneDetailsModel>().ToList();
            // Zone numbers 1, 2, 4, 5 and 6 have no device, yet they still come back as zones.
            Assert.Equal(Enumerable.Range(1, 7), zones.Select(z => z.ZoneNumber).OrderBy(n => n));
            var lobby = zones.Single(z => z.ZoneNumber == 3);
            // Zone 3 keeps the description given on device 1 and lists that device as its only
            // member.
            Assert.Equal(("Lobby", "1"), (lobby.ZoneDescription, Assert.Single(lobby.ListOfDevices).DeviceAddress));
            Assert.Equal("Stairs", zones.Single(z => z.ZoneNumber == 7).ZoneDescription);

            // Five patterns, each on in every zone and in the grouped zone; the sounder follows pattern 1.
            var patterns = ((List<BaseDataModel>)store.PerformOperation<PatternZoneAccess>(typeof(PatternZoneAccess), "GetPatternZonesBasedonPanelID", panelId)).Cast<PatternDetailsModel>().ToList();
            // Pattern numbers must be exactly 1 to 5, whatever order they are read in.
            Assert.Equal(Enumerable.Range(1, 5), patterns.Select(p => p.PatternNumber).OrderBy(n => n));
            // The count of 8 is the 7 zones plus the 1 grouped zone; any zone left in another mode
            // would lower it.
            Assert.All(patterns, p => Assert.Equal(8, p.ListOfZones.Count(z => z.patternMode == PatternMode.ON)));
            var patternDevices = ((List<BaseDataModel>)store.PerformOperation<PatternDeviceAccess>(typeof(PatternDeviceAccess), "GetPatternDevicesBasedonPanelID", panelId)).Cast<PatternDetailsModel>();
            // Only the sounder at address 2 is linked to pattern 1; the optical sensor is not a
            // pattern device.
            Assert.Equal("2", Assert.Single(patternDevices.Single(p => p.PatternNumber == 1).ListOfDevices).DeviceAddress);
        }

        /// <summary>
        /// Builds a profile keyed by the panel id with one zone (1, "Lobby"), one pattern 1 with an
        /// empty zone list and one loop holding the given devices; a device naming any other zone
        /// number has nothing in the profile to link to.
        /// </summary>
        static CommissioningProfile Profile(int panelId, params DeviceDetailModel[] devices) =>
            new CommissioningProfile
            {
                Id = panelId,
                genOptions = new GeneralOptionsDataModel { SiteName = "Panel 1", Location = "North yard" },
                lstZoneDetailsModel = { new ZoneDetailsModel { ZoneNumber = 1, ZoneDescription = "Lobby", PanelID = panelId } },
                lstPatternDetailsModel = { new PatternDetailsModel { PatternNumber = 1, PanelID = panelId, ListOfZones = new List<ZoneDetailsModel>() } },
                lstLoopDetails = { new LoopDetailsModel { LoopName = "Loop 1", ListofDevices = devices.ToList() } }
            };

        /// <summary>
        /// The profile SAVE returns a Task&lt;int&gt;, so callers await it, and a failing save
        /// surfaces on that await.
        /// </summary>
        static Task<int> SaveProfile(DataPersistence store, CommissioningProfile profile) =>
            (Task<int>)store.PerformOperation<CommissioningProfileAccess>(typeof(CommissioningProfileAccess), BaseDataAccess.SAVE, profile);

        /// <summary>
        /// GET with the panel id returns the whole profile, with its devices gathered in
        /// lstDeviceDetailsModel.
        /// </summary>
        static CommissioningProfile ReadProfile(DataPersistence store, int panelId) =>
            (CommissioningProfile)store.PerformOperation<CommissioningProfile>(typeof(CommissioningProfileAccess), BaseDataAccess.GET, panelId);

        [Fact]
        public async Task ProfileWithADeviceInNoZoneAndAModuleWithNoPatternIsReadBack()
        {
            using var phone = new TestPhone();
            phone.Start();
            var store = DataPersistence.HydraPersistenceInstance;
            // The panel row is saved on its own first so the profile has a panel id to carry.
            int panelId = (int)store.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.SAVE, new PanelDetailsModel { PanelName = "Panel 1", NumberOfLoops = 1 });
            var sensor = Device("1", "Optical Smoke", BaseType.OPT, DevCategory.Sensors, 1, "Lobby");
            // Clearing ZoneDetails leaves the sensor with no zone at all, one of the two cases
            // this test reads back.
            sensor.ZoneDetails = null;
            // Device 101 is an output module, while the profile's only pattern has no zones.
            await SaveProfile(store, Profile(panelId, sensor, Device("101", "Sounder", BaseType.SND, DevCategory.OutputModules, 1, "Lobby")));

            // String order puts "1" before "101", so both devices are found whatever order the
            // store returns them in.
            Assert.Equal(new[] { "1", "101" }, ReadProfile(store, panelId).lstDeviceDetailsModel.Select(d => d.DeviceAddress).OrderBy(a => a));
        }

        [Fact]
        public async Task FailedProfileSaveKeepsTheStoredProfile()
        {
            using var phone = new TestPhone();
            phone.Start();
            var store = DataPersistence.HydraPersistenceInstance;
            int panelId = (int)store.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.SAVE, new PanelDetailsModel { PanelName = "Panel 1", NumberOfLoops = 1 });
            // This first save succeeds and is the stored profile that the failing save must leave
            // in place.
            await SaveProfile(store, Profile(panelId, Device("1", "Optical Smoke", BaseType.OPT, DevCategory.Sensors, 1, "Lobby")));

            // Zone 2 is not in the profile, so the device cannot be linked and the save fails.
            await Assert.ThrowsAnyAsync<System.Exception>(() => SaveProfile(store, Profile(panelId, Device("2", "Optical Smoke", BaseType.OPT, DevCategory.Sensors, 2, "Stairs"))));

            // After the failed save there is still only device 1 and the single Lobby zone, so
            // nothing of the second profile was kept and the first was not cleared.
            var profile = ReadProfile(store, panelId);
            Assert.Equal("1", Assert.Single(profile.lstDeviceDetailsModel).DeviceAddress);
            Assert.Equal("Lobby", Assert.Single(profile.lstZoneDetailsModel).ZoneDescription);
        }

        [Fact]
        public void EventLogRecordGetsItsTextAndCategory()
        {
            // i is the read position in the buffer, passed by ref so the constructor can advance
            // it past the record it reads.
            int i = 0;
            var record = new byte[] { 5, 6, 24, 10, 30, 0, (byte)HistoryLogEventCode.ev_FIRE_ALARM, 0x01, 12, 0, 3, 0, 0, 0 };
            var details = new EventDetails(record, ref i);
            // The position ending at 14, the array's length, shows that one record takes all 14
            // bytes; the text and category are the ones for the fire alarm event code placed in
            // the record.
            Assert.Equal(("FIRE ALARM", EventCategory.ev_cat_FIRE_ALARM, 14), (details.EventString, details.EventCategroy, i));
        }
    }
}
