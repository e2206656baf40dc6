/*
 * Drives the app's offline Pluto panel pages on a hosted Android phone and checks what they write
 * to the database. SmartXenPanel builds a panel model, ReadPanel sends it through the
 * commissioning agent's byte format and saves it through the home view model, Home restarts the
 * app and waits for the panel list, and OpenPanel taps the panel open on its devices tab. Commands
 * run through OnMain, which posts them to the main looper and pumps until they have run; Shown,
 * Until, Answer and Menu wait on TestPhone.Current and the host's dialogs and menus. Results are
 * read straight from the shared DataPersistence instance through data-access operations named by
 * string, so each check sees stored rows rather than view-model state. Panels have to be read
 * before Home restarts the app, and each page helper expects the phone to already show the page it
 * acts on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using Xunit;
using XF = Xamarin.Forms;

namespace Hydra.Tests
{
    /// <summary>
    /// The offline jobs on a Pluto panel (its page and tabs, devices, zones, programmable zones,
    /// onboard points, relay card, fan control, logic zones, deleting it), each started where the
    /// app starts it, on a SmartXEN panel read in as the app saves a read panel.
    /// </summary>
    [Collection("Android host")]
    public class PlutoJobsTests
    {
        /// <summary>
        /// The persistence singleton that every query helper below goes through; it is fetched
        /// again on each access, and the checks use it to read rows back without any view model in
        /// between.
        /// </summary>
        static DataPersistence Store => DataPersistence.PersistenceInstance;

        /// <summary>
        /// A SmartXEN panel with two loops: three detectors and six modules (a sounder, a relay,
        /// two control modules and two monitor modules) on loop 1, a call point on loop 2, zones 1
        /// and 2 in use, its onboard points and relay card outputs.
        /// </summary>
        static PanelModel SmartXenPanel(string label)
        {
            // Two loops and a site label; all of the panels this class reads share the "Warehouse"
            // site, which is why two read panels end up grouped under one project on the home.
            var panel = new PanelModel { Label = label, NoOfLoops = 2, Variant = PanelVariant.SmartXEN, NextServiceDate = new DateTime(2030, 1, 2), Site = new SiteModel { Label = "Warehouse" } };
            // All 160 zones are built so that list index z-1 holds zone z; Zones[0] is zone 1
            // ("Office") and Zones[1] is zone 2 ("Stairwell"). Only those two are marked
            // available, so the app's zone lists start with exactly two entries and the next free
            // zone number is 3.
            panel.Zones = Enumerable.Range(1, 160).Select(z => new ZoneModel { ZoneNumber = z, ZoneDescription = z == 1 ? "Office" : z == 2 ? "Stairwell" : "Zone " + z, IsAvailable = z <= 2 }).ToList();
            var loop1 = new LoopModel { LoopNumber = 1 };
            // The last tuple item is an index into panel.Zones, not a zone number: 0 puts a
            // detector in zone 1 and 1 puts it in zone 2. Only "Kitchen heat" at address 2 lands
            // in zone 2, which is why later checks expect that address to be missing from zone 2's
            // add-more list.
            foreach (var (address, type, text, zone) in new[] { ("1", DeviceType.Optical_Smoke, "Office smoke", 0), ("2", DeviceType.Heat_Sensor, "Kitchen heat", 1), ("3", DeviceType.Optical_Smoke, "Store smoke", 0) })
                loop1.Detectors.Add(new DetectorsModel { DeviceAddress = address, DeviceTypeId = type, Description = text, ZoneDetails = panel.Zones[zone], Action = DeviceAction.Fire });
            // All six modules are put in zone 1. The four output modules (addresses 161–164) are
            // what the programmable zones tab lists as its 4 rows, and with the three detectors
            // they make the 9 rows of loop 1. Zone 1's count is 2 detectors plus 6 modules, or "8
            // Devices".
            foreach (var (address, type, text, category) in new[] { ("161", DeviceType.Sounder, "Hall sounder", ModuleCategory.Output_Modules), ("162", DeviceType.Relay, "Door relay", ModuleCategory.Output_Modules), ("163", DeviceType.CTRL, "Fan start", ModuleCategory.Output_Modules), ("164", DeviceType.CTRL, "Fan stop", ModuleCategory.Output_Modules), ("165", DeviceType.MON, "Fan status", ModuleCategory.Input_Modules), ("166", DeviceType.MON, "Fan fault", ModuleCategory.Input_Modules) })
                loop1.Modules.Add(new ModulesModel { DeviceAddress = address, DeviceTypeId = type, Description = text, ZoneDetails = panel.Zones[0], ModulesCategory = category });
            var loop2 = new LoopModel { LoopNumber = 2 };
            // Loop 2's single device, in zone 2, which makes zone 2's count "2 Devices" along with
            // the heat detector. It is created as a detector here, but the quick-label check later
            // reads it from the stored modules by its CallPoint type, and the change-zone check
            // counts only 3 zone-2 detectors, so after the read-in it is stored as a module.
            loop2.Detectors.Add(new DetectorsModel { DeviceAddress = "1", DeviceTypeId = DeviceType.CallPoint, Description = "Exit MCP", ZoneDetails = panel.Zones[1], Action = DeviceAction.Fire });
            panel.Loops.Add(loop1);
            panel.Loops.Add(loop2);
            // Three onboard inputs, all on zone 1 with the Fire action; the onboard I/O section
            // therefore lists three inputs.
            foreach (var input in new[] { OnBoardInput.KeySwitch, OnBoardInput.MonitoredInput1, OnBoardInput.MonitoredInput2 })
                panel.OnBoardInput.Add(new OnboardInputModel { OnboardInputTypeId = input, ZoneNumber = 1, Action = OnboardIOAction.Fire });
            // Three onboard outputs, each mapped ON to zone 1; the logic zone output page expects
            // these same three onboard entries.
            foreach (var output in new[] { OnBoardOutput.Sounder1, OnBoardOutput.Sounder2, OnBoardOutput.ProgRelay })
                panel.OnBoardOutput.Add(new OnboardOutputModel { OnboardOutputTypeId = output, OnBoardIOProgZones = { new ProgZoneMapModel { Zone = panel.Zones[0], ProgZonesType = ProgZoneType.ON } } });
            // Two relay cards, each with an ON mapping to zone 1; the relay outputs page later
            // waits for exactly these two.
            foreach (var card in new[] { RelayCard.ARE, RelayCard.Relay8 })
                panel.RelayModels.Add(new RelayModel { RelayCardType = card, Label = card.ToString(), RelayProgZones = { new ProgZoneMapModel { Zone = panel.Zones[0], ProgZonesType = ProgZoneType.ON } } });
            return panel;
        }

        /// <summary>
        /// The panel's configuration as the panel sends it, read in and saved as the app saves a
        /// read panel.
        /// </summary>
        static void ReadPanel(HomeProjectPanelViewModel home, string label, Action<PanelModel> change = null)
        {
            // The sent panel is encoded into the panel's configuration struct, turned into bytes,
            // parsed back and loaded into an empty model, so what gets saved is only what survives
            // that format and not the in-memory model built above.
            var agent = new CommonCommissioningProfileAgent();
            var read = new PanelModel();
            var sent = SmartXenPanel(label);
            // The optional change is applied before encoding, so tweaks such as clearing zones go
            // through the same conversion as the rest of the panel.
            change?.Invoke(sent);
            agent.LoadModelsListFromStruct(agent.ConvertByteArrayToImpexFileStruct(agent.FillCommStructWithPanelData(sent)), read);
            // Wait blocks until the save finishes, so the rows exist before the caller restarts
            // the app or queries the store.
            home.LoadPanelDatafromConfigfile(read, true).Wait();
        }

        /// <summary>
        /// Starts the app again (a new process, as after the panel was read) and returns the home
        /// once it lists the panels.
        /// </summary>
        static HomeProjectPanelViewModel Home(TestPhone phone, int panels)
        {
            // A fresh start of the app; the home view model is taken from whatever page the phone
            // shows after it.
            phone.Start();
            var home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
            // Waits until the grouped panel list holds the expected total across all project
            // groups, so reads made before the restart are visible before any tap.
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.Sum(g => g.Count) == panels, TestPhone.Timeout));
            // The view models the start makes only to warm the locator up are gone by the time a
            // user acts, and with them their subscriptions to the pages' messages.
            GC.Collect();
            // Lets the finalizers of the collected view models run before the test acts, so their
            // message handlers cannot fire on a later page.
            GC.WaitForPendingFinalizers();
            return home;
        }

        /// <summary>
        /// The panel read in and opened from the home's list, on its devices tab.
        /// </summary>
        static PlutoPanelDetailsPageViewModel OpenPanel(TestPhone phone, Action<PanelModel> change = null, bool readAnotherFirst = false)
        {
            // Panels are read while the first process is on the home, and the app is then
            // restarted by Home so it loads them as saved rows.
            var start = phone.StartAtHome();
            // The extra panel goes to a different site and is stored first, so North wing's zone
            // rows get ids that differ from their zone numbers; this is how checks tell zone ids
            // and zone numbers apart.
            if (readAnotherFirst)
                ReadPanel(start, "South wing", other => other.Site = new SiteModel { Label = "Depot" });
            ReadPanel(start, "North wing", change);
            // One panel, or two when another was read first.
            var home = Home(phone, readAnotherFirst ? 2 : 1);
            // The row is picked by a label prefix, so it still matches if the stored label carries
            // trailing characters such as the NULs that Text strips.
            OnMain(() => home.ItemSelectedCommand.Execute(home.ListofPanelsGroupedJobsite.SelectMany(g => g).First(p => p.PanelPlutoModel.Label.StartsWith("North wing"))));
            var panel = Shown<PlutoPanelDetailsPageViewModel>();
            // The page is ready once loading ends and both loop groups (Loop 1 and Loop 2) are
            // listed.
            Assert.True(AndroidHost.RunUntil(() => !panel.IsLoadingText && panel.ListOfViewDevices.Count == 2, TestPhone.Timeout));
            return panel;
        }

        /// <summary>
        /// Does what the user does on the phone's main thread, as a tap is handled, and lets it
        /// run.
        /// </summary>
        static void OnMain(Action action)
        {
            // The flag is set only after the action returns, so the wait below also covers the
            // action itself, not just the posting.
            bool done = false;
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => { action(); done = true; });
            // RunUntil pumps the host until the posted action has run or the timeout is hit, and
            // the assert fails the test on a timeout.
            Assert.True(AndroidHost.RunUntil(() => done, TestPhone.Timeout));
        }

        /// <summary>
        /// The view model of the page on screen once it is a T.
        /// </summary>
        static T Shown<T>() where T : ViewModelBase
        {
            // TestPhone.Current can be null during navigation, hence the null-conditional; the
            // failure message names the page shown instead.
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current?.BindingContext is T, TestPhone.Timeout), "shown: " + TestPhone.Current);
            return (T)TestPhone.Current.BindingContext;
        }

        /// <summary>
        /// A property or command of a view model the app keeps internal.
        /// </summary>
        static T Get<T>(object viewModel, string property) => (T)viewModel.GetType().GetProperty(property).GetValue(viewModel);

        /// <summary>
        /// Looks up an ICommand property by name through Get and runs it on the main thread with
        /// the given parameter, null if none.
        /// </summary>
        static void Do(object viewModel, string command, object parameter = null) => OnMain(() => Get<System.Windows.Input.ICommand>(viewModel, command).Execute(parameter));

        /// <summary>
        /// Fails the test if the condition is still false after TestPhone.Timeout.
        /// </summary>
        static void Until(Func<bool> condition) => Assert.True(AndroidHost.RunUntil(condition, TestPhone.Timeout));

        /// <summary>
        /// Answers the dialog whose title or message starts with text.
        /// </summary>
        static void Answer(string text, DialogButtonType button)
        {
            // A null title or message counts as empty, so the dialog matches on either field's
            // prefix.
            bool Shows(AlertDialog d) => (d.Title ?? "").StartsWith(text) || (d.Message ?? "").StartsWith(text);
            Until(() => AndroidHost.Dialogs.Any(Shows));
            // Takes the most recently shown matching dialog, so an earlier dialog with the same
            // text is not answered again.
            var dialog = AndroidHost.Dialogs.Last(Shows);
            OnMain(() => dialog.PerformClick(button));
        }

        /// <summary>
        /// Taps the popup menu's item with that title.
        /// </summary>
        static void Menu(string title)
        {
            Until(() => AndroidHost.PopupMenus.Any());
            var menu = AndroidHost.PopupMenus.Last();
            // Finds the item's index by its shown title; First throws when no item has that title,
            // which fails the test.
            var index = Enumerable.Range(0, menu.Menu.Size()).First(i => menu.Menu.GetItem(i).TitleFormatted.ToString() == title);
            OnMain(() => menu.PerformItemClick(index));
        }

        /// <summary>
        /// The row of the named list, as the phone's list makes it when it comes on screen.
        /// </summary>
        static XF.Cell Row(string list, int group, int index)
        {
            // The named list on the current page, seen through its templated items, so rows are
            // the cells the list itself created.
            var view = (XF.ITemplatedItemsView<XF.Cell>)TestPhone.Current.FindByName(list);
            // A negative group means an ungrouped list, where the index counts rows directly;
            // otherwise the index counts within that group.
            return group < 0 ? view.TemplatedItems[index] : view.TemplatedItems.GetGroup(group)[index];
        }

        /// <summary>
        /// Loop 1's group is opened from its header, as a tap on it does, and has loaded (the
        /// page counts selections again from none once its rows are in).
        /// </summary>
        static List<DeviceDetailsViewModel> Loop1(PlutoPanelDetailsPageViewModel panel)
        {
            // Executes the page's selection command with the group itself, which is how a header
            // tap opens it.
            OnMain(() => panel.ItemSelectedCommand.Execute(panel.ListOfViewDevices.First(g => g.Title == "Loop 1")));
            // 9 rows are 3 detectors plus 6 modules; the loading flag must also be off, because
            // the page resets its selection count once the rows are in.
            Until(() => panel.ListOfViewDevices.First(g => g.Title == "Loop 1").Count == 9 && !panel.IsLoadingText);
            // Returns a copy of the group's rows, so later changes to the group do not change this
            // list.
            return panel.ListOfViewDevices.First(g => g.Title == "Loop 1").ToList();
        }

        /// <summary>
        /// The stored id of the opened panel, which every store query below takes.
        /// </summary>
        static int PanelId(PlutoPanelDetailsPageViewModel panel) => panel.PanelDetails.PanelPlutoModel.Id;

        /// <summary>
        /// Only zones in use come back (adding zone 3 makes the list three long), ordered by
        /// number, so with zones 1 and 2 in use, index 1 is zone 2.
        /// </summary>
        static List<ZoneModel> Zones(int panelId) => ((List<BaseDataModel>)Store.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panelId)).Cast<ZoneModel>().OrderBy(z => z.ZoneNumber).ToList();

        /// <summary>
        /// Detectors are stored per loop, so this collects the panel's loops first and concatenates
        /// each loop's detectors.
        /// </summary>
        static List<DetectorsModel> Detectors(int panelId) => ((List<BaseDataModel>)Store.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", panelId)).SelectMany(l => (List<DetectorsModel>)Store.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "GetDetectorsByLoopId", l.Id)).ToList();

        /// <summary>
        /// Same walk as Detectors, but over each loop's modules.
        /// </summary>
        static List<ModulesModel> Modules(int panelId) => ((List<BaseDataModel>)Store.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", panelId)).SelectMany(l => (List<ModulesModel>)Store.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", l.Id)).ToList();

        /// <summary>
        /// The programmable zone mappings stored for one module id; an empty list means the module
        /// has none.
        /// </summary>
        static List<ProgZoneMapModel> ProgZones(int moduleId) => (List<ProgZoneMapModel>)Store.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", moduleId);

        /// <summary>
        /// Stored text can carry trailing NUL characters, which are cut here so it compares with
        /// plain strings; null stays null.
        /// </summary>
        static string Text(string stored) => stored?.TrimEnd('\0');

        /// <summary>
        /// The panel opens from the home on its devices, and its tabs show its zones,
        /// free output modules, onboard points and (none yet) logic zones; the SmartXEN panel
        /// offers relay card, fan control and logic zones.
        /// </summary>
        [Fact]
        public void APlutoPanelOpensOnItsDevicesAndItsTabsShowItsConfiguration()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            // Each group's title and subtitle: loop 1 shows its 9 devices, loop 2 its single call
            // point.
            Assert.Equal(new[] { "Loop 1|Devices : 9", "Loop 2|Devices : 1" }, panel.ListOfViewDevices.Select(g => g.Title + "|" + g.SubTitle));
            // The SmartXEN variant is what turns on the relay card, fan control and logic zone
            // sections.
            Assert.True(panel.IsRelayIOCardAvailable && panel.IsProgrammableGroupsAvailable && panel.IsLogicZonesAvailable);

            OnMain(() => panel.ZonesTabCommand.Execute(null));
            Until(() => panel.ListOfZones.Count == 2 && !panel.IsLoadingText);
            // Zone 1 has 2 detectors and 6 modules (8), zone 2 the heat detector and the call
            // point (2).
            Assert.Equal(new[] { "8 Devices", "2 Devices" }, panel.ListOfZones.Select(z => z.DeviceCountText));
            OnMain(() => panel.ProgZoneTabCommand.Execute(null));
            // Four output modules are listed: the sounder, the relay and the two CTRL modules; the
            // monitor modules are not.
            Until(() => panel.ListOfProgZonesDevices.Count == 4 && !panel.IsLoadingText);
            // Expands the onboard I/O section so its input and output lists are filled.
            OnMain(() => panel.IOModulesExpandCollapseCommand.Execute(null));
            Assert.Equal(3, panel.ListOfOnBoardInputDevices.Count);
            Assert.Equal(3, panel.ListOfOnBoardOutputDevices.Count);
            OnMain(() => panel.LogZoneTabCommand.Execute(null));
            Until(() => panel.IsLogZonePageVisible && !panel.IsLoadingText);
            // A freshly read panel has no logic zones.
            Assert.Empty(panel.LogicZonesList);
        }

        /// <summary>
        /// Edit: a device opens on CreateOrEditDevicePage, and its new label and zone are
        /// saved to PlutoDB and shown back on the panel.
        /// </summary>
        [Fact]
        public void ADeviceIsEditedAndItsLabelAndZoneSavedToPlutoDB()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            // Opens loop 1 first so its rows exist, then takes the office smoke detector at
            // address 1.
            var device = Loop1(panel).First(d => d.DetectorDeviceModel.DeviceAddress == "1");
            OnMain(() => panel.ItemSelectedCommand.Execute(device));
            var edit = Shown<CreateOrEditDevicePageViewModel>();
            // The edit page starts on the device's loop, address and label; the label is trimmed
            // because it comes back padded from storage.
            Assert.Equal(("Loop 1", 1, "Office smoke"), (edit.SelectedLoop, edit.SelectedDeviceAddress, Text(edit.DeviceLabel)));
            edit.DeviceLabel = "Reception";
            // Zone choices are display strings, so zone 2 is found by its "Zone 2" prefix.
            edit.AssignedZone = edit.DeviceZoneList.Single(z => z.StartsWith("Zone 2"));
            OnMain(() => edit.SaveDeviceCommand.Execute(null));
            // Waits for the save to return to the panel page before reading the store.
            Shown<PlutoPanelDetailsPageViewModel>();

            var stored = Detectors(PanelId(panel)).Single(d => d.Id == device.DetectorDeviceModel.Id);
            // The stored detector now has the new label and zone 2's id (index 1 of the ordered
            // zones).
            Assert.Equal(("Reception", Zones(PanelId(panel))[1].Id), (stored.Description, stored.ZoneId));
            // Waits on the list, since the panel refreshes its rows after the save.
            Until(() => panel.ListOfViewDevices[0].Any(d => d.DeviceDescription == "Reception" && d.FormattedZoneDescription.StartsWith("Zone 2")));
        }

        /// <summary>
        /// Add: a relay made on CreateOrEditDevicePage from the devices tab (loop 1, a
        /// free address, label, zone 2) is stored in PlutoDB as a module and listed under loop 1.
        /// </summary>
        [Fact]
        public void ADeviceIsAddedToLoop1AndStoredInPlutoDB()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            // Loop 1 is opened before Add, and the add page then starts on Loop 1.
            Loop1(panel);
            OnMain(() => panel.AddDevicesCommand.Execute(null));
            var add = Shown<CreateOrEditDevicePageViewModel>();
            // Detectors use addresses 1 to 3 on loop 1, so the first free address offered is 4.
            Assert.Equal(("Loop 1", 4), (add.SelectedLoop, add.DeviceAddressList.First()));
            // Type, address, label and zone are set in one post to the main thread, in the order
            // the page's pickers are used.
            OnMain(() => { add.SelectedType = "Relay"; add.SelectedDeviceAddress = 4; add.DeviceLabel = "Lift relay"; add.AssignedZone = add.DeviceZoneList.Single(z => z.StartsWith("Zone 2")); });
            OnMain(() => add.SaveDeviceCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();

            // A relay is an output device, so it is stored among the modules, not the detectors.
            var stored = Modules(PanelId(panel)).Single(m => m.DeviceAddress == "4");
            Assert.Equal((DeviceType.Relay, "Lift relay", Zones(PanelId(panel))[1].Id), (stored.DeviceTypeId, stored.Description, stored.ZoneId));
            // Loop 1 goes from 9 to 10 devices with the new relay listed.
            Until(() => panel.ListOfViewDevices[0].SubTitle == "Devices : 10" && panel.ListOfViewDevices[0].Any(d => d.DeviceDescription == "Lift relay"));
        }

        /// <summary>
        /// Change zone: two detectors are picked in the change-zone mode and given zone 2
        /// on SelectZonePage; PlutoDB holds their new zone.
        /// </summary>
        [Fact]
        public void TwoDevicesAreGivenAnotherZone()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            var devices = Loop1(panel).Where(d => d.DetectorDeviceModel.DeviceAddress == "1" || d.DetectorDeviceModel.DeviceAddress == "3").ToList();
            // "clear" resets the page's device selection so the count below starts from zero.
            OnMain(() => panel.SelectZoneHeaderCommand.Execute("clear"));
            // Selects the two optical detectors at addresses 1 and 3, both in zone 1.
            devices.ForEach(d => OnMain(() => panel.ItemSelectedCommand.Execute(d)));
            Assert.Equal(2, panel.SelectedDeviceCount);
            OnMain(() => panel.SelectZoneCommand.Execute("changezone"));
            var select = Shown<SelectZonePageViewModel>();
            // The zone picker lists only the zones in use, 1 and 2.
            Assert.Equal(new[] { 1, 2 }, select.ZoneDetailList.Select(z => z.Address));
            OnMain(() => select.ItemSelectedCommand.Execute(select.ZoneDetailList[1]));
            OnMain(() => select.DoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();

            int zone2 = Zones(PanelId(panel))[1].Id;
            // Zone 2 then holds the two moved detectors plus the heat detector at address 2 that
            // was already there: 2 + 1 = 3.
            Until(() => Detectors(PanelId(panel)).Count(d => d.ZoneId == zone2) == 3);
        }

        /// <summary>
        /// A zone made on SelectZonePage while changing zones (refused above 160) is kept in
        /// PlutoDB, and the picked device moves to it.
        /// </summary>
        [Fact]
        public void AZoneMadeWhileChangingZonesIsKeptInPlutoDB()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            var device = Loop1(panel).First(d => d.DetectorDeviceModel.DeviceAddress == "2");
            // Starts selection from none, then picks only the heat detector.
            OnMain(() => panel.SelectZoneHeaderCommand.Execute("clear"));
            OnMain(() => panel.ItemSelectedCommand.Execute(device));
            OnMain(() => panel.SelectZoneCommand.Execute("changezone"));
            var select = Shown<SelectZonePageViewModel>();
            OnMain(() => select.NewZoneCommand.Execute("newzone"));
            // The new-zone form proposes 3, the next number after zones 1 and 2.
            Assert.Equal("3", select.NewZoneNumber);
            // 170 is above the panel's 160 zones, so creating it brings up the invalid-zone dialog
            // answered below.
            select.NewZoneNumber = "170";
            select.NewZoneDescription = "Lift lobby";
            OnMain(() => select.CreateNewZoneCommand.Execute(null));
            Answer("Invalid Zone no.", DialogButtonType.Positive);
            // Zone 5 is accepted even though 3 and 4 are skipped.
            select.NewZoneNumber = "5";
            OnMain(() => select.CreateNewZoneCommand.Execute(null));
            // The zone is stored as soon as it is created, before Done is tapped.
            var zone5 = Zones(PanelId(panel)).Single(z => z.ZoneNumber == 5);
            Assert.Equal("Lift lobby", zone5.ZoneDescription);

            // The new zone appears in the picker and is chosen for the selected device.
            OnMain(() => select.ItemSelectedCommand.Execute(select.ZoneDetailList.Single(z => z.Address == 5)));
            OnMain(() => select.DoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            // Waits for the detector to carry zone 5's stored id, since the move is saved after
            // the page returns.
            Until(() => Detectors(PanelId(panel)).Single(d => d.Id == device.DetectorDeviceModel.Id).ZoneId == zone5.Id);
        }

        /// <summary>
        /// Delete: a detector and an output module are deleted after the confirmation;
        /// they and the module's programmable zones leave PlutoDB.
        /// </summary>
        [Fact]
        public void TwoDevicesAreDeletedWithTheModulesProgrammableZones()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            var loop = Loop1(panel);
            var detector = loop.First(d => d.DetectorDeviceModel.DeviceAddress == "2");
            // The relay at 162 was read in with an ON mapping to zone 1, so it has programmable
            // zone rows to lose.
            var module = loop.First(d => d.ModulesDeviceModel.DeviceAddress == "162");
            Assert.NotEmpty(ProgZones(module.ModulesDeviceModel.Id));
            OnMain(() => panel.SelectZoneHeaderCommand.Execute("clear"));
            OnMain(() => panel.ItemSelectedCommand.Execute(detector));
            OnMain(() => panel.ItemSelectedCommand.Execute(module));
            Assert.Equal(2, panel.SelectedDeviceCount);
            // Delete asks first; only the positive answer below removes the devices.
            OnMain(() => panel.DeleteDevicesCommand.Execute(null));
            Answer("Do you want to delete the selected devices?", DialogButtonType.Positive);

            // Loop 1 drops from 9 to 7; the group is looked up with FirstOrDefault because the
            // list is rebuilt while the delete runs.
            Until(() => panel.ListOfViewDevices.FirstOrDefault(g => g.Title == "Loop 1")?.SubTitle == "Devices : 7");
            Assert.DoesNotContain(Detectors(PanelId(panel)), d => d.Id == detector.DetectorDeviceModel.Id);
            Assert.DoesNotContain(Modules(PanelId(panel)), m => m.Id == module.ModulesDeviceModel.Id);
            // Deleting the module also removes its programmable zone mappings.
            Assert.Empty(ProgZones(module.ModulesDeviceModel.Id));
        }

        /// <summary>
        /// Quick label: devices of both loops are labelled on LabelDeviceView and the
        /// labels saved to PlutoDB as the view returns to the panel.
        /// </summary>
        [Fact]
        public void DevicesOfBothLoopsAreQuickLabelled()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.QuickLabelCommand.Execute(null));
            // The quick-label page is matched by view type because its view model is internal; it
            // is then driven by reflection.
            Until(() => TestPhone.Current is LabelDeviceView);
            var label = TestPhone.Current.BindingContext;
            // Reads the page's device list again on each call, since switching to loop 2 replaces
            // it.
            IList<DeviceDetailsViewModel> Shown() => Get<IList<DeviceDetailsViewModel>>(label, "DeviceviewModels");
            // The page opens on loop 1's 9 devices.
            Until(() => Shown().Count == 9);
            void Label(DeviceDetailsViewModel device, string text)
            {
                // Selects a device, types its label into the page's text property and closes the
                // editor, as a tap, typing and Close do.
                Do(label, "ItemSelectedCommand", device);
                label.GetType().GetProperty("SelectedDeviceLabelText").SetValue(label, text);
                Do(label, "CloseCommand");
            }
            Label(Shown().First(d => d.DeviceAddress == "162"), "Fire door");
            // Switches to loop 2, whose only device is the call point.
            Do(label, "Loop2Command");
            Label(Shown().Single(), "Rear exit");
            // Continue saves the labels and returns to the panel page.
            Do(label, "ContinueToNextPageCommand");
            Shown<PlutoPanelDetailsPageViewModel>();

            Assert.Equal("Fire door", Modules(PanelId(panel)).Single(m => m.DeviceAddress == "162").Description);
            // The call point's label is read from the stored modules by its type.
            Assert.Equal("Rear exit", Modules(PanelId(panel)).Single(m => m.DeviceTypeId == DeviceType.CallPoint).Description);
        }

        /// <summary>
        /// Filter: with "Label not assigned" applied on FilterDeviceListPage the panel
        /// lists only the device without a label.
        /// </summary>
        [Fact]
        public void TheDeviceListIsFilteredToDevicesWithoutALabel()
        {
            using var phone = new TestPhone();
            // The panel is read but the app is not restarted yet, so the store can be changed
            // before the page loads.
            ReadPanel(phone.StartAtHome(), "North wing");
            // Panel id 1 is used for the single panel read into this phone.
            var unlabelled = Detectors(1).Single(d => d.DeviceAddress == "3");
            // Blanks the label of the detector at address 3 directly in the store, so it is the
            // one device without a label.
            Store.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "UpdateDeviceLabel", "", unlabelled.Id);
            var home = Home(phone, 1);
            // The only project's only panel.
            OnMain(() => home.ItemSelectedCommand.Execute(home.ListofPanelsGroupedJobsite[0][0]));
            var panel = Shown<PlutoPanelDetailsPageViewModel>();
            Until(() => !panel.IsLoadingText && panel.ListOfViewDevices.Count == 2);

            OnMain(() => panel.FilterDevicesCommand.Execute(null));
            Until(() => TestPhone.Current is FilterDeviceListPage);
            var filter = TestPhone.Current.BindingContext;
            // Ticks the first config status entry, then applies the filter.
            Do(filter, "ByConfigStatusItemSelectedCommand", Get<System.Collections.IList>(filter, "ByConfigStatusFilterList")[0]);
            Do(filter, "ApplyFilterCommand");
            Shown<PlutoPanelDetailsPageViewModel>();
            // Only one device is left across both loops, and it is the blanked detector.
            Until(() => panel.ListOfViewDevices.Sum(g => g.Count) == 1);
            Assert.Equal(unlabelled.Id, panel.ListOfViewDevices.SelectMany(g => g).Single().DetectorDeviceModel.Id);
        }

        /// <summary>
        /// Filter by type: with Optical sensor and Relay ticked on FilterDeviceListPage the
        /// panel lists only the two optical detectors and the relay.
        /// </summary>
        [Fact]
        public void TheDeviceListIsFilteredByDeviceType()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.FilterDevicesCommand.Execute(null));
            Until(() => TestPhone.Current is FilterDeviceListPage);
            var filter = TestPhone.Current.BindingContext;
            // Ticks one input type and one output type; the two filters are combined.
            Do(filter, "ByInputDeviceItemSelectedCommand", Get<IEnumerable<InputDeviceFilter>>(filter, "ByInputDeviceTypeFilterList").Single(f => f.FilterText == "Optical sensor"));
            Do(filter, "ByOutputDeviceItemSelectedCommand", Get<IEnumerable<OutputDeviceFilter>>(filter, "ByOutputDeviceTypeFilterList").Single(f => f.FilterText == "Relay"));
            Do(filter, "ApplyFilterCommand");
            Shown<PlutoPanelDetailsPageViewModel>();
            Until(() => panel.ListOfViewDevices.Sum(g => g.Count) == 3);
            // The optical detectors are 1 and 3 and the relay is 162; sorting by length then text
            // gives 1, 3, 162.
            Assert.Equal(new[] { "1", "3", "162" }, panel.ListOfViewDevices.SelectMany(g => g).Select(d => d.DeviceAddress).OrderBy(a => a.Length).ThenBy(a => a));
        }

        /// <summary>
        /// Quick label: a device is labelled, "&gt;" moves to the next device of its loop,
        /// which is labelled and closed with Done; both labels are saved to PlutoDB.
        /// </summary>
        [Fact]
        public void QuickLabelMovesToTheNextDevice()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.QuickLabelCommand.Execute(null));
            Until(() => TestPhone.Current is LabelDeviceView);
            var label = TestPhone.Current.BindingContext;
            // The list is taken once and kept; it stays on loop 1 in this check.
            var devices = Get<IList<DeviceDetailsViewModel>>(label, "DeviceviewModels");
            Until(() => devices.Count == 9);
            Do(label, "ItemSelectedCommand", devices[0]);
            label.GetType().GetProperty("SelectedDeviceLabelText").SetValue(label, "Reception");
            // Next moves the editor to the following device of the loop, here address 2, after the
            // label typed for address 1.
            Do(label, "BtnNextCommand");
            // The editor now shows the heat detector's address and stored label, trimmed of
            // padding.
            Assert.Equal(("2", "Kitchen heat"), (Get<string>(label, "SelectedDeviceAddress"), Text(Get<string>(label, "SelectedDeviceLabelText"))));
            label.GetType().GetProperty("SelectedDeviceLabelText").SetValue(label, "Canteen");
            // Close ends editing of the second device before Continue saves both.
            Do(label, "CloseCommand");
            Do(label, "ContinueToNextPageCommand");
            Shown<PlutoPanelDetailsPageViewModel>();

            // Both detectors' stored labels are read back by id, in list order.
            Assert.Equal(new[] { "Reception", "Canteen" }, devices.Take(2).Select(d => Detectors(PanelId(panel)).Single(s => s.Id == d.DetectorDeviceModel.Id).Description));
        }

        /// <summary>
        /// Add devices: on zone 2's page two devices of zone 1 are added from
        /// AddMoreDevices; the zone is saved and PlutoDB holds them in zone 2.
        /// </summary>
        [Fact]
        public void DevicesAreAddedToAZone()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            // Loop 1's rows are loaded before the zones tab is opened.
            Loop1(panel);
            OnMain(() => panel.ZonesTabCommand.Execute(null));
            Until(() => panel.ListOfZones.Count == 2 && !panel.IsLoadingText);
            // Opens zone 2's page from the zone list.
            OnMain(() => panel.ZoneItemSelectedCommand.Execute(panel.ListOfZones[1]));
            var zone = Shown<AddZonePageViewModel>();
            OnMain(() => zone.AddMoreCommand.Execute(null));
            var add = Shown<AddMoreDevicesViewModel>();
            var offered = add.ListOfDevices.SelectMany(g => g).ToList();
            // The heat detector is already in zone 2, so it is not offered.
            Assert.DoesNotContain(offered, d => d.DeviceAddress == "2");
            foreach (var address in new[] { "1", "161" })
                OnMain(() => add.ItemSelectedCommand.Execute(offered.Single(d => d.DeviceAddress == address && d.LoopNumber == 1)));
            OnMain(() => add.AddDevicesCommand.Execute(null));
            Shown<AddZonePageViewModel>();
            // Zone 2's two devices plus the two added make 4 on its page before Done saves them.
            Assert.Equal(4, zone.DeviceList.Count);
            OnMain(() => zone.DoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();

            int zone2 = Zones(PanelId(panel))[1].Id;
            // The smoke detector and the sounder now carry zone 2's stored id.
            Assert.Equal(zone2, Detectors(PanelId(panel)).Single(d => d.DeviceAddress == "1" && d.LoopNumber == 1).ZoneId);
            Assert.Equal(zone2, Modules(PanelId(panel)).Single(m => m.DeviceAddress == "161").ZoneId);
        }

        /// <summary>
        /// A zone added on AddZonePage (refused first without a description) and a zone
        /// edited there are kept in PlutoDB, where the panel reads its zones.
        /// </summary>
        [Fact]
        public void AZoneIsAddedAndAnotherEdited()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.ZonesTabCommand.Execute(null));
            Until(() => panel.ListOfZones.Count == 2 && !panel.IsLoadingText);
            // On the zones tab, Add opens the page for a new zone rather than a new device.
            OnMain(() => panel.AddDevicesCommand.Execute(null));
            var add = Shown<AddZonePageViewModel>();
            // The next free zone number after 1 and 2.
            Assert.Equal(3, add.ZoneNumber);
            // Done with no description is refused with the dialog answered next, and the page
            // stays open.
            OnMain(() => add.DoneCommand.Execute(null));
            Answer("Enter zone description to proceed ahead.", DialogButtonType.Positive);
            add.ZoneDescription = "Plant room";
            OnMain(() => add.DoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            // The new zone is listed as a third zone.
            Until(() => panel.ListOfZones.Count == 3);

            OnMain(() => panel.ZoneItemSelectedCommand.Execute(panel.ListOfZones[1]));
            var edit = Shown<AddZonePageViewModel>();
            // Opening zone 2 fills the form with its number and trimmed description.
            Assert.Equal((2, "Stairwell"), (edit.ZoneNumber, Text(edit.ZoneDescription)));
            edit.ZoneDescription = "Main stairs";
            OnMain(() => edit.DoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();

            // Stored zones in number order: zone 1 kept, zone 2 renamed, zone 3 added.
            Assert.Equal(new[] { "Office", "Main stairs", "Plant room" }, Zones(PanelId(panel)).Select(z => Text(z.ZoneDescription)));
            // The list shows the zone as number and description joined by " | ".
            Until(() => panel.ListOfZones.Any(z => z.ZoneFullName == "Zone 2 | Main stairs"));
        }

        /// <summary>
        /// On a panel read with no zone in use, Add on the zones tab opens AddZonePage for
        /// zone 1.
        /// </summary>
        [Fact]
        public void TheFirstZoneIsAddedToAPanelWithoutZones()
        {
            using var phone = new TestPhone();
            // Clears every zone's in-use flag and every device before the panel is encoded, so it
            // is read with no zones in use.
            var panel = OpenPanel(phone, sent => { sent.Zones.ForEach(z => z.IsAvailable = false); sent.Loops.ForEach(l => { l.Detectors.Clear(); l.Modules.Clear(); }); });
            OnMain(() => panel.ZonesTabCommand.Execute(null));
            // Waits for the zones tab to report none.
            Until(() => panel.ZoneListcount == "0 zones" && !panel.IsLoadingText);
            OnMain(() => panel.AddDevicesCommand.Execute(null));
            // With no zone in use, Add proposes zone 1.
            Assert.Equal(1, Shown<AddZonePageViewModel>().ZoneNumber);
        }

        /// <summary>
        /// An existing zone opens on AddZonePage listing its detector and module, each
        /// with its loop's name, and counts them as the zone list does.
        /// </summary>
        [Fact]
        public void AZonesPageListsItsDevicesWithTheirLoops()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.ZonesTabCommand.Execute(null));
            Until(() => panel.ListOfZones.Count == 2 && !panel.IsLoadingText);
            OnMain(() => panel.ZoneItemSelectedCommand.Execute(panel.ListOfZones[1]));
            var zone = Shown<AddZonePageViewModel>();
            // On this page each row's zone-description field holds the device's loop name: the
            // heat detector at 2 on loop 1 and the call point at 1 on loop 2.
            Assert.Equal(new[] { "2 Loop 1", "1 Loop 2" }, zone.DeviceList.Select(d => d.DeviceAddress + " " + d.FormattedZoneDescription));
            // The page's count text must match the zone list's count for the same zone.
            Assert.Equal(panel.ListOfZones[1].DeviceCountText, zone.DeviceCount);
        }

        /// <summary>
        /// A module's programmable zones are set on AssignProgZonesToModulesView (zone 1
        /// pulsed, zone 2 off), copied from it and pasted onto another module.
        /// </summary>
        [Fact]
        public void ProgrammableZonesAreAssignedCopiedAndPasted()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.ProgZoneTabCommand.Execute(null));
            // Waits for the zone list as well as the four modules before opening a module.
            Until(() => panel.ListOfProgZonesDevices.Count == 4 && panel.ListOfZones.Count == 2 && !panel.IsLoadingText);
            var sounder = panel.ListOfProgZonesDevices.Single(m => m.ModulesDeviceModel.DeviceAddress == "161");
            OnMain(() => panel.ProgZoneItemSelectedCommand.Execute(sounder));
            var assign = Shown<AssignProgZonesToModulesViewModel>();
            Until(() => assign.ListOfZones.Count == 2);
            // Zone 1 goes from ON to pulsed.
            assign.ListOfZones[0].IsZoneONSelectedEnabled = false;
            assign.ListOfZones[0].IsZonePulseSelectedEnabled = true;
            // Unticking zone 2 saves it as OFF.
            assign.ListOfZones[1].IsZoneSelected = false;
            OnMain(() => assign.AssignProgZoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            var expected = new[] { (1, ProgZoneType.PULSE), (2, ProgZoneType.OFF) };
            // The sounder's mappings, sorted by zone number, hold zone 1 pulsed and zone 2 off.
            Assert.Equal(expected, ProgZones(sounder.ModulesDeviceModel.Id).Select(p => (p.ProgZonesNumber, p.ProgZonesType)).OrderBy(p => p.ProgZonesNumber));

            var relay = panel.ListOfProgZonesDevices.Single(m => m.ModulesDeviceModel.DeviceAddress == "162");
            // Row indexes are taken now, since the menu buttons are found by the rows the list
            // made.
            int sounderRow = panel.ListOfProgZonesDevices.IndexOf(sounder), relayRow = panel.ListOfProgZonesDevices.IndexOf(relay);
            // The last child of the row's layout is its menu button; its command gets the sounder
            // and opens the popup menu.
            OnMain(() => ((XF.Button)((XF.StackLayout)((XF.ViewCell)Row("lstprogDevices", -1, sounderRow)).View).Children.Last()).Command.Execute(sounder));
            Menu("Copy Prg Zones");
            OnMain(() => ((XF.Button)((XF.StackLayout)((XF.ViewCell)Row("lstprogDevices", -1, relayRow)).View).Children.Last()).Command.Execute(relay));
            Menu("Paste Prg Zones");
            // The relay now carries the same two mappings.
            Assert.Equal(expected, ProgZones(relay.ModulesDeviceModel.Id).Select(p => (p.ProgZonesNumber, p.ProgZonesType)).OrderBy(p => p.ProgZonesNumber));
            // Pasting leaves the source module's two mappings in place.
            Assert.Equal(2, ProgZones(sounder.ModulesDeviceModel.Id).Count);
        }

        /// <summary>
        /// Search: assigning while a search hides zone 2 keeps zone 2 as it was saved.
        /// </summary>
        [Fact]
        public void ProgrammableZonesHiddenBySearchKeepTheirProgramming()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.ProgZoneTabCommand.Execute(null));
            Until(() => panel.ListOfProgZonesDevices.Count == 4 && panel.ListOfZones.Count == 2 && !panel.IsLoadingText);
            var sounder = panel.ListOfProgZonesDevices.Single(m => m.ModulesDeviceModel.DeviceAddress == "161");
            AssignProgZonesToModulesViewModel Open()
            {
                // The module row is found again on each opening, since the list is rebuilt after
                // each save.
                OnMain(() => panel.ProgZoneItemSelectedCommand.Execute(panel.ListOfProgZonesDevices.Single(m => m.ModulesDeviceModel.DeviceAddress == "161")));
                var assign = Shown<AssignProgZonesToModulesViewModel>();
                Until(() => assign.ListOfZones.Count == 2);
                return assign;
            }
            var first = Open();
            // The first save stores zone 2 as OFF.
            first.ListOfZones[1].IsZoneSelected = false;
            OnMain(() => first.AssignProgZoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            var second = Open();
            // The search text hides zone 2, leaving only the "Office" zone on screen.
            OnMain(() => second.FilterText = "office");
            Until(() => second.ListOfZones.Count == 1);
            second.ListOfZones[0].IsZoneONSelectedEnabled = false;
            second.ListOfZones[0].IsZonePulseSelectedEnabled = true;
            OnMain(() => second.AssignProgZoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            // Zone 1 takes the new pulse setting while the hidden zone 2 stays OFF as saved
            // before.
            Assert.Equal(new[] { (1, ProgZoneType.PULSE), (2, ProgZoneType.OFF) }, ProgZones(sounder.ModulesDeviceModel.Id).Select(p => (p.ProgZonesNumber, p.ProgZonesType)).OrderBy(p => p.ProgZonesNumber));
        }

        /// <summary>
        /// All On: a zone unticked before All On is tapped is saved On, as it is shown.
        /// </summary>
        [Fact]
        public void AllOnSavesAnUntickedZoneOn()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.ProgZoneTabCommand.Execute(null));
            Until(() => panel.ListOfProgZonesDevices.Count == 4 && panel.ListOfZones.Count == 2 && !panel.IsLoadingText);
            var sounder = panel.ListOfProgZonesDevices.Single(m => m.ModulesDeviceModel.DeviceAddress == "161");
            OnMain(() => panel.ProgZoneItemSelectedCommand.Execute(sounder));
            var assign = Shown<AssignProgZonesToModulesViewModel>();
            Until(() => assign.ListOfZones.Count == 2);
            // Unticks zone 2 before All On is used.
            assign.ListOfZones[1].IsZoneSelected = false;
            var allOn = (XF.Button)TestPhone.Current.FindByName("btnallon");
            // The All On button is found by name and its command is given the button itself.
            OnMain(() => allOn.Command.Execute(allOn));
            OnMain(() => assign.AssignProgZoneCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            // Both zones are saved ON, including the one unticked before.
            Assert.Equal(new[] { (1, ProgZoneType.ON), (2, ProgZoneType.ON) }, ProgZones(sounder.ModulesDeviceModel.Id).Select(p => (p.ProgZonesNumber, p.ProgZonesType)).OrderBy(p => p.ProgZonesNumber));
        }

        /// <summary>
        /// Filter: ProgZoneFilter with the relay type applied leaves the relay module
        /// alone on the programmable zones tab.
        /// </summary>
        [Fact]
        public void ProgrammableZoneModulesAreFilteredByType()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.ProgZoneTabCommand.Execute(null));
            Until(() => panel.ListOfProgZonesDevices.Count == 4 && !panel.IsLoadingText);
            OnMain(() => panel.FilterProZoneDeviceCommand.Execute(null));
            var filter = Shown<ProgZoneFilterViewModel>();
            // Only the relay type is ticked.
            OnMain(() => filter.ByOutputDeviceItemSelectedCommand.Execute(filter.ByOutputDeviceTypeFilterList.Single(f => f.FilterText == "Relay")));
            OnMain(() => filter.ApplyFilterCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            Until(() => panel.ListOfProgZonesDevices.Count == 1);
            // Of the four output modules only the relay at 162 remains.
            Assert.Equal("162", panel.ListOfProgZonesDevices.Single().ModulesDeviceModel.DeviceAddress);
        }

        /// <summary>
        /// Filter by kind: with "Delay" applied only the module with a delayed zone is
        /// listed, with "Off" only the module with a zone off.
        /// </summary>
        [Fact]
        public void ProgrammableZoneModulesAreFilteredByKind()
        {
            using var phone = new TestPhone();
            ReadPanel(phone.StartAtHome(), "North wing");
            // Writes one mapping for zone 1 straight into the store before restart: delayed on the
            // sounder at 161 and off on the CTRL module at 163.
            foreach (var (address, kind) in new[] { ("161", ProgZoneType.DELAYED), ("163", ProgZoneType.OFF) })
                Store.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "SaveAll", new List<ProgZoneMapModel> { new ProgZoneMapModel { ModuleID = Modules(1).Single(m => m.DeviceAddress == address).Id, ZoneID = Zones(1)[0].Id, ProgZonesNumber = 1, ProgZonesType = kind, ProgOutPutType = OutputType.Module } });
            var home = Home(phone, 1);
            OnMain(() => home.ItemSelectedCommand.Execute(home.ListofPanelsGroupedJobsite[0][0]));
            var panel = Shown<PlutoPanelDetailsPageViewModel>();
            Until(() => !panel.IsLoadingText && panel.ListOfViewDevices.Count == 2);
            OnMain(() => panel.ProgZoneTabCommand.Execute(null));
            Until(() => panel.ListOfProgZonesDevices.Count == 4 && !panel.IsLoadingText);
            // The kind labels are matched with a trailing space, as they appear in the filter
            // list.
            foreach (var (kind, address) in new[] { ("Delay ", "161"), ("Off ", "163") })
            {
                OnMain(() => panel.FilterProZoneDeviceCommand.Execute(null));
                var filter = Shown<ProgZoneFilterViewModel>();
                // Each round clears the filter first, so the earlier kind is not still applied.
                OnMain(() => filter.ClearFilterCommand.Execute(null));
                OnMain(() => filter.ByConfigStatusItemSelectedCommand.Execute(filter.ByProgZoneTypeList.Single(f => f.FilterText == kind)));
                OnMain(() => filter.ApplyFilterCommand.Execute(null));
                Shown<PlutoPanelDetailsPageViewModel>();
                Until(() => panel.ListOfProgZonesDevices.Count == 1);
                Assert.Equal(address, panel.ListOfProgZonesDevices.Single().ModulesDeviceModel.DeviceAddress);
            }
        }

        /// <summary>
        /// An onboard input's action (one the picker offers) and zone, and the flags of
        /// two onboard outputs, are saved to PlutoDB.
        /// </summary>
        [Fact]
        public void OnboardInputAndOutputsAreSaved()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.IOModulesExpandCollapseCommand.Execute(null));
            var input = panel.ListOfOnBoardInputDevices.Single(i => i.PanelOnBoardInput.OnboardInputTypeId == OnBoardInput.MonitoredInput1);
            OnMain(() => panel.OnboardInputSelectedCommand.Execute(input));
            // The action picker for a monitored input offers only Fire and Fault.
            Assert.Equal(new[] { "Fire", "Fault" }, panel.InputActionList);
            panel.AssignedInputAction = "Fault";
            // Index 1 of the zone choices is zone 2.
            panel.AssignedZone = panel.DeviceZoneList[1];
            OnMain(() => panel.SaveInputCommand.Execute(null));

            // Moves the onboard section to its outputs before outputs are selected.
            OnMain(() => panel.OnBoardOutputCommand.Execute(null));
            // The programmable relay gets evacuation and pulse, sounder 1 gets silence; each is
            // selected, set and saved in turn.
            foreach (var (type, set) in new (OnBoardOutput, Action)[] { (OnBoardOutput.ProgRelay, () => { panel.IsEvacuationChecked = true; panel.IsPulseChecked = true; }), (OnBoardOutput.Sounder1, () => panel.IsSilenceChecked = true) })
            {
                OnMain(() => panel.OnboardOutputSelectedCommand.Execute(panel.ListOfOnBoardOutputDevices.Single(o => o.PanelOnBoardOutput.OnboardOutputTypeId == type)));
                set();
                OnMain(() => panel.SaveOutputCommand.Execute(null));
            }

            var inputs = (List<OnboardInputModel>)Store.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardInputByPanelId", PanelId(panel));
            var stored = inputs.Single(i => i.OnboardInputTypeId == OnBoardInput.MonitoredInput1);
            // The input is stored with the Fault action and zone 2's id.
            Assert.Equal((OnboardIOAction.Fault, Zones(PanelId(panel))[1].Id), (stored.Action, stored.ZoneId));
            var outputs = (List<OnboardOutputModel>)Store.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardOutputByPanelId", PanelId(panel));
            // Each output has only its own flags set; the others stay false.
            Assert.Equal((true, true, false), outputs.Where(o => o.OnboardOutputTypeId == OnBoardOutput.ProgRelay).Select(o => (o.Evac, o.Pulse, o.Silence)).Single());
            Assert.Equal((false, false, true), outputs.Where(o => o.OnboardOutputTypeId == OnBoardOutput.Sounder1).Select(o => (o.Evac, o.Pulse, o.Silence)).Single());
        }

        /// <summary>
        /// The relay card is marked fitted on ConfigurableRelayPage, its two outputs are
        /// set on RelayOutputDetailsPage, and each is saved as its page goes back.
        /// </summary>
        [Fact]
        public void TheRelayCardIsFittedAndItsOutputsSavedOnBack()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.ConfigureRelayCommand.Execute(null));
            var card = Shown<ConfigurableRelayPageViewModel>();
            // Waits for the panel's loading to end before the card page is used.
            Until(() => !panel.IsLoadingText);
            // "True" marks the relay card fitted.
            OnMain(() => card.OptionSelectedCommand.Execute("True"));
            OnMain(() => card.OpenOutputsCommand.Execute(null));
            var outputs = Shown<RelayOutputsPageViewModel>();
            // The two relay cards read in make two outputs.
            Until(() => outputs.Relays?.Count == 2);
            foreach (var (relay, set) in new (RelayModel, Action<RelayModel>)[] { (outputs.Relays[0], r => { r.Label = "Alarm routing"; r.Evac = true; }), (outputs.Relays[1], r => r.Silence = true) })
            {
                OnMain(() => outputs.ItemSelectedCommand.Execute(relay));
                var details = Shown<RelayOutputDetailsPageViewModel>();
                set(details.Relay);
                OnMain(() => details.BackCommand.Execute(null));
                Shown<RelayOutputsPageViewModel>();
            }
            // Waits for the outputs list to show the saved label.
            Until(() => outputs.Relays[0].Label == "Alarm routing");
            OnMain(() => outputs.BackCommand.Execute(null));
            Shown<ConfigurableRelayPageViewModel>();
            OnMain(() => card.BackCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();

            // The fitted flag is stored once the card page goes back.
            Until(() => (bool)Store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "GetIsRelayCardFitted", PanelId(panel)));
            var stored = (List<RelayModel>)Store.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), "GetRelaysByPanelId", PanelId(panel));
            // The second output keeps its read-in label, so that label is taken from the stored
            // row.
            Assert.Equal(new[] { ("Alarm routing", true, false), (stored[1].Label, false, true) }, stored.Select(r => (r.Label, r.Evac, r.Silence)));
        }

        /// <summary>
        /// Group 1 becomes a fan control on ProgrammableGroupsPage with its start, stop
        /// and status points, duct detector zone and operation in alarm; applying it stores the
        /// fan control and marks its modules with the fan's events. Saved again as no fan control,
        /// its duct zone's detectors get their fire action back (on a panel read after another,
        /// so its zones' ids are not their numbers).
        /// </summary>
        [Fact]
        public void AFanControlIsConfiguredAndApplied()
        {
            using var phone = new TestPhone();
            // A panel read after another keeps zone ids apart from zone numbers for the duct zone
            // check.
            var panel = OpenPanel(phone, readAnotherFirst: true);
            OnMain(() => panel.ConfigureFanModuleCommand.Execute(null));
            var groups = Shown<ProgrammableGroupsPageViewModel>();
            // The page is ready once its fan control for group 1 is loaded.
            Until(() => groups.SelectedFanControl != null);
            groups.SelectedFanFunction = FanFunction.FanControl;
            // Start and stop take the CTRL modules 163 and 164, status the MON module 165.
            foreach (var (open, address) in new (System.Windows.Input.ICommand, int)[] { (groups.StartPointCommand, 163), (groups.StopPointCommand, 164), (groups.StatusPointCommand, 165) })
            {
                OnMain(() => open.Execute(null));
                var point = Shown<FanControlPointSetupPageViewModel>();
                // Each point picker offers two addresses: the two CTRL modules for start and stop,
                // the two MON modules for status.
                Until(() => point.AvailableAddresses?.Count == 2);
                OnMain(() => point.AddressSelectedCommand.Execute(point.AvailableAddresses.Single(a => a.Address == address)));
                OnMain(() => point.SaveCommand.Execute(null));
                Shown<ProgrammableGroupsPageViewModel>();
            }
            OnMain(() => groups.DuctDetectorZoneCommand.Execute(null));
            var duct = Shown<FanControlDuctDetectorZonePageViewModel>();
            Until(() => duct.Zones?.Count == 2);
            // Index 1 is zone 2, which holds the heat detector.
            OnMain(() => duct.ItemSelectedCommand.Execute(duct.Zones[1]));
            OnMain(() => duct.SaveCommand.Execute(null));
            Shown<ProgrammableGroupsPageViewModel>();
            OnMain(() => groups.FanOperationCommand.Execute(null));
            var operation = Shown<FanControlOperationPageViewModel>();
            // Takes the first operation type offered.
            OnMain(() => operation.ItemSelectedCommand.Execute(operation.OperationTypes[0]));
            OnMain(() => operation.SaveCommand.Execute(null));
            Shown<ProgrammableGroupsPageViewModel>();
            // Save is enabled only after all points, the duct zone and the operation are chosen.
            Assert.True(groups.IsSaveEnabled);
            OnMain(() => groups.SaveCommand.Execute(null));

            // Waits until the saved fan control with start address 163 is stored.
            Until(() => ((List<FanControlModel>)Store.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", PanelId(panel))).Any(f => f.FanONAddress == 163));
            var fan = ((List<FanControlModel>)Store.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", PanelId(panel))).Single(f => f.FanNumber == 1);
            // The duct detector zone is stored as zone 2's number, not its id.
            Assert.Equal((164, 165, Zones(PanelId(panel))[1].ZoneNumber), (fan.FanOFFAddress, fan.FanFBAddress, fan.DuctDetectorZone));
            // The start, stop and status modules each get a fan event.
            Assert.All(Modules(PanelId(panel)).Where(m => new[] { "163", "164", "165" }.Contains(m.DeviceAddress)), m => Assert.True(m.FanEvent > 0));
            var ductZone = Zones(PanelId(panel))[1].Id;
            // Detectors in the duct zone get the fan control action and are no longer latched.
            Assert.All(Detectors(PanelId(panel)).Where(d => d.ZoneId == ductZone), d => Assert.Equal((DeviceAction.FanControl, false), (d.Action, d.IsLatched)));

            // Setting the group to no fan control and saving again undoes the configuration.
            groups.SelectedFanFunction = FanFunction.None;
            OnMain(() => groups.SaveCommand.Execute(null));
            // The fan control row stays but its duct zone goes back to 0.
            Until(() => ((List<FanControlModel>)Store.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", PanelId(panel))).Single(f => f.FanNumber == 1).DuctDetectorZone == 0);
            // The duct zone's detectors return to DeviceAction's default action and are latched
            // again.
            Assert.All(Detectors(PanelId(panel)).Where(d => d.ZoneId == ductZone), d => Assert.Equal((default(DeviceAction), true), (d.Action, d.IsLatched)));
        }

        /// <summary>
        /// A logic zone is created on LogicZoneDetailsPage with two zones in, a device and
        /// an onboard output out, NOT and OR; it is cloned, and the first is deleted.
        /// </summary>
        [Fact]
        public void ALogicZoneIsCreatedClonedAndDeleted()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.LogZoneTabCommand.Execute(null));
            Until(() => !panel.IsLoadingText);
            OnMain(() => panel.CreateLogicZoneCommand.Execute(null));
            var details = Shown<LogicZoneDetailsPageViewModel>();
            details.LogicZone.Description = "Door release";
            OnMain(() => details.InputCommand.Execute(null));
            var inputs = Shown<LogicZoneInputPageViewModel>();
            // Both zones in use are offered as inputs.
            Until(() => inputs.FilteredZones?.Count == 2);
            // Every offered zone is selected as an input.
            inputs.FilteredZones.ToList().ForEach(z => OnMain(() => inputs.InputItemSelectedCommand.Execute(z)));
            OnMain(() => inputs.SaveCommand.Execute(null));
            Shown<LogicZoneDetailsPageViewModel>();
            OnMain(() => details.OutputCommand.Execute(null));
            var outputs = Shown<LogicZoneOutputPageViewModel>();
            // Waits for the devices and for the three onboard outputs.
            Until(() => outputs.FilteredDevices?.Count > 0 && outputs.FilteredOnboardModules?.Count == 3);
            // The relay is found by its title containing M162.
            OnMain(() => outputs.OutputSelectedCommand.Execute(outputs.FilteredDevices.Single(d => d.Title.Contains("M162"))));
            // The second onboard output is also chosen.
            OnMain(() => outputs.OutputSelectedCommand.Execute(outputs.FilteredOnboardModules[1]));
            OnMain(() => outputs.SaveCommand.Execute(null));
            Shown<LogicZoneDetailsPageViewModel>();
            // NOT is applied and OR set before saving.
            OnMain(() => details.ApplyNotLogicCommand.Execute(null));
            details.LogicZone.Operator = OperatorType.OR;
            OnMain(() => details.SaveCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            Until(() => panel.LogicZonesList.Count == 1);

            var stored = (LogicZoneModel)((List<BaseDataModel>)Store.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", PanelId(panel))).Single();
            // The stored logic zone has its description, OR, NOT on, two inputs and two outputs.
            Assert.Equal(("Door release", OperatorType.OR, true, 2, 2), (stored.Description, stored.Operator, stored.IsNOTApplied, stored.Inputs.Count, stored.Outputs.Count));
            // The relay module is marked with logic zone 1.
            Assert.Equal(1, Modules(PanelId(panel)).Single(m => m.DeviceAddress == "162").LogicZone_No);

            OnMain(() => panel.LogicZoneSelectedCommand.Execute(panel.LogicZonesList[0]));
            details = Shown<LogicZoneDetailsPageViewModel>();
            // The More command gets the button as its parameter, and a popup menu opens from it.
            OnMain(() => details.MoreCommand.Execute(TestPhone.Current.FindByName("btnMore")));
            Menu("Clone");
            // Clone asks for confirmation first.
            Answer("Confirmation", DialogButtonType.Positive);
            // The clone opens on a new details view model, not the one shown before.
            Until(() => TestPhone.Current.BindingContext is LogicZoneDetailsPageViewModel clone && clone != details);
            var copy = (LogicZoneDetailsPageViewModel)TestPhone.Current.BindingContext;
            copy.LogicZone.Description = "Lobby doors";
            OnMain(() => copy.SaveCommand.Execute(null));
            Shown<PlutoPanelDetailsPageViewModel>();
            Until(() => panel.LogicZonesList.Count == 2);

            // Logic zone 1 is the original, not the clone.
            OnMain(() => panel.LogicZoneSelectedCommand.Execute(panel.LogicZonesList.Single(z => z.Number == 1)));
            details = Shown<LogicZoneDetailsPageViewModel>();
            OnMain(() => details.MoreCommand.Execute(TestPhone.Current.FindByName("btnMore")));
            Menu("Delete");
            Shown<PlutoPanelDetailsPageViewModel>();
            Until(() => panel.LogicZonesList.Count == 1);
            var left = ((List<BaseDataModel>)Store.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", PanelId(panel))).Cast<LogicZoneModel>().Single();
            // Only the clone is left, with its two inputs.
            Assert.Equal(("Lobby doors", 2), (left.Description, left.Inputs.Count));
            // After the original is deleted, the relay's logic zone number is 0.
            Assert.Equal(0, Modules(PanelId(panel)).Single(m => m.DeviceAddress == "162").LogicZone_No);
        }

        /// <summary>
        /// A second logic zone: with one logic zone listed the tab still shows Create, and
        /// a second zone made from it is kept next to the first.
        /// </summary>
        [Fact]
        public void ASecondLogicZoneIsCreatedWhileOneIsListed()
        {
            using var phone = new TestPhone();
            var panel = OpenPanel(phone);
            OnMain(() => panel.LogZoneTabCommand.Execute(null));
            Until(() => panel.IsLogZonePageVisible && !panel.IsLoadingText);
            foreach (var (name, zone) in new[] { ("Door release", 0), ("Lift recall", 1) })
            {
                var create = (XF.View)TestPhone.Current.FindByName("BtnCreate");
                // Walks up from the Create button through its visual parents; each must be visible
                // for the button to be usable.
                for (XF.Element e = create; e is XF.VisualElement v; e = e.Parent)
                    Assert.True(v.IsVisible, name + ": hidden " + e);
                // The button is an AnimatedImageButton, whose command creates a logic zone.
                OnMain(() => ((HydraCrossPlatform.Controls.AnimatedImageButton)create).Command.Execute(null));
                var details = Shown<LogicZoneDetailsPageViewModel>();
                details.LogicZone.Description = name;
                OnMain(() => details.InputCommand.Execute(null));
                var inputs = Shown<LogicZoneInputPageViewModel>();
                Until(() => inputs.FilteredZones?.Count == 2);
                // The first logic zone takes zone 1 as input, the second zone 2.
                OnMain(() => inputs.InputItemSelectedCommand.Execute(inputs.FilteredZones[zone]));
                OnMain(() => inputs.SaveCommand.Execute(null));
                Shown<LogicZoneDetailsPageViewModel>();
                OnMain(() => details.SaveCommand.Execute(null));
                Shown<PlutoPanelDetailsPageViewModel>();
                // Waits for each logic zone to appear in the tab's list.
                Until(() => panel.LogicZonesList.Any(z => z.Title.Contains(name)));
            }
            var stored = ((List<BaseDataModel>)Store.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", PanelId(panel))).Cast<LogicZoneModel>();
            // Both are stored, compared in sorted order.
            Assert.Equal(new[] { "Door release", "Lift recall" }, stored.Select(z => z.Description).OrderBy(d => d));
        }

        /// <summary>
        /// Of two panels in one project, the first deleted from the home's menu leaves the
        /// project; deleting the second removes the project and every row of the panels.
        /// </summary>
        [Fact]
        public void DeletingTheLastPanelOfAProjectRemovesTheProject()
        {
            using var phone = new TestPhone();
            var first = phone.StartAtHome();
            ReadPanel(first, "North wing");
            ReadPanel(first, "South wing");
            var home = Home(phone, 2);
            // Both panels share the Warehouse site, so they form one group.
            Assert.Single(home.ListofPanelsGroupedJobsite);
            // The first round leaves one panel, the second leaves none.
            for (int left = 1; left >= 0; left--)
            {
                // The home's first ListView in the page's layout holds the panels.
                var list = ((XF.Layout<XF.View>)((XF.ContentPage)TestPhone.Current).Content).Children.OfType<XF.ListView>().First();
                // The first panel row of the only group.
                var row = (XF.ViewCell)((XF.ITemplatedItemsView<XF.Cell>)list).TemplatedItems.GetGroup(0)[0];
                // The row's only button opens the panel menu for that panel.
                OnMain(() => ((XF.StackLayout)row.View).Children.OfType<XF.Button>().Single().Command.Execute(home.ListofPanelsGroupedJobsite[0][0]));
                Menu("Delete Panel");
                Answer("Do you want to delete", DialogButtonType.Positive);
                Until(() => home.ListofPanelsGroupedJobsite.Sum(g => g.Count) == left);
                // The site stays while a panel is left and is removed with the last one.
                Assert.Equal(left, ((List<BaseDataModel>)Store.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.GET_ALL)).Count);
            }
            // No zone or programmable zone row of either panel is left.
            Assert.Empty((List<BaseDataModel>)Store.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), BaseDataAccess.GET_ALL));
            Assert.Empty((List<BaseDataModel>)Store.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), BaseDataAccess.GET_ALL));
        }
    }
}
