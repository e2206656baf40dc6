/*
 * Drives the app end to end on an Android host, tapping through it as a user would. Each test
 * steps from page to page by finding the shown page's view model, setting its properties and
 * running its commands by name through reflection, and answers dialogs along the way. It then
 * reads the stored rows back through the data access layer to check them. Set, Do and the direct
 * command calls go through OnMain, and On waits for the expected page type before its view model
 * is touched. Wizard, DevicesOnLoop, Settings, NewTimer and Menu chain these steps into walks that
 * several tests share, and waits on asynchronous reloads use RunUntil instead of a single check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.UIModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using Zone = HydraCrossPlatform.ViewModels.Zone;

namespace Hydra.Tests
{
    /// <summary>
    /// The Hydra panel jobs done offline, run as a user runs them from the home "My projects":
    /// a project and its panels, the quick-config wizard, settings and timers, and a panel's
    /// devices, zones and patterns; each ends with its rows in HydraDB (and the project's site in
    /// PlutoDB) and the screen it leads to.
    /// </summary>
    [Collection("Android host")]
    public class HydraJobsTests
    {
        /// <summary>
        /// Posts action to the Android main looper and waits until it has run, failing the test
        /// after TestPhone.Timeout. Because done is set only after action returns, an action that
        /// throws is reported here as a timeout.
        /// </summary>
        static void OnMain(Action action)
        {
            // Shared by the posted lambda and the RunUntil condition through the closure, so the
            // wait sees the flag the main looper sets.
            bool done = false;
            // Post only queues the action, so it runs later on the main looper and not on this
            // thread.
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => { action(); done = true; });
            // RunUntil is checked with Assert.True, so it reports whether the condition held
            // before the timeout.
            Assert.True(AndroidHost.RunUntil(() => done, TestPhone.Timeout));
        }

        /// <summary>
        /// Waits for the page of that name and returns its view model.
        /// </summary>
        static object On(string page)
        {
            // Matches on the page's type name, not on an instance. The message names the page
            // actually shown, and the null-conditional copes with no page being shown yet.
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current?.GetType().Name == page, TestPhone.Timeout), "not on " + page + " but " + TestPhone.Current?.GetType().Name);
            // The page's BindingContext is the view model the tests drive, so callers get an
            // untyped object and use it only through Get, Set and Do.
            return TestPhone.Current.BindingContext;
        }

        /// <summary>
        /// Reads any public property by name. An unknown name makes GetProperty return null and the
        /// call throw, and the cast throws if T does not match the property's type.
        /// </summary>
        static T Get<T>(object viewModel, string property) => (T)viewModel.GetType().GetProperty(property).GetValue(viewModel);

        /// <summary>
        /// The value must already be of the property's type, for example an int for AccessTimeout
        /// and a TimeSpan for the timer times. It is assigned on the main looper so the setter's
        /// side effects run there.
        /// </summary>
        static void Set(object viewModel, string property, object value) => OnMain(() => viewModel.GetType().GetProperty(property).SetValue(viewModel, value));

        /// <summary>
        /// Looks up the command and runs it inside the same main-looper call. The parameter is what
        /// a binding would pass, such as "02" for the loop count or a row's view model.
        /// </summary>
        static void Do(object viewModel, string command, object parameter = null) => OnMain(() => Get<ICommand>(viewModel, command).Execute(parameter));

        /// <summary>
        /// Answers the dialog whose title starts with title.
        /// </summary>
        static void Answer(string title, DialogButtonType button)
        {
            // Titles are matched by prefix, and a null title counts as empty, so a null title
            // never matches a non-empty prefix.
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.Dialogs.Any(d => d.IsShowing && (d.Title ?? "").StartsWith(title)), TestPhone.Timeout), "no dialog " + title);
            // When more than one showing dialog matches, the last one in AndroidHost.Dialogs is
            // answered.
            var dialog = AndroidHost.Dialogs.Last(d => d.IsShowing && (d.Title ?? "").StartsWith(title));
            // The click runs on the main looper like every other UI action here.
            OnMain(() => dialog.PerformClick(button));
        }

        /// <summary>
        /// Calls a data access operation by its name with its arguments. The result is cast to
        /// List&lt;BaseDataModel&gt; and then each row to T, so a wrong operation or row type
        /// throws instead of returning an empty list.
        /// </summary>
        static List<T> Rows<T>(Type access, string operation, params object[] values) where T : BaseDataModel =>
            ((List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<BaseDataModel>(access, operation, values)).Cast<T>().ToList();

        /// <summary>
        /// Flattens the panel's loops in the order GetListOfLoops returns them. Tests index into
        /// this list, for example devices[2] for loop 1's module and devices[3] for loop 2's
        /// sensor.
        /// </summary>
        static List<DeviceDetailModel> Devices(int panelId) =>
            DatabaseUtility.GetListOfLoops(panelId).SelectMany(loop => DatabaseUtility.GetListOfDevices(loop.Id)).Cast<DeviceDetailModel>().ToList();

        /// <summary>
        /// Returns every stored zone row of the panel, including the zones the wizard did not make.
        /// </summary>
        static List<ZoneDetailsModel> Zones(int panelId) => DatabaseUtility.GetAllZoneDetails(panelId).Cast<ZoneDetailsModel>().ToList();

        /// <summary>
        /// The home's "Create new panel": the quick-config wizard names the project, makes a panel
        /// with two loops (two sensors and a sounder, one sensor), labels a heat sensor and the
        /// sounder, gives both sensors of loop 1 a new zone and ends on the panel's page. With
        /// mistakes, first leaves out the project name and the sounder's type, which the pages
        /// refuse.
        /// </summary>
        static object Wizard(HomeProjectPanelViewModel home, string project, string panel, bool mistakes = false, Action<object> advance = null)
        {
            // The home is passed in strongly typed, so its command is run directly, though still
            // on the main looper.
            OnMain(() => home.CreatePanelCommand.Execute(null));
            // The first wizard page only has a Continue step.
            Do(On("QuickConfigurePage"), "ContinueToNextPageCommand");
            var create = On("CreateNewPanelPage");
            Set(create, "PanelName", panel);
            Set(create, "PanelLocation", "Lobby");
            // "02" chooses two loops, which matches the two loops filled on the add devices page
            // below.
            Do(create, "SelectLoopCommand", "02");
            if (mistakes)
            {
                // Without a project name Continue is refused, and the "Enter Project Details"
                // dialog is dismissed with its positive button while the page stays put.
                Do(create, "ContinueToNextPageCommand");
                Answer("Enter Project Details", DialogButtonType.Positive);
            }
            // The project name is set only after the mistake, so the same Continue then goes on.
            Set(create, "SiteName", project);
            // Lets a test act on the create page, such as opening advance settings, before the
            // panel is created.
            advance?.Invoke(create);
            Do(create, "ContinueToNextPageCommand");

            // loops[0] gets 2 sensors and 1 module and loops[1] gets 1 sensor, which gives 4
            // devices in all.
            var addDevices = On("AddDevicesPage");
            var loops = Get<ObservableCollection<LoopDetailsViewModel>>(addDevices, "ListOfLoops");
            foreach (var (loop, sensors, modules) in new[] { (loops[0], "2", "1"), (loops[1], "1", "0") })
                DevicesOnLoop(addDevices, loop, sensors, modules);
            Do(addDevices, "ContinueToNextPageCommand");

            var label = On("LabelDeviceView");
            // The collection read here is dropped. It is read again below once three devices are
            // there, because the property may hold a new collection after loading.
            var devices = Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels");
            // Three is loop 1 alone: 2 sensors plus 1 module. The labelling page lists one loop at
            // a time, as Loop2Command shows in the second test.
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels").Count == 3, TestPhone.Timeout));
            devices = Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels");
            if (mistakes)
            {
                // The module has no type yet, so Continue is refused with "Choose Module Type".
                Do(label, "ContinueToNextPageCommand");
                Answer("Choose Module Type", DialogButtonType.Positive);
            }
            // devices[1] is loop 1's second sensor, made a heat sensor labelled Kitchen.
            // devices[2] is its module, made a sounder labelled Bell. The first test later finds
            // these as base types TMP and SND.
            foreach (var (device, type, text) in new[] { (devices[1], "HEAT", "Kitchen"), (devices[2], "SOUNDER", "Bell") })
            {
                // Selecting a device opens its editor, and CloseCommand ends the edit before the
                // next device.
                Do(label, "ItemSelectedCommand", device);
                Do(label, "SelectSensorCommand", type);
                Set(label, "SelectedDeviceLabelText", text);
                Do(label, "CloseCommand");
            }
            Do(label, "ContinueToNextPageCommand");

            var assign = On("AssignZonesToDevicesPage");
            var loopDevices = Get<ObservableCollection<DeviceDetailsViewModel>>(assign, "DeviceDetailList");
            // Both sensors of loop 1 are selected before Assign, so the zone chosen next goes to
            // the two of them.
            Do(assign, "ItemSelectedCommand", loopDevices[0]);
            Do(assign, "ItemSelectedCommand", loopDevices[1]);
            Do(assign, "AssignCommand");
            var selectZone = On("SelectZonePage");
            // "newzone" opens the entry for a new zone, which CreateNewZoneCommand then adds to
            // ZoneDetailList.
            Do(selectZone, "NewZoneCommand", "newzone");
            Set(selectZone, "NewZoneDescription", "Stairwell");
            Do(selectZone, "CreateNewZoneCommand");
            // The zone is picked by its description because its number is not known here.
            Do(selectZone, "ItemSelectedCommand", Get<ObservableCollection<Zone>>(selectZone, "ZoneDetailList").Single(z => z.Description == "Stairwell"));
            Do(selectZone, "DoneCommand");
            On("AssignZonesToDevicesPage");
            // The view model read earlier is reused, and Skip leaves the remaining devices without
            // the new zone.
            Do(assign, "SkipCommand");
            // Confirming the zones dialog and declining the logic dialog leads to the panel's
            // page.
            Answer("Assigning Zones", DialogButtonType.Positive);
            Answer("Set The Logic", DialogButtonType.Negative);
            var details = On("PanelDetailsPage");
            // The result of this wait is not asserted, so a timeout lets the wizard return anyway.
            // The first test checks the stack itself.
            AndroidHost.RunUntil(() => Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count == 2, TestPhone.Timeout);
            return details;
        }

        /// <summary>
        /// Sets a loop's number of sensors and modules on the wizard's add devices page.
        /// </summary>
        static void DevicesOnLoop(object addDevices, LoopDetailsViewModel loop, string sensors, string modules)
        {
            // The loop's view model is the command parameter, which opens that loop's own page.
            Do(addDevices, "AddDevicesCommand", loop);
            var toLoop = On("AddDevicesToLoopPage");
            // The counts are strings, as typed into entry fields. A later call on the same loop
            // replaces them, as the second test relies on.
            Set(toLoop, "SensorCount", sensors);
            Set(toLoop, "ModuleCount", modules);
            Do(toLoop, "DoneCommand");
            // Waits to be back before the next loop is opened.
            On("AddDevicesPage");
        }

        /// <summary>
        /// The home after a start, once the view models the start makes and drops are gone, as
        /// they are on a phone by the time the user gets to a job.
        /// </summary>
        static HomeProjectPanelViewModel Home(TestPhone phone)
        {
            // StartAtHome returns the home's view model, which later calls use directly.
            var home = phone.StartAtHome();
            // A full collection followed by waiting for finalizers leaves only the objects still
            // referenced once the start is over.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return home;
        }

        /// <summary>
        /// Single requires exactly one stored panel of that name, so tests keep their panel names
        /// distinct.
        /// </summary>
        static PanelDetailsModel StoredPanel(string name) =>
            Rows<PanelDetailsModel>(typeof(PanelAccess), BaseDataAccess.GET_ALL).Single(p => p.PanelName == name);

        /// <summary>
        /// Projects are read through the other persistence instance, which holds the sites and not
        /// the panels.
        /// </summary>
        static List<SiteModel> Sites() =>
            ((List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.GET_ALL)).Cast<SiteModel>().ToList();

        /// <summary>
        /// Walks the logical tree depth first, each element before its children, so the page's
        /// ListView can be found wherever it is nested.
        /// </summary>
        static IEnumerable<Element> Elements(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Elements));

        /// <summary>
        /// The advance settings page opened from the panel page, once its settings have loaded.
        /// </summary>
        static object Settings(object create)
        {
            // The panel page's command opens settings, whether the page was reached by the wizard
            // or by Edit Panel.
            Do(create, "PanelAdvanceSettingsCommand");
            var settings = On("PanelSettings");
            // Waits until the general options have loaded and the page is no longer busy, because
            // setting values before that could be overwritten by the load.
            Assert.True(AndroidHost.RunUntil(() => Get<object>(settings, "GeneralOptionSettings") != null && !Get<bool>(settings, "IsBusy"), TestPhone.Timeout));
            return settings;
        }

        /// <summary>
        /// A new timer made on the settings page: its times, repeat mode and custom days.
        /// </summary>
        static void NewTimer(object settings, string repeat, int start, int stop, params string[] days)
        {
            Do(settings, "NewTimerPageCommand");
            var timer = On("NewTimerPage");
            // Start and stop are whole hours, for example 8 and 18 for 08:00 to 18:00.
            Set(timer, "SelectedStartTime", TimeSpan.FromHours(start));
            Set(timer, "SelectedStopTime", TimeSpan.FromHours(stop));
            // The repeat mode is given as a command name, such as DailyCommand or
            // CustomRepeatCommand.
            Do(timer, repeat);
            foreach (var day in days)
                Do(timer, "CheckboxButtonTapCommand", Get<ObservableCollection<ListOfDays>>(timer, "ListOfCustomDays").Single(d => d.DayLabel.ToString() == day));
            // The day picker is confirmed only when custom days were ticked.
            if (days.Length > 0)
                Do(timer, "OkDayCommand");
            Do(timer, "SaveDeviceCommand");
            // Saving returns to the settings page, and the next timer or step starts from there.
            On("PanelSettings");
        }

        /// <summary>
        /// Opens a panel's "..." menu on the home and taps one of its entries.
        /// </summary>
        static void Menu(HomeProjectPanelViewModel home, string panel, string entry)
        {
            // Waits for the panel's row, because the home may still be reloading its list.
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsForSelectedJobsite.Any(p => p.PanelName == panel), TestPhone.Timeout));
            // The row's view model is the parameter of the "..." command.
            var row = home.ListofPanelsForSelectedJobsite.First(p => p.PanelName == panel);
            // The rows come on screen, as on a phone, so each "..." button is there.
            var list = Elements(TestPhone.Current).OfType<ListView>().First(l => l.ItemsSource == home.ListofPanelsGroupedJobsite);
            ITemplatedItemsList<Cell> groups = list.TemplatedItems;
            for (int g = 0; g < groups.Count; g++)
                groups.GetGroup(g).ToList();
            // Counting the popup menus first lets the new one be found as the one past the old
            // count.
            int menus = AndroidHost.PopupMenus.Count;
            OnMain(() => home.MoreInfoPanelCommand.Execute(row));
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.PopupMenus.Count > menus, TestPhone.Timeout));
            var menu = AndroidHost.PopupMenus.Last();
            // Finds the entry by its title, and First throws if the menu has no such entry.
            int index = Enumerable.Range(0, menu.Menu.Size()).First(i => menu.Menu.GetItem(i).TitleFormatted.ToString() == entry);
            // Taps the entry by index on the main looper.
            OnMain(() => menu.PerformItemClick(index));
        }

        /// <summary>
        /// Jobs 3, 4, 6, 7, 8 and 30: the wizard makes a project and its panel, a second panel
        /// named into the same project (typed in other letter case) joins it, the home lists and
        /// searches them, a panel is edited and both are deleted, the project going with the last.
        /// </summary>
        [Fact]
        public void ProjectsAndPanelsMadeByTheWizardAreListedEditedAndDeleted()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            // With mistakes on, the refusals for a missing project name and a module without a
            // type are checked along the way.
            Wizard(home, "Office Tower", "Panel A", mistakes: true);
            var stack = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack;
            // The wizard's own pages are gone, leaving only the home and the panel page.
            Assert.Equal(new[] { "HomeProjectPanel", "PanelDetailsPage" }, stack.Select(p => p.GetType().Name));

            // Exactly one site exists, and the panel below is tied to it by ProjectID.
            var site = Assert.Single(Sites());
            Assert.Equal("Office Tower", site.Label);
            var panelA = StoredPanel("Panel A");
            Assert.Equal(site.Id, panelA.ProjectID);
            Assert.Equal(new[] { "Loop 1", "Loop 2" }, DatabaseUtility.GetListOfLoops(panelA.Id).Cast<LoopDetailsModel>().Select(l => l.LoopName));
            var devices = Devices(panelA.Id);
            var stairwell = Zones(panelA.Id).Single(z => z.ZoneDescription == "Stairwell");
            // Addresses start again on each loop, and modules start at 101. Loop 1's two sensors
            // share the Stairwell zone, and the first stays a default OPT sensor. The sounder and
            // loop 2's sensor are checked against their own ZoneID, so their zones are not pinned.
            Assert.Equal(new[] { ("1", BaseType.OPT, stairwell.Id), ("2", BaseType.TMP, stairwell.Id), ("101", BaseType.SND, devices[2].ZoneID), ("1", BaseType.OPT, devices[3].ZoneID) },
                devices.Select(d => (d.DeviceAddress, d.BaseType, d.ZoneID)));
            Assert.Equal(("Kitchen", DevCategory.Sensors), (devices[1].Description, devices[1].DeviceCategory));
            Assert.Equal(("Bell", DevCategory.OutputModules), (devices[2].Description, devices[2].DeviceCategory));

            // The reference is kept so a new list can be told apart from the old one after Back.
            var listedBefore = home.ListofPanelsGroupedJobsite;
            OnMain(() => AndroidHost.PressBack());
            On("HomeProjectPanel");
            // The user goes on once the home has listed its projects again.
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite != listedBefore && !home.IsLoadingText, TestPhone.Timeout));
            // Typed in lower case, the project name still joins the existing site, as the single
            // site and the equal ProjectID show.
            Wizard(home, "office tower", "Panel B");
            OnMain(() => AndroidHost.PressBack());
            On("HomeProjectPanel");
            Assert.Single(Sites());
            // One group, the project, holds both panels.
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.Count == 1 && home.ListofPanelsGroupedJobsite[0].Count == 2, TestPhone.Timeout));
            Assert.Equal(site.Id, StoredPanel("Panel B").ProjectID);
            OnMain(() => home.SearchJobSiteCommand.Execute(null));
            // "panel b" finds "Panel B", so the filter ignores letter case.
            OnMain(() => home.FilterText = "panel b");
            Assert.Equal("Panel B", Assert.Single(Assert.Single(home.ListofPanelsGroupedJobsite)).PanelName);
            // Back ends the search before the menu is used on the full list.
            OnMain(() => home.BackButtonCommand.Execute(null));

            Menu(home, "Panel A", "Edit Panel");
            var edit = On("CreateNewPanelPage");
            Set(edit, "PanelLocation", "Main lobby");
            // Captured before saving, so the reload after the edit can be waited for.
            var shown = home.ListofPanelsGroupedJobsite;
            Do(edit, "CreatePanelCommand");
            On("HomeProjectPanel");
            // The edit changes the location and keeps the panel in its project.
            Assert.Equal(("Main lobby", site.Id), (StoredPanel("Panel A").PanelLocation, StoredPanel("Panel A").ProjectID));
            // The home lists its panels again as it appears; the user deletes from that list.
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite != shown && !home.IsLoadingText, TestPhone.Timeout));

            // Deleting one of two panels leaves the project in place.
            Menu(home, "Panel B", "Delete Panel");
            Answer("Delete Panel", DialogButtonType.Positive);
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsForSelectedJobsite.Count == 1, TestPhone.Timeout));
            Assert.Single(Sites());
            // Deleting the last panel removes the project as well, and with it the panel's rows
            // and devices.
            Menu(home, "Panel A", "Delete Panel");
            Answer("Delete Panel", DialogButtonType.Positive);
            Assert.True(AndroidHost.RunUntil(() => home.NoProjectAvailable, TestPhone.Timeout));
            Assert.Empty(Sites());
            Assert.Empty(Rows<PanelDetailsModel>(typeof(PanelAccess), BaseDataAccess.GET_ALL));
            Assert.Empty(Devices(panelA.Id));
        }

        /// <summary>
        /// Devices added to loops already labelled, after Back from the labelling page, follow on
        /// from the devices there, so Previous and Next step through every device of a loop.
        /// </summary>
        [Fact]
        public void DevicesAddedAfterLabellingFollowOnForPreviousAndNext()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            OnMain(() => home.CreatePanelCommand.Execute(null));
            Do(On("QuickConfigurePage"), "ContinueToNextPageCommand");
            var create = On("CreateNewPanelPage");
            Set(create, "PanelName", "Panel A");
            Set(create, "PanelLocation", "Lobby");
            Do(create, "SelectLoopCommand", "02");
            Set(create, "SiteName", "Office Tower");
            Do(create, "ContinueToNextPageCommand");
            var addDevices = On("AddDevicesPage");
            var loops = Get<ObservableCollection<LoopDetailsViewModel>>(addDevices, "ListOfLoops");
            // Loop 1 starts with 2 sensors and 2 modules, so the labelling page shows 4 devices.
            DevicesOnLoop(addDevices, loops[0], "2", "2");
            DevicesOnLoop(addDevices, loops[1], "1", "0");
            Do(addDevices, "ContinueToNextPageCommand");
            var label = On("LabelDeviceView");
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels").Count == 4, TestPhone.Timeout));
            // Back returns to the add devices page with the loops already made.
            Do(label, "BackCommand");
            On("AddDevicesPage");
            // Loop 1 becomes 2 sensors and 4 modules, which makes 6 devices, and loop 2 becomes 2
            // sensors.
            DevicesOnLoop(addDevices, loops[0], "2", "4");
            DevicesOnLoop(addDevices, loops[1], "2", "0");
            Do(addDevices, "ContinueToNextPageCommand");
            label = On("LabelDeviceView");
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels").Count == 6, TestPhone.Timeout));
            // DeviceIndex runs from 0 to 5 without gaps across the old and the added devices.
            Assert.Equal(Enumerable.Range(0, 6), Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels").Select(d => d.DeviceIndex));
            Do(label, "Loop2Command");
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels").Count == 2, TestPhone.Timeout));
            // Indexes start again at 0 on loop 2.
            Assert.Equal(Enumerable.Range(0, 2), Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels").Select(d => d.DeviceIndex));
            // Next makes the device stepped to the one being edited, as a tap on it does.
            var onLoop2 = Get<ObservableCollection<DeviceDetailsViewModel>>(label, "DeviceviewModels");
            Do(label, "ItemSelectedCommand", onLoop2[0]);
            Do(label, "BtnNextCommand");
            // After Next only the second device is being edited.
            Assert.Equal(new[] { false, true }, onLoop2.Select(d => d.IsEditLabelVisible));
        }

        /// <summary>
        /// A panel's advance settings, with a daily, a Monday-to-Friday and a custom timer,
        /// one edited and one deleted, are saved with the panel; the stop time cannot go before
        /// the start.
        /// </summary>
        [Fact]
        public void AdvanceSettingsAndDetectionTimersAreSavedWithThePanel()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            Wizard(home, "Office Tower", "Panel A");
            OnMain(() => AndroidHost.PressBack());
            On("HomeProjectPanel");
            Menu(home, "Panel A", "Edit Panel");
            var edit = On("CreateNewPanelPage");
            var settings = Settings(edit);
            // However often the pickers read them, each of their entries is listed once.
            var pickers = new Dictionary<string, int> { { "SubDetectionMode", 4 }, { "SubPanellaunList", 29 }, { "SubSysIOList", 2 }, { "SubDateFormat", 2 }, { "SubStageVales", 2 } };
            // A first read of each list, so the next read shows whether reading again adds
            // entries.
            foreach (var picker in pickers.Keys)
                Get<System.Collections.IList>(settings, picker);
            // The dictionaries are equal only if every count matches after the second read.
            Assert.Equal(pickers, pickers.Keys.ToDictionary(picker => picker, picker => Get<System.Collections.IList>(settings, picker).Count));
            Set(settings, "AccessTimeout", 15);
            // Three timers are made: daily 8 to 18, Monday to Friday 9 to 17, and custom 10 to 14
            // on Saturday and Sunday.
            NewTimer(settings, "DailyCommand", 8, 18);
            NewTimer(settings, "MonToFriCommand", 9, 17);
            NewTimer(settings, "CustomRepeatCommand", 10, 14, "Saturday", "Sunday");
            var timers = Get<ObservableCollection<DetectionTimerDetailsViewModel>>(settings, "ListOfTimers");
            Assert.Equal(3, timers.Count);

            Do(settings, "SelectedTimerCommand", timers.Single(t => t.Repeatmode == RepeatMode.Daily));
            var daily = On("NewTimerPage");
            // A stop of 6 is before the start of 8, and the page keeps the stop at 8.
            Set(daily, "SelectedStopTime", TimeSpan.FromHours(6));
            Assert.Equal(TimeSpan.FromHours(8), Get<TimeSpan>(daily, "SelectedStopTime"));
            Set(daily, "SelectedStopTime", TimeSpan.FromHours(20));
            Do(daily, "SaveDeviceCommand");
            On("PanelSettings");
            // The list is read again because saving the daily timer may replace it.
            Do(settings, "SelectedTimerCommand", Get<ObservableCollection<DetectionTimerDetailsViewModel>>(settings, "ListOfTimers").Single(t => t.Repeatmode == RepeatMode.MontoFri));
            Do(On("NewTimerPage"), "DeleteTimerPageCommand");
            // After the Monday-to-Friday timer is deleted, two timers remain.
            Answer("Delete Timer", DialogButtonType.Positive);
            On("PanelSettings");
            Set(settings, "SelectedDetectionMode", DetectionMode.Delayed);
            // T2 is set before T1, and together the two make 600.
            Set(settings, "DelayedT2", 100);
            Set(settings, "DelayedT1", 500);
            Do(settings, "BackCommand");
            On("CreateNewPanelPage");
            // Settings are stored only when the panel itself is saved from the edit page.
            Do(edit, "CreatePanelCommand");
            On("HomeProjectPanel");

            var panel = StoredPanel("Panel A");
            var options = (GeneralOptionsDataModel)DatabaseUtility.GetPanelGeneralSettings(panel.GeneralOptionsID);
            Assert.Equal(15, options.AccessTimeout);
            // Ordering by start time puts the daily timer (8) before the custom one (10).
            var stored = Rows<DetectionTimerDetailsModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", panel.GeneralOptionsID).OrderBy(t => t.StartTime).ToList();
            Assert.Equal(new[] { (RepeatMode.Daily, TimeSpan.FromHours(8), TimeSpan.FromHours(20)), (RepeatMode.Custom, TimeSpan.FromHours(10), TimeSpan.FromHours(14)) },
                stored.Select(t => (t.Repeatmode, t.StartTime, t.EndTime)));
            // Custom days are stored as one comma-separated string.
            Assert.Equal("Saturday, Sunday", stored[1].RepeatDays);

            // Delay times that together use the whole 600 s are shown as saved.
            Assert.True(AndroidHost.RunUntil(() => !home.IsLoadingText, TestPhone.Timeout));
            Menu(home, "Panel A", "Edit Panel");
            settings = Settings(On("CreateNewPanelPage"));
            // Reopening shows 500 and 100, so neither value was cut back to fit the other.
            Assert.Equal((500, 100), (Get<int>(settings, "DelayedT1"), Get<int>(settings, "DelayedT2")));
        }

        /// <summary>
        /// Timers made on the wizard's own advance settings page are saved with the new panel and
        /// listed when its settings are opened again from Edit Panel.
        /// </summary>
        [Fact]
        public void DetectionTimersSetInTheWizardAreSavedWithThePanel()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            // The settings are opened from the wizard's create page before the panel exists.
            Wizard(home, "Office Tower", "Panel A", advance: create =>
            {
                var settings = Settings(create);
                NewTimer(settings, "DailyCommand", 8, 18);
                NewTimer(settings, "CustomRepeatCommand", 10, 14, "Saturday", "Sunday");
                Do(settings, "BackCommand");
                On("CreateNewPanelPage");
            });
            var panel = StoredPanel("Panel A");
            var stored = Rows<DetectionTimerDetailsModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", panel.GeneralOptionsID).OrderBy(t => t.StartTime).ToList();
            // The daily timer stores empty days and the custom one stores its two days.
            Assert.Equal(new[] { (RepeatMode.Daily, TimeSpan.FromHours(8), TimeSpan.FromHours(18), ""), (RepeatMode.Custom, TimeSpan.FromHours(10), TimeSpan.FromHours(14), "Saturday, Sunday") },
                stored.Select(t => (t.Repeatmode, t.StartTime, t.EndTime, t.RepeatDays)));

            OnMain(() => AndroidHost.PressBack());
            On("HomeProjectPanel");
            Menu(home, "Panel A", "Edit Panel");
            var reopened = Settings(On("CreateNewPanelPage"));
            // The two timers saved by the wizard are listed again when settings are reopened.
            Assert.Equal(2, Get<ObservableCollection<DetectionTimerDetailsViewModel>>(reopened, "ListOfTimers").Count);
        }

        /// <summary>
        /// A custom timer opened again from the wizard's settings page and given a new stop time
        /// keeps its days.
        /// </summary>
        [Fact]
        public void ACustomTimerOpenedAgainKeepsItsDays()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            Wizard(home, "Office Tower", "Panel A", advance: create =>
            {
                var settings = Settings(create);
                NewTimer(settings, "CustomRepeatCommand", 10, 14, "Saturday", "Sunday");
                // The only timer is opened again for editing.
                Do(settings, "SelectedTimerCommand", Get<ObservableCollection<DetectionTimerDetailsViewModel>>(settings, "ListOfTimers").Single());
                var timer = On("NewTimerPage");
                Set(timer, "SelectedStopTime", TimeSpan.FromHours(16));
                Do(timer, "SaveDeviceCommand");
                On("PanelSettings");
                Do(settings, "BackCommand");
                On("CreateNewPanelPage");
            });
            var stored = Assert.Single(Rows<DetectionTimerDetailsModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", StoredPanel("Panel A").GeneralOptionsID));
            // After the edit the stop time is 16 and the days are unchanged.
            Assert.Equal((RepeatMode.Custom, TimeSpan.FromHours(16), "Saturday, Sunday"), (stored.Repeatmode, stored.EndTime, stored.RepeatDays));
        }

        /// <summary>
        /// On the panel's page the devices of both loops are searched, filtered by type,
        /// one is edited, two are moved to another zone and one is deleted.
        /// </summary>
        [Fact]
        public void DevicesAreSearchedFilteredEditedRezonedAndDeleted()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            var details = Wizard(home, "Office Tower", "Panel A");
            var panelId = StoredPanel("Panel A").Id;
            // The panel page groups devices, and the groups are flattened to count and find them.
            List<DeviceDetailsViewModel> Shown() => Get<ObservableCollection<MoreDevicesUIViewModel>>(details, "ListOfViewDevices").SelectMany(group => group).ToList();
            // Four devices: three on loop 1 and one on loop 2.
            Assert.True(AndroidHost.RunUntil(() => Shown().Count == 4, TestPhone.Timeout));

            Do(details, "SearchCommand");
            Set(details, "FilterText", "kitchen");
            // "kitchen" finds the device labelled Kitchen, so the search ignores letter case.
            Assert.True(AndroidHost.RunUntil(() => Shown().Count == 1 && Shown()[0].DeviceDescription == "Kitchen", TestPhone.Timeout));
            Do(details, "CloseSearchCommand");
            Assert.True(AndroidHost.RunUntil(() => Shown().Count == 4, TestPhone.Timeout));

            Do(details, "FilterDevicesCommand");
            var filter = On("FilterDeviceListPage");
            // Only the Sounders filter is chosen, which leaves Bell.
            Do(filter, "ByOutputDeviceItemSelectedCommand", Get<IEnumerable<OutputDeviceFilter>>(filter, "ByOutputDeviceTypeFilterList").Single(f => f.FilterText == "Sounders"));
            Do(filter, "ApplyFilterCommand");
            On("PanelDetailsPage");
            Assert.True(AndroidHost.RunUntil(() => Shown().Count == 1 && Shown()[0].DeviceDescription == "Bell", TestPhone.Timeout));
            Do(details, "FilterDevicesCommand");
            filter = On("FilterDeviceListPage");
            // Clearing and applying brings all four devices back.
            Do(filter, "ClearFilterCommand");
            Do(filter, "ApplyFilterCommand");
            On("PanelDetailsPage");
            Assert.True(AndroidHost.RunUntil(() => Shown().Count == 4, TestPhone.Timeout));

            Do(details, "ItemSelectedCommand", Shown().Single(d => d.DeviceDescription == "Kitchen"));
            var device = On("CreateOrEditDevicePage");
            Set(device, "DeviceLabel", "Kitchen north");
            // Zone and level are chosen as text, and the stored rows get zone number 2's id and
            // level 2.
            Set(device, "AssignedZone", "Zone 2");
            Set(device, "AssignedLevel", "Level 2");
            Do(device, "SaveDeviceCommand");
            On("PanelDetailsPage");
            var zones = Zones(panelId);
            var kitchen = Devices(panelId).Single(d => d.DeviceAddress == "2");
            Assert.Equal(("Kitchen north", zones.Single(z => z.ZoneNumber == 2).Id, 2), (kitchen.Description, kitchen.ZoneID, kitchen.level));

            // "clear" empties the selection before devices are picked for a zone change.
            Do(details, "SelectZoneCommand", "clear");
            foreach (var address in new[] { "1", "101" })
                Do(details, "ItemSelectedCommand", Shown().First(d => d.DeviceModel.DeviceAddress == address));
            Do(details, "SelectZoneCommand", "changezone");
            var selectZone = On("SelectZonePage");
            // The zone page counts the two selected devices.
            Assert.Equal(2, Get<int>(selectZone, "NumberOfDevices"));
            Do(selectZone, "ItemSelectedCommand", Get<ObservableCollection<Zone>>(selectZone, "ZoneDetailList").Single(z => z.Address == 3));
            Do(selectZone, "DoneCommand");
            On("PanelDetailsPage");
            var zone3 = zones.Single(z => z.ZoneNumber == 3).Id;
            // The stored devices of loop 1 other than address 2 are addresses 1 and 101, and both
            // are now in zone 3.
            Assert.Equal(new[] { zone3, zone3 }, Devices(panelId).Where(d => d.LoopID == DatabaseUtility.GetListOfLoops(panelId)[0].Id && d.DeviceAddress != "2").Select(d => d.ZoneID));

            Do(details, "SelectZoneCommand", "clear");
            Do(details, "ItemSelectedCommand", Shown().Single(d => d.DeviceDescription == "Bell"));
            Do(details, "DeleteDevicesCommand");
            // The delete is confirmed before the sounder row goes.
            Answer("Delete Devices", DialogButtonType.Positive);
            Assert.True(AndroidHost.RunUntil(() => Shown().Count == 3, TestPhone.Timeout));
            Assert.DoesNotContain(Devices(panelId), d => d.Description == "Bell");
        }

        /// <summary>
        /// A zone is added (refused without a description) with two devices from the more
        /// devices page, then renamed.
        /// </summary>
        [Fact]
        public void ZonesAreAddedWithDevicesAndEdited()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            var details = Wizard(home, "Office Tower", "Panel A");
            var panelId = StoredPanel("Panel A").Id;
            Do(details, "ZonesTabCommand");
            // Six zones are listed after the wizard, so the zone added next is number 7.
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<ZoneDetailsViewModel>>(details, "ListOfZones").Count == 6, TestPhone.Timeout));
            Do(details, "AddDevicesCommand");
            var zone = On("AddZonePage");
            Assert.Equal(7, Get<int>(zone, "ZoneNumber"));
            // Without a description Done is refused with the "Zone Description" dialog.
            Do(zone, "DoneCommand");
            Answer("Zone Description", DialogButtonType.Positive);
            Set(zone, "ZoneDescription", "Plant room");
            Do(zone, "AddMoreCommand");
            var more = On("MoreDevicesPage");
            foreach (var address in new[] { "1", "2" })
                Do(more, "ItemSelectedCommand", Get<ObservableCollection<MoreDevicesUIViewModel>>(more, "ListOfDevices")[0].Single(d => d.DeviceModel.DeviceAddress == address));
            Do(more, "AddDevicesCommand");
            On("AddZonePage");
            Do(zone, "DoneCommand");
            On("PanelDetailsPage");
            var plantRoom = Zones(panelId).Single(z => z.ZoneNumber == 7);
            Assert.Equal("Plant room", plantRoom.ZoneDescription);
            // Addresses 1 and 2 are stored in the new zone.
            Assert.Equal(new[] { "1", "2" }, Devices(panelId).Where(d => d.ZoneID == plantRoom.Id).Select(d => d.DeviceAddress));

            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<ZoneDetailsViewModel>>(details, "ListOfZones").Any(z => z.ZoneNumber == 7), TestPhone.Timeout));
            // Tapping the zone opens the same page for editing.
            Do(details, "ZoneItemSelectedCommand", Get<ObservableCollection<ZoneDetailsViewModel>>(details, "ListOfZones").Single(z => z.ZoneNumber == 7));
            zone = On("AddZonePage");
            Set(zone, "ZoneDescription", "Plant room east");
            Do(zone, "DoneCommand");
            On("PanelDetailsPage");
            Assert.Equal("Plant room east", Zones(panelId).Single(z => z.ZoneNumber == 7).ZoneDescription);
            // Renaming keeps the zone's id, so its two devices stay in it.
            Assert.Equal(2, Devices(panelId).Count(d => d.ZoneID == plantRoom.Id));

            // A zone number whose zone was deleted is still offered between the others, and
            // naming it saves it again.
            DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneDetailsModel>(typeof(Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess.ZoneAccess), BaseDataAccess.DELETE, Zones(panelId).Single(z => z.ZoneNumber == 4).Id);
            // Back on the devices tab, the sounder is selected for a zone change.
            Do(details, "DevicesTabCommand");
            Do(details, "SelectZoneCommand", "clear");
            Do(details, "ItemSelectedCommand", Get<ObservableCollection<MoreDevicesUIViewModel>>(details, "ListOfViewDevices").SelectMany(group => group).First(d => d.DeviceModel.DeviceAddress == "101"));
            Do(details, "SelectZoneCommand", "changezone");
            var selectZone = On("SelectZonePage");
            // Zone 4 is still offered after its row was deleted.
            Do(selectZone, "ItemSelectedCommand", Get<ObservableCollection<Zone>>(selectZone, "ZoneDetailList").Single(z => z.Address == 4));
            // "editzone" opens entry for the chosen zone, and CreateNewZoneCommand saves it under
            // that number.
            Do(selectZone, "EditZoneCommand", "editzone");
            Set(selectZone, "NewZoneDescription", "Stores");
            Do(selectZone, "CreateNewZoneCommand");
            Do(selectZone, "DoneCommand");
            On("PanelDetailsPage");
            var stores = Zones(panelId).Single(z => z.ZoneNumber == 4);
            Assert.Equal("Stores", stores.ZoneDescription);
            // The saved zone 4 is a new row, and the sounder is placed in it.
            Assert.Equal(stores.Id, Devices(panelId).Single(d => d.DeviceAddress == "101").ZoneID);
        }

        /// <summary>
        /// A pattern is added with the panel's sounder, then on the logic tab all zones of
        /// pattern 2 are turned off and one of them set to a delay.
        /// </summary>
        [Fact]
        public void PatternsAreAddedWithOutputsAndTheirZoneModesSet()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            var details = Wizard(home, "Office Tower", "Panel A");
            var panelId = StoredPanel("Panel A").Id;
            Do(details, "ZonesTabCommand");
            // The zones tab is opened and loaded before the patterns tab.
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<ZoneDetailsViewModel>>(details, "ListOfZones").Count == 6, TestPhone.Timeout));
            Do(details, "PatternsCommand");
            Do(details, "AddDevicesCommand");
            var pattern = On("AddNewPatternPage");
            // Pattern numbers go on from the existing ones, so the new pattern is 6.
            Assert.Equal(6, Get<int>(pattern, "PatternNumber"));
            // Add More opened, left with Back and opened again stores the new pattern once.
            Do(pattern, "AddMoreCommand");
            On("MoreDevicesPage");
            OnMain(() => AndroidHost.PressBack());
            On("AddNewPatternPage");
            Do(pattern, "AddMoreCommand");
            var more = On("MoreDevicesPage");
            var outputs = Get<ObservableCollection<MoreDevicesUIViewModel>>(more, "ListOfDevices").SelectMany(group => group).ToList();
            // The sounder is the only output offered, and Assert.Single checks that.
            Do(more, "ItemSelectedCommand", Assert.Single(outputs));
            Do(more, "AddDevicesCommand");
            On("AddNewPatternPage");
            Do(pattern, "DoneCommand");
            On("PanelDetailsPage");
            var pattern6 = Rows<PatternDetailsModel>(typeof(PatternZoneAccess), "GetPatternZonesBasedonPanelID", panelId).Single(p => p.PatternNumber == 6);
            // The sounder's PatternID points to the row stored for pattern 6.
            Assert.Equal(pattern6.Id, Devices(panelId).Single(d => d.Description == "Bell").PatternID);

            Do(details, "LogicsTabCommand");
            // With the new pattern there are six.
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<PatternViewModel>>(details, "ListOfViewPatterns").Count == 6, TestPhone.Timeout));
            var pattern2 = Get<ObservableCollection<PatternViewModel>>(details, "ListOfViewPatterns")[1];
            Do(details, "PatternItemSelectedCommand", pattern2);
            // Tapping a pattern loads its zones, and the list is read again because it may be a
            // new object.
            Assert.True(AndroidHost.RunUntil(() => Get<ObservableCollection<PatternViewModel>>(details, "ListOfViewPatterns")[1].Count > 0, TestPhone.Timeout));
            pattern2 = Get<ObservableCollection<PatternViewModel>>(details, "ListOfViewPatterns")[1];
            Do(details, "AllZoneOffCommand", pattern2);
            // Zone 2 of the pattern is set to delayed with 30.
            Do(details, "PatternModeSelectedCommand", pattern2.Single(z => z.ZoneNumber == 2));
            Do(details, "SelectPatternModeCommand", "DELAYED");
            Set(details, "PatternDelayTime", 30);
            Do(details, "ClosePatternCommand");
            // The mappings of pattern ID 2 are keyed by ZoneID, and the check looks up key 2 as
            // the delayed zone.
            var modes = Rows<PatternZoneMapping>(typeof(PatternZoneAccess), "GetByPanelId", panelId).Where(m => m.PatternID == 2).ToDictionary(m => m.ZoneID, m => m.patternMode);
            Assert.Equal(PatternMode.DELAYED, modes[2]);
            Assert.All(modes.Where(m => m.Key != 2), m => Assert.Equal(PatternMode.OFF, m.Value));
            // The delay is stored on the pattern row, not on the zone mapping.
            Assert.Equal(30, Rows<PatternDetailsModel>(typeof(PatternZoneAccess), "GetPatternZonesBasedonPanelID", panelId).Single(p => p.PatternNumber == 2).PatternDelay);
        }

        /// <summary>
        /// The delay set on a zone of pattern 2 is kept when the pattern is closed, opened
        /// again and another of its zones turned on.
        /// </summary>
        [Fact]
        public void APatternsDelayIsKeptWhenThePatternIsOpenedAgain()
        {
            using var phone = new TestPhone();
            var home = Home(phone);
            var details = Wizard(home, "Office Tower", "Panel A");
            var panelId = StoredPanel("Panel A").Id;
            ObservableCollection<PatternViewModel> Patterns() => Get<ObservableCollection<PatternViewModel>>(details, "ListOfViewPatterns");
            Do(details, "LogicsTabCommand");
            // The wizard leaves five patterns.
            Assert.True(AndroidHost.RunUntil(() => Patterns().Count == 5, TestPhone.Timeout));
            Do(details, "PatternItemSelectedCommand", Patterns()[1]);
            Assert.True(AndroidHost.RunUntil(() => Patterns()[1].Count > 0, TestPhone.Timeout));
            Do(details, "PatternModeSelectedCommand", Patterns()[1].Single(z => z.ZoneNumber == 2));
            Do(details, "SelectPatternModeCommand", "DELAYED");
            Set(details, "PatternDelayTime", 30);
            Do(details, "ClosePatternCommand");
            // The pattern is tapped twice after closing before another of its zones is chosen.
            Do(details, "PatternItemSelectedCommand", Patterns()[1]);
            Do(details, "PatternItemSelectedCommand", Patterns()[1]);
            // Any zone other than 2 is turned on.
            Do(details, "PatternModeSelectedCommand", Patterns()[1].First(z => z.ZoneNumber != 2));
            Do(details, "SelectPatternModeCommand", "ON");
            Do(details, "ClosePatternCommand");
            // The pattern still has the delay of 30 after the second edit.
            Assert.Equal(30, Rows<PatternDetailsModel>(typeof(PatternZoneAccess), "GetPatternZonesBasedonPanelID", panelId).Single(p => p.PatternNumber == 2).PatternDelay);
        }
    }
}
