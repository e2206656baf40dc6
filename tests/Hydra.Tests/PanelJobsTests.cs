/*
 * Runs the app's panel jobs end to end against the test phone's Pluto and Hydra panels, driving
 * the same view models, commands, popup menus and dialogs a user taps. Static helpers put a panel
 * on the home, open its "..." menu, connect it, answer dialogs and read rows back from the Pluto
 * and Hydra databases. Each test builds one panel, connects it, runs one job, then checks what the
 * panel received or what was stored. Every wait polls AndroidHost.RunUntil with a condition until
 * TestPhone.Timeout, so the steps must run in order: connect before a menu job, and send before a
 * read. Each test owns a TestPhone that is disposed when the test method ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using Panel;
using Xunit;
using HydraPanelModel = Honeywell.EVVOTRO.Tools.WelnoTec.Model.PanelDetailsModel;
using ZoneAccess = Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess.ZoneAccess;
using ZoneDetailsModel = Honeywell.EVVOTRO.Tools.WelnoTec.Model.ZoneDetailsModel;
using GeneralOptionsAccess = Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions.GeneralOptionsAccess;
using GeneralOptionsDataModel = Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions.GeneralOptionsDataModel;
using DetectionTimerAccessModel = Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions.DetectionTimerAccessModel;
using DetectionTimerDetailsModel = Honeywell.EVVOTRO.Tools.WelnoTec.Model.DetectionTimerDetailsModel;

namespace Hydra.Tests
{
    /// <summary>
    /// The jobs that talk to a panel, run as a user runs them from the home "My projects": a
    /// panel's menu connects it (Pluto through its encrypted session, Hydra with the level-3
    /// code), then sends or reads its configuration, sets its clock, and its details page reads
    /// its event log; each over the BLE library and the panel stand-ins.
    /// </summary>
    [Collection("Android host")]
    public class PanelJobsTests
    {
        /// <summary>
        /// A Pluto panel as a read saves it (the app's only way in for one besides a file), found
        /// again in the home's list after a start.
        /// </summary>
        static PanelSiteViewModel PlutoPanelAtHome(TestPhone phone, out HomeProjectPanelViewModel home)
        {
            // The first start gives a home view model that can take the panel; after the restart
            // below, the out parameter is replaced with the new home.
            home = phone.StartAtHome();
            // The label, site and variant set here are the values later asserts compare, for
            // example "North wing" in the send and read tests.
            var panel = new PanelModel { Label = "North wing", NoOfLoops = 2, Variant = PanelVariant.SmartXEN, NextServiceDate = new DateTime(2030, 1, 2), Site = new SiteModel { Label = "Warehouse" } };
            // Zones are numbered 1 to 160 and only the first two are marked available; indexes 0
            // and 1 below therefore mean zones 1 and 2.
            panel.Zones = Enumerable.Range(1, 160).Select(z => new ZoneModel { ZoneNumber = z, ZoneDescription = "Zone " + z, IsAvailable = z <= 2 }).ToList();
            var loop = new LoopModel { LoopNumber = 1 };
            // Loop 1 gets two detectors at addresses "1" and "2". Their descriptions are the ones
            // checked after a send and after a read.
            loop.Detectors.Add(new DetectorsModel { DeviceAddress = "1", DeviceTypeId = DeviceType.Optical_Smoke, Description = "Office smoke", ZoneDetails = panel.Zones[0], Action = DeviceAction.Fire });
            loop.Detectors.Add(new DetectorsModel { DeviceAddress = "2", DeviceTypeId = DeviceType.Heat_Sensor, Description = "Kitchen heat", ZoneDetails = panel.Zones[1], Action = DeviceAction.Fire });
            panel.Loops.Add(loop);
            // An empty loop 2 is added so the model holds as many loops as NoOfLoops says.
            panel.Loops.Add(new LoopModel { LoopNumber = 2 });
            foreach (var input in new[] { OnBoardInput.KeySwitch, OnBoardInput.MonitoredInput1, OnBoardInput.MonitoredInput2 })
                panel.OnBoardInput.Add(new OnboardInputModel { OnboardInputTypeId = input });
            // Each of the three outputs maps zone 1 with type ON, so every output carries one
            // programmed zone.
            foreach (var output in new[] { OnBoardOutput.Sounder1, OnBoardOutput.Sounder2, OnBoardOutput.ProgRelay })
                panel.OnBoardOutput.Add(new OnboardOutputModel { OnboardOutputTypeId = output, OnBoardIOProgZones = { new ProgZoneMapModel { Zone = panel.Zones[0], ProgZonesType = ProgZoneType.ON } } });
            // The panel makes the full trip through the agent: it is filled into the communication
            // struct as bytes, parsed back into a struct, and loaded into a fresh PanelModel. What
            // gets saved is therefore the form a read from a panel produces, not the object built
            // by hand above.
            var agent = new CommonCommissioningProfileAgent();
            var read = new PanelModel();
            agent.LoadModelsListFromStruct(agent.ConvertByteArrayToImpexFileStruct(agent.FillCommStructWithPanelData(panel)), read);
            // Wait blocks until loading finishes, so the panel is in the database before the
            // restart.
            home.LoadPanelDatafromConfigfile(read, true).Wait();
            // Restarting makes the home load its list from the database again, so the panel is
            // found as a saved one. The home view model is then taken from the newly current page.
            phone.Start();
            home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
            // A lambda can't capture an out parameter, so the condition below uses this local
            // copy.
            var loaded = home;
            Assert.True(AndroidHost.RunUntil(() => loaded.ListofPanelsGroupedJobsite.Count == 1, TestPhone.Timeout));
            // The first item of the first group; the wait above ensured there is exactly one
            // group.
            return home.ListofPanelsGroupedJobsite[0][0];
        }

        /// <summary>
        /// A Hydra panel made on the new panel page as the home opens it for a panel to come
        /// (ReadConfigFromHome): a project and a panel with two loops.
        /// </summary>
        static PanelSiteViewModel HydraPanelAtHome(TestPhone phone, out HomeProjectPanelViewModel home, string panelName = "Panel H", string location = "Hall")
        {
            home = phone.StartAtHome();
            // With no panel chosen, this command opens CreateNewPanelPage, and the next line waits
            // for that page.
            home.ReadConfigFromHomeCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is CreateNewPanelPage, TestPhone.Timeout));
            // The create view model is used only as object, so its properties and commands are
            // reached by name through reflection. A renamed property makes GetProperty return null
            // and fails the test with a NullReferenceException.
            var create = TestPhone.Current.BindingContext;
            foreach (var (name, value) in new[] { ("SiteName", "Site A"), ("PanelName", panelName), ("PanelLocation", location) })
                create.GetType().GetProperty(name).SetValue(create, value);
            // "02" selects two loops before the panel is created.
            Command(create, "SelectLoopCommand").Execute("02");
            Command(create, "CreatePanelCommand").Execute(null);
            // A local copy again, because the lambda below can't capture the out parameter.
            var shown = home;
            // Creating the panel ends when the home page is back and shows one group.
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HomeProjectPanel && shown.ListofPanelsGroupedJobsite.Count == 1, TestPhone.Timeout));
            return home.ListofPanelsGroupedJobsite[0][0];
        }

        /// <summary>
        /// Walks the logical tree depth first and yields each element before its children, so First
        /// in a search finds the outermost match.
        /// </summary>
        static IEnumerable<Xamarin.Forms.Element> Elements(Xamarin.Forms.Element element) =>
            new[] { element }.Concat(((Xamarin.Forms.IElementController)element).LogicalChildren.SelectMany(Elements));

        /// <summary>
        /// Reads an ICommand property by name. The cast throws if the property holds another type.
        /// </summary>
        static System.Windows.Input.ICommand Command(object viewModel, string name) =>
            (System.Windows.Input.ICommand)viewModel.GetType().GetProperty(name).GetValue(viewModel);

        /// <summary>
        /// Opens the panel's "..." menu and taps one of its entries.
        /// </summary>
        static void Menu(HomeProjectPanelViewModel home, PanelSiteViewModel panel, string entry)
        {
            // The rows are shown (their cells made), as on a screen, so each "..." button is there.
            var list = Elements(TestPhone.Current).OfType<Xamarin.Forms.ListView>().First(l => l.ItemsSource == home.ListofPanelsGroupedJobsite);
            // The view's templated items give access to each group's cells.
            Xamarin.Forms.ITemplatedItemsList<Xamarin.Forms.Cell> groups = list.TemplatedItems;
            // Every group is enumerated, not only the panel's group. ToList is called only to make
            // the cells, and its result is discarded.
            for (int g = 0; g < groups.Count; g++)
                groups.GetGroup(g).ToList();
            // The count is taken before the tap, so the wait below notices a new popup and not one
            // an earlier step left in the list.
            int menus = AndroidHost.PopupMenus.Count;
            home.MoreInfoPanelCommand.Execute(panel);
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.PopupMenus.Count > menus, TestPhone.Timeout));
            // The newest popup is the one this tap opened.
            var menu = AndroidHost.PopupMenus.Last();
            // Entries are matched by their exact title. First throws when no entry has that title,
            // so a renamed entry fails here rather than at a later wait.
            int index = Enumerable.Range(0, menu.Menu.Size()).First(i => menu.Menu.GetItem(i).TitleFormatted.ToString() == entry);
            menu.PerformItemClick(index);
        }

        /// <summary>
        /// The menu's "Connect to Panel": the discovery lists the panel of the panel's family,
        /// choosing it pairs, connects and reads the panel's serial number.
        /// </summary>
        static void Connect(HomeProjectPanelViewModel home, PanelSiteViewModel panel, PanelDevice device)
        {
            Menu(home, panel, "Connect to Panel");
            // The wait ends once discovery lists a device with this panel's address.
            Assert.True(AndroidHost.RunUntil(() => home.Devices.Any(d => d.Address == device.Address), TestPhone.Timeout));
            // Only one device must be listed, so Devices[0] on the next line is that panel.
            Assert.Single(home.Devices);
            home.DeviceItemSelectedCommand.Execute(home.Devices[0]);
        }

        static void ConnectPluto(HomeProjectPanelViewModel home, PanelSiteViewModel panel, PlutoPanel pluto)
        {
            Connect(home, panel, pluto);
            // A Pluto panel needs no code; the connect is done when the panel shows as connected
            // and the home is no longer busy.
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
        }

        static void ConnectHydra(HomeProjectPanelViewModel home, PanelSiteViewModel panel, HydraPanel hydra, string code = "9898")
        {
            Connect(home, panel, hydra);
            // A Hydra panel stops at the level-3 prompt instead, so the code is typed only once
            // the prompt is visible.
            Assert.True(AndroidHost.RunUntil(() => home.Level3AccessVisible && !home.IsBusy, TestPhone.Timeout));
            home.PassCodeChar = code;
            // No wait follows, so each caller checks the outcome itself.
            // HydraConnectsWithItsLevel3Code waits for the connection, and
            // HydraRefusesAWrongLevel3Code waits for the refusal toast. With the default "9898"
            // the panel connects; with "1234" it refuses.
            home.ConnectToPanelCommand.Execute(null);
        }

        /// <summary>
        /// The text must match a toast exactly, and any toast shown so far in the test counts.
        /// </summary>
        static bool Toasted(string text) => AndroidHost.Toasts.Contains(text);

        /// <summary>
        /// Answers the dialog with the given title once it shows.
        /// </summary>
        static void Answer(string title, string button)
        {
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.Dialogs.Any(d => d.Title == title), TestPhone.Timeout));
            // When a title shows more than once, the newest dialog with it is answered.
            var dialog = AndroidHost.Dialogs.Last(d => d.Title == title);
            // Only the positive and negative buttons are searched by their text. First throws when
            // neither button shows the given text.
            dialog.PerformClick(new[] { Android.Content.DialogButtonType.Positive, Android.Content.DialogButtonType.Negative }.First(b => dialog.ButtonText(b) == button));
        }

        /// <summary>
        /// A GET on the Pluto database by the panel's Id. The cast expects a PanelModel back.
        /// </summary>
        static PanelModel StoredPluto(PanelSiteViewModel panel) =>
            (PanelModel)DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.GET, panel.PanelPlutoModel.Id);

        /// <summary>
        /// A new user adds the Pluto panel the home finds: the home's own "Connect to panel" lists
        /// both families' panels in range, the Pluto panel chosen connects through its session
        /// and opens the page for a panel found, whose "Create new panel" reads the panel's own
        /// configuration into a new panel of PlutoDB, with its site and the serial number and
        /// event log its connection gave; the home shows it connected and no Hydra login (50)
        /// went to the panel.
        /// </summary>
        [Fact]
        public void PlutoPanelFoundFromTheHomeIsAdded()
        {
            // The phone is disposed when the test method ends.
            using var phone = new TestPhone();
            var home = phone.StartAtHome();
            // The home's own connect is used, not a panel's menu, so two devices are listed: the
            // Pluto panel and the Hydra panel.
            home.ConnectPanelCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => home.Devices.Count == 2, TestPhone.Timeout));
            // The Pluto device is picked by its address, because the order of the list is not
            // fixed.
            home.DeviceItemSelectedCommand.Execute(home.Devices.Single(d => d.Address == phone.Pluto.Address));
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is NewConnectionPanelFound2, TestPhone.Timeout));
            // The panel is already authenticated before any panel is created, because choosing the
            // device set up the session.
            Assert.True(phone.Pluto.Authenticated);
            // The serial number read on connecting is shown on the found page, and the same value
            // is checked in the database below.
            Assert.Equal("100200300", ((NewConnectionPanelFound2ViewModel)TestPhone.Current.BindingContext).SerialNumber);
            ((NewConnectionPanelFound2ViewModel)TestPhone.Current.BindingContext).CreatePanelCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HomeProjectPanel && home.ListofPanelsGroupedJobsite.Count == 1 && home.ListofPanelsGroupedJobsite[0][0].IsPanelConnected, TestPhone.Timeout));
            // Only the home is left on the navigation stack, so the found page did not stay
            // underneath it.
            Assert.Single(TestPhone.Current.Navigation.NavigationStack);
            var stored = StoredPluto(home.ListofPanelsGroupedJobsite[0][0]);
            // The label, site, variant and two loops are the panel's own values, so the saved
            // panel comes from the read and not from the "North wing" model that PlutoPanelAtHome
            // uses.
            Assert.Equal(("Reception panel", "Harbour House", "100200300", PanelVariant.SmartXEN, 2), (stored.Label, DatabaseUtility.GetAllSites().Cast<SiteModel>().Single(s => s.Id == stored.SiteId).Label, stored.SerialNumber, stored.Variant, stored.NoOfLoops));
            Assert.Equal((3, 3), (stored.EventLogSize, stored.EventLogPosition));
            // GetLoopsByPanelId returns base models, so they are cast to LoopModel before loop 1
            // is picked.
            var loop = ((List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", stored.Id)).Cast<LoopModel>().Single(l => l.LoopNumber == 1);
            var detectors = (List<DetectorsModel>)DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "GetDetectorsByLoopId", loop.Id);
            // NUL characters at the end of the descriptions read back are trimmed. Sorting makes
            // the comparison ignore the order in which the rows were stored.
            Assert.Equal(new[] { "Entrance smoke", "Kitchen heat", "Stairwell smoke" }, detectors.Select(d => d.Description.TrimEnd('\0')).OrderBy(d => d));
            // Only the first byte of each frame the Pluto panel received is checked.
            Assert.DoesNotContain(phone.Pluto.Requests, r => r[0] == 0x50);
        }

        [Fact]
        public void PlutoConnectsThroughItsSession()
        {
            using var phone = new TestPhone();
            var panel = PlutoPanelAtHome(phone, out var home);
            // Connecting from the menu of a saved panel is the path under test here, unlike the
            // discovery from the home.
            ConnectPluto(home, panel, phone.Pluto);
            Assert.True(phone.Pluto.Authenticated);
            // The toast must match exactly, including its trailing exclamation marks.
            Assert.Contains("Encrypted Connection Done!!!", AndroidHost.Toasts);
            // Connecting wrote the panel's serial number into the Pluto database.
            Assert.Equal("100200300", StoredPluto(panel).SerialNumber);
        }

        [Fact]
        public void PlutoDateAndTimeAreSynced()
        {
            using var phone = new TestPhone();
            var panel = PlutoPanelAtHome(phone, out var home);
            ConnectPluto(home, panel, phone.Pluto);
            Menu(home, panel, "Sync Date/Time");
            // The job is done when the success toast appears.
            Assert.True(AndroidHost.RunUntil(() => Toasted("Date and time set successfully"), TestPhone.Timeout));
            // Duration makes the difference positive, so the panel clock may be up to one minute
            // ahead of or behind the phone.
            Assert.InRange((phone.Pluto.Clock - DateTime.Now).Duration().TotalMinutes, 0, 1);
            // ClockSet being set shows a set command reached the panel, rather than the panel
            // clock just happening to be close.
            Assert.NotNull(phone.Pluto.ClockSet);
        }

        [Fact]
        public void PlutoConfigurationIsSent()
        {
            using var phone = new TestPhone();
            var panel = PlutoPanelAtHome(phone, out var home);
            ConnectPluto(home, panel, phone.Pluto);
            Menu(home, panel, "Send to Panel/Read from Panel");
            // The menu entry opens the send/read choice, and this line picks the send.
            home.SendConfigurationCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => Toasted("Configuration sent successfully"), TestPhone.Timeout));
            var agent = new CommonCommissioningProfileAgent();
            var sent = new PanelModel();
            // The bytes the panel received are parsed with the same agent path the helper used, so
            // the test compares model fields and not raw bytes.
            agent.LoadModelsListFromStruct(agent.ConvertByteArrayToImpexFileStruct(phone.Pluto.ConfigurationFile), sent);
            Assert.Equal("North wing", sent.Label.TrimEnd('\0'));
            // The detectors are compared in the order the model holds them, with no trimming.
            Assert.Equal(new[] { "Office smoke", "Kitchen heat" }, sent.Loops[0].Detectors.Select(d => d.Description));
        }

        /// <summary>
        /// What was sent comes back: after a send the offline copy loses a detector, and the read
        /// replaces it with the panel's.
        /// </summary>
        [Fact]
        public void PlutoConfigurationIsRead()
        {
            using var phone = new TestPhone();
            var panel = PlutoPanelAtHome(phone, out var home);
            ConnectPluto(home, panel, phone.Pluto);
            Menu(home, panel, "Send to Panel/Read from Panel");
            home.SendConfigurationCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => Toasted("Configuration sent successfully"), TestPhone.Timeout));
            // The send above is what put the configuration on the panel; only after it is the
            // offline copy changed.
            var loop = ((List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", panel.PanelPlutoModel.Id)).Cast<LoopModel>().Single(l => l.LoopNumber == 1);
            var detectors = (List<DetectorsModel>)DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "GetDetectorsByLoopId", loop.Id);
            // Deleting "Kitchen heat" from the database leaves the offline copy one detector short
            // of the panel.
            DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), BaseDataAccess.DELETE, detectors.Single(d => d.Description.TrimEnd('\0') == "Kitchen heat"));

            Menu(home, panel, "Send to Panel/Read from Panel");
            home.ReceiveConfigurationCommand.Execute(null);
            // REPLACE is chosen in the warning, so the read overwrites the offline copy.
            Answer("Warning", "REPLACE");
            // The read is done once its toast has shown and the read option is hidden.
            Assert.True(AndroidHost.RunUntil(() => Toasted("Receiving Commissioning Profile was successful") && !home.ReadVisible, TestPhone.Timeout));
            // The panel is looked up through home.MoreInfoPanel, the panel whose menu was opened
            // last. Its loops are then found by read.Id.
            var read = StoredPluto(home.MoreInfoPanel);
            Assert.Equal("North wing", read.Label);
            loop = ((List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", read.Id)).Cast<LoopModel>().Single(l => l.LoopNumber == 1);
            detectors = (List<DetectorsModel>)DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "GetDetectorsByLoopId", loop.Id);
            // "Kitchen heat" is back, and no detector is duplicated.
            Assert.Equal(new[] { "Kitchen heat", "Office smoke" }, detectors.Select(d => d.Description.TrimEnd('\0')).OrderBy(d => d));
        }

        [Fact]
        public void PlutoEventLogIsRetrieved()
        {
            using var phone = new TestPhone();
            var panel = PlutoPanelAtHome(phone, out var home);
            ConnectPluto(home, panel, phone.Pluto);
            // Selecting the connected panel opens its details page.
            home.ItemSelectedCommand.Execute(panel);
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is PlutoPanelDetailsPage, TestPhone.Timeout));
            var details = (PlutoPanelDetailsPageViewModel)TestPhone.Current.BindingContext;
            // The page has to finish loading its panel details before retrieving events.
            Assert.True(AndroidHost.RunUntil(() => details.PanelDetails != null && !details.IsLoadingText, TestPhone.Timeout));
            details.RetieveEventsCommand.Execute(null);
            // The list must hold as many entries as the panel has events.
            Assert.True(AndroidHost.RunUntil(() => details.ListOfEventLogs.Count == phone.Pluto.Events.Count, TestPhone.Timeout));
            var stored = (List<PlutoEventDetails>)DataPersistence.PersistenceInstance.PerformOperation<PlutoEventDetailsDataAccess>(typeof(PlutoEventDetailsDataAccess), "GetEventsByPanelId", panel.PanelPlutoModel.Id);
            // Stored rows are sorted by time, so the panel's events must be listed in rising time
            // order for the comparison to pass.
            Assert.Equal(phone.Pluto.Events.Select(e => e.Time), stored.Select(e => e.time_date).OrderBy(t => t));
            // The one stored event in zone 2 must keep the address the panel gave it.
            Assert.Equal(5, stored.Single(e => e.Zone == 2).address);
        }
        /// <summary>
        /// A GET on the Hydra database by the panel's Hydra Id.
        /// </summary>
        static HydraPanelModel StoredHydra(PanelSiteViewModel panel) =>
            (HydraPanelModel)DataPersistence.HydraPersistenceInstance.PerformOperation<HydraPanelModel>(typeof(PanelAccess), BaseDataAccess.GET, panel.PanelHydraModel.Id);

        /// <summary>
        /// All zones stored for the panel, cast from base models.
        /// </summary>
        static List<ZoneDetailsModel> StoredZones(PanelSiteViewModel panel) =>
            ((List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneDetailsModel>(typeof(ZoneAccess), "GetZonesforPanel", panel.PanelHydraModel.Id)).Cast<ZoneDetailsModel>().ToList();

        /// <summary>
        /// The menu's send: the capabilities check, the two prompts the panel's answer raises for
        /// a new panel (its language and its loops in use differ), then the send itself.
        /// </summary>
        static void SendHydra(HomeProjectPanelViewModel home, PanelSiteViewModel panel)
        {
            Menu(home, panel, "Send to Panel/Read from Panel");
            home.SendConfigurationCommand.Execute(null);
            // Each Answer waits for its own dialog, so the prompts must come in this order. A
            // prompt that doesn't appear fails its wait.
            Answer("Language Mismatch", "CONTINUE");
            Answer("Loops Mismatch", "CONTINUE");
            // The success dialog closes the send, so callers can inspect the panel as soon as this
            // returns.
            Answer("Success", "OK");
        }

        /// <summary>
        /// A new user adds the Hydra panel the home finds: the page's "Create new panel" names a
        /// new project, the panel made is chosen and connected with the level-3 code, and "Do it
        /// later" opens the project's panel list over the home, where the panel's menu opens; Back
        /// returns to the home, which shows the panel connected.
        /// </summary>
        [Fact]
        public void HydraPanelFoundFromTheHomeIsAdded()
        {
            using var phone = new TestPhone();
            var home = phone.StartAtHome();
            home.ConnectPanelCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => home.Devices.Count == 2, TestPhone.Timeout));
            // The Hydra device is picked by address out of the two that are listed.
            home.DeviceItemSelectedCommand.Execute(home.Devices.Single(d => d.Address == phone.Hydra.Address));
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is NewConnectionPanelFound2, TestPhone.Timeout));
            var found = (NewConnectionPanelFound2ViewModel)TestPhone.Current.BindingContext;
            // For a Hydra panel this opens CreateNewPanelPage, where the Pluto path read the panel
            // straight in.
            found.CreatePanelCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is CreateNewPanelPage, TestPhone.Timeout));
            var create = TestPhone.Current.BindingContext;
            foreach (var (name, value) in new[] { ("SiteName", "Depot"), ("PanelName", "Hall panel"), ("PanelLocation", "Ground floor") })
                create.GetType().GetProperty(name).SetValue(create, value);
            Command(create, "SelectLoopCommand").Execute("02");
            Command(create, "CreatePanelCommand").Execute(null);
            // Creating the panel returns to the found page, whose connect button is now enabled.
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is NewConnectionPanelFound2 && found.IsConnectEnabled, TestPhone.Timeout));
            // Connect shows the code entry; the code is set and then submitted, in the same order
            // as ConnectHydra.
            found.ConnectCommand.Execute(null);
            found.PassCodeChar = "9898";
            found.ConnectToPanelCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => found.PanelConnectedVisible, TestPhone.Timeout));
            // DoitLater is pressed only after the panel shows as connected.
            found.DoitLaterCommand.Execute(null);
            // The count of 2 means the list page sits directly on top of the home.
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is ListOfPanelsPage && TestPhone.Current.Navigation.NavigationStack.Count == 2, TestPhone.Timeout));
            Assert.IsType<HomeProjectPanel>(TestPhone.Current.Navigation.NavigationStack[0]);
            var list = TestPhone.Current.BindingContext;
            // The property is read again on each call, so every call sees the list that is current
            // at that moment.
            System.Collections.Generic.IList<PanelSiteViewModel> panels() => (System.Collections.Generic.IList<PanelSiteViewModel>)list.GetType().GetProperty("ListofPanelsForSelectedJobsite").GetValue(list);
            Assert.True(AndroidHost.RunUntil(() => panels()?.Count == 1, TestPhone.Timeout));
            // As in Menu, the cells are made so the "..." command can open its popup.
            Elements(TestPhone.Current).OfType<Xamarin.Forms.ListView>().First(l => l.ItemsSource == panels()).TemplatedItems.ToList();
            int menus = AndroidHost.PopupMenus.Count;
            Command(list, "MoreInfoPanelCommand").Execute(panels()[0]);
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.PopupMenus.Count > menus, TestPhone.Timeout));
            // The popup is closed without choosing anything, because the test only checks that it
            // opens.
            AndroidHost.PopupMenus.Last().Dismiss();
            // Back closes the list page and returns to the home, which the next wait expects.
            AndroidHost.PressBack();
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HomeProjectPanel && home.ListofPanelsGroupedJobsite.Count == 1 && home.ListofPanelsGroupedJobsite[0][0].IsPanelConnected, TestPhone.Timeout));
            // The job site is the name typed on the create page, and the serial number was stored
            // on connecting.
            Assert.Equal(("Depot", "123456"), (home.ListofPanelsGroupedJobsite[0][0].JobSiteName, StoredHydra(home.ListofPanelsGroupedJobsite[0][0]).SerialNumber));
        }

        [Fact]
        public void HydraConnectsWithItsLevel3Code()
        {
            using var phone = new TestPhone();
            var panel = HydraPanelAtHome(phone, out var home);
            ConnectHydra(home, panel, phone.Hydra);
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
            // The panel received the code as the number 9898, and the app kept it as the text
            // "9898".
            Assert.Equal(9898, phone.Hydra.LoginCode);
            Assert.Equal("9898", panel.Level3AccessCode);
            Assert.Equal("123456", StoredHydra(panel).SerialNumber);
        }

        [Fact]
        public void HydraRefusesAWrongLevel3Code()
        {
            using var phone = new TestPhone();
            var panel = HydraPanelAtHome(phone, out var home);
            ConnectHydra(home, panel, phone.Hydra, "1234");
            // The refusal is reported with this exact toast.
            Assert.True(AndroidHost.RunUntil(() => Toasted("Level 3 access was refused"), TestPhone.Timeout));
            Assert.Equal(1234, phone.Hydra.LoginCode);
            // The panel got the wrong code and granted no access, so the panel is not shown as
            // connected.
            Assert.False(phone.Hydra.AccessGranted);
            Assert.False(panel.IsPanelConnected);
        }

        [Fact]
        public void HydraDateAndTimeAreSynced()
        {
            using var phone = new TestPhone();
            var panel = HydraPanelAtHome(phone, out var home);
            ConnectHydra(home, panel, phone.Hydra);
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
            Menu(home, panel, "Sync Date/Time");
            Assert.True(AndroidHost.RunUntil(() => Toasted("Date and time set successfully"), TestPhone.Timeout));
            // This checks that a set command reached the Hydra panel, and then that its clock is
            // within one minute of the phone's.
            Assert.NotNull(phone.Hydra.ClockSet);
            Assert.InRange((phone.Hydra.Clock - DateTime.Now).Duration().TotalMinutes, 0, 1);
        }

        [Fact]
        public void HydraConfigurationIsSent()
        {
            using var phone = new TestPhone();
            var panel = HydraPanelAtHome(phone, out var home);
            ConnectHydra(home, panel, phone.Hydra);
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
            SendHydra(home, panel);
            var zone = StoredZones(panel).First(z => z.ZoneNumber == 1);
            // The expected bytes are a 1 followed by the UTF-8 bytes of zone 1's description. Only
            // that many bytes of the panel's record are compared; a six-letter description
            // compares seven bytes. Take counts the description's characters, which equals its
            // UTF-8 bytes only for single-byte text.
            Assert.Equal(new byte[] { 1 }.Concat(System.Text.Encoding.UTF8.GetBytes(zone.ZoneDescription)), phone.Hydra.Stored(0x56, 1).Take(1 + zone.ZoneDescription.Length));
        }

        /// <summary>
        /// What was sent comes back: a zone renamed offline after the send gets the panel's name
        /// again, the loop's unused addresses bring no devices, and a daily detection timer is
        /// read as daily.
        /// </summary>
        [Fact]
        public void HydraConfigurationIsRead()
        {
            using var phone = new TestPhone();
            var panel = HydraPanelAtHome(phone, out var home);
            // A daily timer from 8 to 20 hours is saved before connecting, so it is part of what
            // the send puts on the panel.
            DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerDetailsModel>(typeof(DetectionTimerAccessModel), BaseDataAccess.SAVE,
                new DetectionTimerDetailsModel { GeneralOptionsID = StoredHydra(panel).GeneralOptionsID, Repeatmode = RepeatMode.Daily, StartTime = TimeSpan.FromHours(8), EndTime = TimeSpan.FromHours(20) });
            ConnectHydra(home, panel, phone.Hydra);
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
            SendHydra(home, panel);
            var zone = StoredZones(panel).First(z => z.ZoneNumber == 1);
            // The sent name is kept before the offline rename, so the read can be checked against
            // it.
            string sent = zone.ZoneDescription;
            zone.ZoneDescription = "Renamed offline";
            DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneDetailsModel>(typeof(ZoneAccess), BaseDataAccess.UPDATE, zone);

            Menu(home, panel, "Send to Panel/Read from Panel");
            home.ReceiveConfigurationCommand.Execute(null);
            // The read ends at a success dialog whose message starts with "Reading". This wait
            // allows three minutes instead of TestPhone.Timeout.
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.Dialogs.Any(d => d.Title == "Success" && d.Message.StartsWith("Reading")), TimeSpan.FromMinutes(3)));
            Assert.Equal(sent, StoredZones(panel).Single(z => z.ZoneNumber == 1).ZoneDescription);
            // No loop of the panel has any device after the read.
            Assert.Empty(DatabaseUtilityDevices(panel));
            var timers = ((List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerDetailsModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", StoredHydra(panel).GeneralOptionsID)).Cast<DetectionTimerDetailsModel>();
            // Exactly one timer is stored, and it is still daily starting at 8 hours.
            Assert.Equal((RepeatMode.Daily, TimeSpan.FromHours(8)), timers.Select(t => (t.Repeatmode, t.StartTime)).Single());
        }

        /// <summary>
        /// A panel name and location of 120 letters each go to the panel whole.
        /// </summary>
        [Fact]
        public void HydraConfigurationWithLongPanelTextsIsSent()
        {
            using var phone = new TestPhone();
            // Both texts are 120 characters long and are typed on the create page.
            string name = new string('N', 120), location = new string('L', 120);
            var panel = HydraPanelAtHome(phone, out var home, name, location);
            ConnectHydra(home, panel, phone.Hydra);
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
            SendHydra(home, panel);
            // The block the panel stored is parsed with four bytes put in front of it, and the
            // names are then read from the parsed model.
            var sent = new GeneralOptionsDataModel(new byte[4].Concat(phone.Hydra.Stored(0x54)).ToArray());
            Assert.Equal((name, location), (sent.SiteName, sent.Location));
        }

        /// <summary>
        /// A panel of protocol 6.0 connects, and the options that protocol 5.7 added reach it.
        /// </summary>
        [Fact]
        public void HydraOfANewerProtocolConnectsAndGetsTheNewerOptions()
        {
            using var phone = new TestPhone();
            (phone.Hydra.MajorProtocol, phone.Hydra.MinorProtocol) = (6, 0);
            var panel = HydraPanelAtHome(phone, out var home);
            var options = (GeneralOptionsDataModel)HydraCrossPlatform.Utils.DatabaseUtility.GetPanelGeneralSettings(StoredHydra(panel).GeneralOptionsID);
            // An InhibitTimeout of 7 is saved, so it can be found in what is sent.
            options.InhibitTimeout = 7;
            DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.UPDATE, options);
            ConnectHydra(home, panel, phone.Hydra);
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
            SendHydra(home, panel);
            var sent = phone.Hydra.Stored(0x54);
            // The fifth byte from the end must hold 7; in a block of n bytes that is index n - 5.
            Assert.Equal(7, sent[sent.Length - 5]);
        }

        /// <summary>
        /// Returns null when the panel is not stored. Otherwise it returns the devices of every
        /// loop of the panel, all in one list.
        /// </summary>
        static List<BaseDataModel> DatabaseUtilityDevices(PanelSiteViewModel panel) =>
            StoredHydra(panel) == null ? null : HydraCrossPlatform.Utils.DatabaseUtility.GetListOfLoops(panel.PanelHydraModel.Id).SelectMany(l => HydraCrossPlatform.Utils.DatabaseUtility.GetListOfDevices(l.Id)).ToList();

        [Fact]
        public void HydraEventLogIsRetrieved()
        {
            using var phone = new TestPhone();
            var panel = HydraPanelAtHome(phone, out var home);
            ConnectHydra(home, panel, phone.Hydra);
            Assert.True(AndroidHost.RunUntil(() => panel.IsPanelConnected && !home.IsBusy, TestPhone.Timeout));
            // Selecting the connected panel opens the Hydra details page.
            home.ItemSelectedCommand.Execute(panel);
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is PanelDetailsPage, TestPhone.Timeout));
            var details = (PanelDetailsPageViewModel)TestPhone.Current.BindingContext;
            // The page must finish loading before events are retrieved.
            Assert.True(AndroidHost.RunUntil(() => details.PanelDetails != null && !details.IsBusy, TestPhone.Timeout));
            details.RetieveEventsCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => details.ListOfEventLogs.Count == phone.Hydra.Events.Count, TestPhone.Timeout));
            // At least one event's date must be shown as day, short month name and year.
            Assert.Contains(details.ListOfEventLogs, e => e.EventDate == "9 Mar 2024");
        }
    }
}
