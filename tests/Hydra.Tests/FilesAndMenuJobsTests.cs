using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.QuickConfigAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using HydraCrossPlatform.ViewModels;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// The jobs on configuration files, event logs and the home's menus, each started from the
    /// screen the app starts it on.
    /// </summary>
    [Collection("Android host")]
    public class FilesAndMenuJobsTests
    {

        /// <summary>
        /// The logger is the process's: a test whose phone turned logging on turns it off at its
        /// end, as the end of the app's process does, so the next phone's start logs as its own
        /// setting says (not into this phone's deleted folder).
        /// </summary>
        static void EndOfProcess()
        {
            Xamarin.Forms.DependencyService.Get<Honeywell.EVVOTRO.Tools.Logger.DependencyServices.ILogger>().EnableLogger(false);
        }

        /// <summary>
        /// Does what the user does on the phone's main thread, as a tap is handled, and lets it
        /// run.
        /// </summary>
        static void OnMain(Action action)
        {
            bool done = false;
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => { action(); done = true; });
            Assert.True(AndroidHost.RunUntil(() => done, TestPhone.Timeout));
        }

        /// <summary>
        /// The home's rows come on screen, as the phone's list shows them, and the menu of its
        /// first panel opens from the row's "..." button.
        /// </summary>
        static void PanelMenu(HomeProjectPanelViewModel home)
        {
            var list = ((Xamarin.Forms.Layout<Xamarin.Forms.View>)((Xamarin.Forms.ContentPage)TestPhone.Current).Content).Children.OfType<Xamarin.Forms.ListView>().First();
            var row = (Xamarin.Forms.ViewCell)((Xamarin.Forms.ITemplatedItemsView<Xamarin.Forms.Cell>)list).TemplatedItems.GetGroup(0)[0];
            OnMain(() => ((Xamarin.Forms.StackLayout)row.View).Children.OfType<Xamarin.Forms.Button>().Single().Command.Execute(home.ListofPanelsGroupedJobsite[0][0]));
        }

        /// <summary>
        /// The popup menu's item with that title is tapped.
        /// </summary>
        static void Menu(string title)
        {
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.PopupMenus.Any(), TestPhone.Timeout));
            var menu = AndroidHost.PopupMenus.Last();
            var index = Enumerable.Range(0, menu.Menu.Size()).First(i => menu.Menu.GetItem(i).TitleFormatted.ToString() == title);
            OnMain(() => menu.PerformItemClick(index));
        }

        /// <summary>
        /// Waits for a dialog whose title or message starts with text and returns it.
        /// </summary>
        static AlertDialog Dialog(string text)
        {
            bool Shows(AlertDialog d) => (d.Title ?? "").StartsWith(text) || (d.Message ?? "").StartsWith(text);
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.Dialogs.Any(Shows), TestPhone.Timeout), "no dialog " + text + ": " + string.Join(" | ", AndroidHost.Dialogs.Select(d => d.Title + " " + d.Message)));
            return AndroidHost.Dialogs.Last(Shows);
        }

        /// <summary>
        /// Answers the dialog whose title or message starts with text.
        /// </summary>
        static void Answer(string text, DialogButtonType button)
        {
            var dialog = Dialog(text);
            OnMain(() => dialog.PerformClick(button));
        }

        /// <summary>
        /// Types into the passcode prompt and confirms it.
        /// </summary>
        static void Passcode(string title, string code)
        {
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.Dialogs.Any(d => d.Message == title), TestPhone.Timeout), "no prompt " + title);
            var prompt = AndroidHost.Dialogs.Last(d => d.Message == title);
            ((EditText)prompt.View).Text = code;
            OnMain(() => prompt.PerformClick(DialogButtonType.Positive));
        }

        /// <summary>
        /// A Pluto panel as the app saves one read from a panel.
        /// </summary>
        static void ReadPlutoPanel(HomeProjectPanelViewModel home)
        {
            var agent = new CommonCommissioningProfileAgent();
            var read = new PanelModel();
            agent.LoadModelsListFromStruct(agent.ConvertByteArrayToImpexFileStruct(agent.FillCommStructWithPanelData(PlutoPanel())), read);
            home.LoadPanelDatafromConfigfile(read, true).Wait();
        }

        /// <summary>
        /// A Pluto panel with two loops, its first zone, a smoke sensor, onboard inputs and
        /// outputs and two relay cards.
        /// </summary>
        static PanelModel PlutoPanel()
        {
            var panel = new PanelModel { Label = "North wing", NoOfLoops = 2, Variant = PanelVariant.SmartXEN, NextServiceDate = new DateTime(2030, 1, 2), Site = new SiteModel { Label = "Warehouse" } };
            panel.Zones = Enumerable.Range(1, 160).Select(z => new ZoneModel { ZoneNumber = z, ZoneDescription = z == 1 ? "Office" : "Zone " + z, IsAvailable = z == 1 }).ToList();
            var loop = new LoopModel { LoopNumber = 1 };
            loop.Detectors.Add(new DetectorsModel { DeviceAddress = "1", DeviceTypeId = DeviceType.Optical_Smoke, Description = "Office smoke", ZoneDetails = panel.Zones[0], Action = DeviceAction.Fire });
            panel.Loops.Add(loop);
            panel.Loops.Add(new LoopModel { LoopNumber = 2 });
            foreach (var input in new[] { OnBoardInput.KeySwitch, OnBoardInput.MonitoredInput1, OnBoardInput.MonitoredInput2 })
                panel.OnBoardInput.Add(new OnboardInputModel { OnboardInputTypeId = input });
            foreach (var output in new[] { OnBoardOutput.Sounder1, OnBoardOutput.Sounder2, OnBoardOutput.ProgRelay })
                panel.OnBoardOutput.Add(new OnboardOutputModel { OnboardOutputTypeId = output, OnBoardIOProgZones = { new ProgZoneMapModel { Zone = panel.Zones[0], ProgZonesType = ProgZoneType.ON } } });
            foreach (var card in new[] { RelayCard.ARE, RelayCard.Relay8 })
                panel.RelayModels.Add(new RelayModel { RelayCardType = card, Label = card.ToString(), RelayProgZones = { new ProgZoneMapModel { Zone = panel.Zones[0], ProgZonesType = ProgZoneType.ON } } });
            return panel;
        }

        /// <summary>
        /// The home's settings menu, opened from its "More" button.
        /// </summary>
        static void SettingsMenu(HomeProjectPanelViewModel home, string item)
        {
            OnMain(() => home.PageSettingsCommand.Execute(TestPhone.Current.FindByName("btnSettings")));
            Menu(item);
        }

        static string ExportFolder(TestPhone phone) => Path.Combine(phone.Root, "sdcard", ".SmartConfig", "Export");

        /// <summary>
        /// Imports the file put in the Download folder from the home's menu, as a user picks it.
        /// </summary>
        static void Import(HomeProjectPanelViewModel home, string file, byte[] data, string passcode, bool homeButton = false)
        {
            File.WriteAllBytes(Path.Combine(AndroidHost.DownloadPath, file), data);
            if (homeButton)
                OnMain(() => home.OpenConfigfilehere.Execute(null));
            else
                SettingsMenu(home, "Open Saved Configuration");
            var picker = Dialog("Download");
            OnMain(() => picker.PerformItemClick(picker.Items.ToList().IndexOf(file)));
            if (passcode != null)
                Passcode("Please enter passcode", passcode);
        }

        /// <summary>
        /// A Pluto panel read in is exported from its menu with a passcode, shared, and imported
        /// from the file the other phone picks: the panel is back in PlutoDB and on the home.
        /// </summary>
        [Fact]
        public void PlutoConfigurationFileIsExportedSharedAndImported()
        {
            string name;
            byte[] file;
            using (var phone = new TestPhone())
            {
                ReadPlutoPanel(phone.StartAtHome());
                phone.Start();
                var home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
                Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.Count == 1, TestPhone.Timeout));
                PanelMenu(home);
                Menu("Share Configuration File");
                Passcode("Please set passcode", "12345678");
                Answer("Share Configuration File", DialogButtonType.Positive);
                Assert.True(AndroidHost.RunUntil(() => AndroidHost.ExternalIntents.Any(), TestPhone.Timeout));
                var exported = Directory.GetFiles(ExportFolder(phone)).Single();
                var shared = (Intent)AndroidHost.ExternalIntents.Last().GetParcelableExtra(Intent.ExtraIntent);
                Assert.Equal(Intent.ActionSend, shared.Action);
                Assert.EndsWith("/" + Path.GetFileName(exported), shared.GetParcelableExtra(Intent.ExtraStream).ToString());
                (name, file) = (Path.GetFileName(exported), File.ReadAllBytes(exported));
            }

            using (var other = new TestPhone())
            {
                var home = other.StartAtHome();
                Import(home, name, file, "12345678");
                Dialog("Configuration has been successfully imported");
                var imported = home.ListofPanelsGroupedJobsite.Single().Single();
                Assert.Equal("North wing", imported.PanelPlutoModel.Label);
                var stored = home.GetPanelModelFromPanelID(imported.PanelPlutoModel.Id);
                Assert.Equal("Office smoke", stored.Loops.Single(l => l.LoopNumber == 1).Detectors.Single().Description.TrimEnd('\0'));
            }
        }

        /// <summary>
        /// A Hydra panel with one loop, saved as the quick-configure wizard saves it, in a project
        /// of the home.
        /// </summary>
        static void SaveHydraPanel()
        {
            int siteId = (int)DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.SAVE, new SiteModel { Label = "Depot" });
            int optionsId = (int)DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.SAVE, new GeneralOptionsDataModel());
            var device = new DeviceDetailModel { DeviceAddress = "1", DeviceType = "Optical Smoke", BaseType = BaseType.OPT, DeviceCategory = DevCategory.Sensors, ZoneDetails = new ZoneDetailsModel { ZoneNumber = 3, ZoneDescription = "Lobby" } };
            var panel = new PanelDetailsModel { PanelName = "East block", ProjectID = siteId, GeneralOptionsID = optionsId, NumberOfLoops = 1, ListofLoops = new System.Collections.Generic.List<LoopDetailsModel> { new LoopDetailsModel { LoopName = "Loop 1", ListofDevices = { device } } } };
            ((System.Threading.Tasks.Task<int>)DataPersistence.HydraPersistenceInstance.PerformOperation<QuickConfigAccess>(typeof(QuickConfigAccess), BaseDataAccess.SAVE, panel)).Wait();
        }

        /// <summary>
        /// A Hydra panel is exported from its menu (in-app billing is off as the code has it, so
        /// no purchase step comes first) and shared, and the file is imported through WelnoTec's
        /// importer without a passcode.
        /// </summary>
        [Fact]
        public void HydraConfigurationFileIsExportedSharedAndImported()
        {
            string name;
            byte[] file;
            using (var phone = new TestPhone())
            {
                phone.StartAtHome();
                SaveHydraPanel();
                phone.Start();
                var home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
                Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.Count == 1, TestPhone.Timeout));
                PanelMenu(home);
                Menu("Share Configuration File");
                Answer("Share Configuration File", DialogButtonType.Positive);
                Assert.True(AndroidHost.RunUntil(() => AndroidHost.ExternalIntents.Any(), TestPhone.Timeout));
                var exported = Directory.GetFiles(ExportFolder(phone)).Single();
                Assert.StartsWith("Hydra_East_block_", Path.GetFileName(exported));
                (name, file) = (Path.GetFileName(exported), File.ReadAllBytes(exported));
            }

            using (var other = new TestPhone())
            {
                var home = other.StartAtHome();
                Import(home, name, file, null);
                Dialog("Configuration has been successfully imported");
                var imported = home.ListofPanelsGroupedJobsite.Single().Single().PanelHydraModel;
                Assert.Equal(("Depot", "East block"), (home.ListofPanelsGroupedJobsite.Single().JobTitle, imported.PanelName));
                var zones = (System.Collections.Generic.List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess), "GetZonesforPanel", imported.Id);
                Assert.Equal("Lobby", zones.Cast<ZoneDetailsModel>().Single(z => z.ZoneNumber == 3).ZoneDescription);
            }
        }

        /// <summary>
        /// The home's "Open saved file" adds the file's panel whichever panel's menu was opened
        /// before: after a Hydra panel's menu, a Hydra file and then a Pluto file each add one.
        /// </summary>
        [Fact]
        public void OpenSavedFileAddsThePanelAfterAPanelMenu()
        {
            using var phone = new TestPhone();
            phone.StartAtHome();
            SaveHydraPanel();
            phone.Start();
            var home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.Count == 1, TestPhone.Timeout));
            var hydraFile = new Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelModelExporter().ExportModelAsync(home.ListofPanelsGroupedJobsite[0][0].PanelHydraModel.Id, "1.0", DataPersistence.HydraPersistenceInstance.GetDBVersion(), new JobSiteModel { SiteName = "Annex" }).Result.GetJsonString();
            var plutoFile = new Honeywell.EVVOTRO.Tools.CyberSecurity.PlutoFileExportToUsb().WriteBytesToFile(new CommonCommissioningProfileAgent().FillCommStructWithPanelData(PlutoPanel()), "12345678");
            foreach (var (file, data, passcode) in new[] { ("Hydra_East_block.txt", System.Text.Encoding.UTF8.GetBytes(hydraFile), null), ("SmartConfig_101010.txt", plutoFile, "12345678") })
            {
                PanelMenu(home);
                OnMain(() => AndroidHost.PopupMenus.Last().Dismiss());
                Import(home, file, data, passcode, homeButton: true);
                Answer("Configuration has been successfully imported", DialogButtonType.Positive);
            }
            var panels = home.ListofPanelsGroupedJobsite.SelectMany(group => group).ToList();
            Assert.Equal(2, panels.Count(p => p.PanelHydraModel != null));
            Assert.Equal("North wing", panels.Single(p => p.PanelPlutoModel != null).PanelPlutoModel.Label);
        }

        /// <summary>
        /// A Hydra file whose project already holds a Pluto panel is imported into that project.
        /// </summary>
        [Fact]
        public void HydraFileIsImportedIntoAProjectWithAPlutoPanel()
        {
            using var phone = new TestPhone();
            ReadPlutoPanel(phone.StartAtHome());
            SaveHydraPanel();
            phone.Start();
            var home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.Count == 2, TestPhone.Timeout));
            var hydraId = home.ListofPanelsGroupedJobsite.SelectMany(group => group).Single(p => p.PanelHydraModel != null).PanelHydraModel.Id;
            var hydraFile = new Honeywell.EVVOTRO.Tools.WelnoTec.Export.PanelModelExporter().ExportModelAsync(hydraId, "1.0", DataPersistence.HydraPersistenceInstance.GetDBVersion(), new JobSiteModel { SiteName = "Warehouse" }).Result.GetJsonString();
            Import(home, "Hydra_East_block.txt", System.Text.Encoding.UTF8.GetBytes(hydraFile), null);
            Answer("Configuration has been successfully imported", DialogButtonType.Positive);
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.SingleOrDefault(g => g.JobTitle == "Warehouse")?.Count == 2, TestPhone.Timeout));
        }

        /// <summary>
        /// Files the importer refuses, each with its message, leaving the store as it was: a file
        /// that is not a configuration file, a Pluto file with the wrong passcode, and a Hydra file
        /// of another database scheme.
        /// </summary>
        [Fact]
        public void FilesThatAreNotConfigurationFilesAreRefused()
        {
            using var phone = new TestPhone();
            ReadPlutoPanel(phone.StartAtHome());
            phone.Start();
            var home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsForSelectedJobsite.Count == 1, TestPhone.Timeout));
            var agent = new CommonCommissioningProfileAgent();
            var panelFile = new Honeywell.EVVOTRO.Tools.CyberSecurity.PlutoFileExportToUsb().WriteBytesToFile(agent.FillCommStructWithPanelData(home.GetPanelModelFromPanelID(home.ListofPanelsForSelectedJobsite[0].PanelPlutoModel.Id)), "12345678");

            void Refused(string file, byte[] data, string passcode, string reason)
            {
                Import(home, file, data, passcode);
                Answer("Failed to import configuration file. " + reason, DialogButtonType.Positive);
                Assert.Single(home.ListofPanelsForSelectedJobsite);
            }
            Refused("notes.txt", System.Text.Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("Meeting notes, not a panel. ", 10))), "12345678", "Incorrect passcode");
            Refused("SmartConfig_101010.txt", panelFile, "87654321", "Incorrect passcode");
            Refused("Hydra_old.txt", System.Text.Encoding.UTF8.GetBytes("{\"DatabaseVersion\": 99}"), null, "Data scheme of configuration file does not match local database scheme");
        }

        /// <summary>
        /// Ten taps on the About page's icon turn logging on: the setting is kept, and the next
        /// start turns the logger and the communication log on and offers Export Logs.
        /// </summary>
        [Fact]
        public void LoggingTurnedOnFromAboutIsKeptAcrossRuns()
        {
            using var phone = new TestPhone();
            try
            {
                var home = phone.StartAtHome();
                SettingsMenu(home, "About Us");
                Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HydraCrossPlatform.Views.HelpPageView, TestPhone.Timeout));
                var about = (HelpPageViewModel)TestPhone.Current.BindingContext;
                for (int i = 0; i < 10; i++)
                    OnMain(() => about.EnableLoggerCommand.Execute(null));
                Assert.Equal("Logger Enabled!!", AndroidHost.Toasts.Last());

                phone.Start();
                home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
                Assert.True(HydraCrossPlatform.Helpers.Settings.LoggerEnabled);
                Assert.True(Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.IsLogging);
                OnMain(() => home.PageSettingsCommand.Execute(TestPhone.Current.FindByName("btnSettings")));
                var menu = AndroidHost.PopupMenus.Last().Menu;
                Assert.Equal("Export Logs", menu.GetItem(menu.Size() - 1).TitleFormatted.ToString());
            }
            finally
            {
                EndOfProcess();
            }
        }

        /// <summary>
        /// Export Logs zips the log database and the communication logs and hands the zip to a
        /// mail app.
        /// </summary>
        [Fact]
        public void LogsAreExportedAsZipAndShared()
        {
            using var phone = new TestPhone();
            try
            {
                phone.StartAtHome();
                HydraCrossPlatform.Helpers.Settings.LoggerEnabled = true;
                phone.Start();
                SettingsMenu((HomeProjectPanelViewModel)TestPhone.Current.BindingContext, "Export Logs");
                Assert.True(AndroidHost.RunUntil(() => AndroidHost.ExternalIntents.Any(), TestPhone.Timeout));
                var mail = AndroidHost.ExternalIntents.Last();
                var zip = Path.Combine(phone.Root, "sdcard", ".SmartConfig", "LogsBackUp.zip");
                Assert.Equal((Intent.ActionSend, "message/rfc822", "file://" + zip), (mail.Action, mail.Type, mail.GetParcelableExtra(Intent.ExtraStream).ToString()));
                using var archive = System.IO.Compression.ZipFile.OpenRead(zip);
                Assert.Contains("Logs.db3", archive.Entries.Select(e => e.Name));
            }
            finally
            {
                EndOfProcess();
            }
        }

        /// <summary>
        /// Contact Us calls and mails the region's number and address through the phone's apps.
        /// </summary>
        [Fact]
        public void ContactUsCallsAndMails()
        {
            using var phone = new TestPhone();
            SettingsMenu(phone.StartAtHome(), "Contact Us");
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HydraCrossPlatform.Views.ContactUsPage, TestPhone.Timeout));
            var buttons = ((Xamarin.Forms.StackLayout)((Xamarin.Forms.ContentPage)TestPhone.Current).Content).Children.OfType<Xamarin.Forms.Button>().ToList();
            foreach (var apac in buttons.Take(2))
                OnMain(() => apac.Command.Execute(apac.CommandParameter));
            var call = AndroidHost.ExternalIntents[0];
            var mail = (Intent)AndroidHost.ExternalIntents[1].GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal((Intent.ActionDial, "tel:555-0101"), (call.Action, call.Data.ToString()));
            Assert.Equal((Intent.ActionSendto, "mailto:apac.support@example.com"), (mail.Action, mail.Data.ToString()));
        }

        /// <summary>
        /// The FAQs and the privacy policy open in the web page, from the app's assets.
        /// </summary>
        [Fact]
        public void FaqsAndPrivacyPolicyShowTheirPages()
        {
            using var phone = new TestPhone();
            var home = phone.StartAtHome();
            foreach (var (item, page) in new[] { ("Zenrerio FAQs", "FAQ/Hydra_FAQs.htm"), ("SMX/STX FAQs", "FAQ/FAQs.htm"), ("Privacy Policy", "EULA.htm") })
            {
                SettingsMenu(home, item);
                Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HydraCrossPlatform.Views.WebPage, TestPhone.Timeout));
                var web = (Xamarin.Forms.WebView)TestPhone.Current.FindByName("LicenseWebView");
                Assert.Equal("file:///android_asset/" + page, ((Xamarin.Forms.UrlWebViewSource)web.Source).Url);
                OnMain(() => AndroidHost.PressBack());
                Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HydraCrossPlatform.Views.HomeProjectPanel, TestPhone.Timeout));
            }
        }

        /// <summary>
        /// The rating prompt shows from the fifth start; Rate Us asks the store for the app's
        /// review page and is kept, so the prompt no longer shows.
        /// </summary>
        [Fact]
        public void RateAppAsksTheStoreAndIsKept()
        {
            using var phone = new TestPhone();
            var home = phone.StartAtHome();
            for (int i = 0; i < 5 && !home.RateAppVisible; i++)
            {
                phone.Start();
                home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
                AndroidHost.RunUntil(() => home.ListofUsers.Count == 1, TestPhone.Timeout);
            }
            Assert.True(home.RateAppVisible);
            OnMain(() => home.RateAppCommand.Execute(null));
            Assert.Equal(AndroidHost.PackageName, Plugin.StoreReview.CrossStoreReview.Current.RequestedAppIds.Last());

            phone.Start();
            home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
            Assert.True(AndroidHost.RunUntil(() => home.ListofUsers.Count == 1, TestPhone.Timeout));
            Assert.True(((UserModel)home.ListofUsers[0]).IsAppRated);
            Assert.False(home.RateAppVisible);
        }

        /// <summary>
        /// With Bluetooth off, connecting offers to switch it on; the request turns it on and the
        /// next search finds the panels.
        /// </summary>
        [Fact]
        public void BluetoothIsTurnedOnWhenConnectingFindsItOff()
        {
            using var phone = new TestPhone();
            var home = phone.StartAtHome();
            AndroidHost.BluetoothOn = false;
            OnMain(() => home.ConnectPanelCommand.Execute(null));
            Assert.True(AndroidHost.RunUntil(() => home.SwitchBluetooth, TestPhone.Timeout));
            OnMain(() => home.SwitchBluetoothCommand.Execute(null));
            Assert.Equal(Android.Bluetooth.BluetoothAdapter.ActionRequestEnable, AndroidHost.ExternalIntents.Last().Action);
            Assert.True(AndroidHost.BluetoothOn);
            OnMain(() => home.ConnectPanelCommand.Execute(null));
            Assert.True(AndroidHost.RunUntil(() => home.Devices.Count == 2, TestPhone.Timeout));
        }

        /// <summary>
        /// Back on the home asks before closing: Cancel keeps the app, Close ends it.
        /// </summary>
        [Fact]
        public void BackOnTheHomeClosesTheAppAfterConfirming()
        {
            using var phone = new TestPhone();
            phone.StartAtHome();
            OnMain(() => AndroidHost.PressBack());
            Answer("Close App", DialogButtonType.Negative);
            Assert.False(AndroidHost.ProcessKilled);
            OnMain(() => AndroidHost.PressBack());
            Answer("Close App", DialogButtonType.Positive);
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.ProcessKilled, TestPhone.Timeout));
        }

        /// <summary>
        /// Starts at the home with the panel in store and connects to it from its menu, entering
        /// the level-3 code when the panel asks for it (Hydra).
        /// </summary>
        static HomeProjectPanelViewModel ConnectFromMenu(TestPhone phone, string level3Code)
        {
            phone.Start();
            var home = (HomeProjectPanelViewModel)TestPhone.Current.BindingContext;
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite.Count == 1, TestPhone.Timeout));
            PanelMenu(home);
            Menu("Connect to Panel");
            Assert.True(AndroidHost.RunUntil(() => home.Devices.Count == 1, TestPhone.Timeout));
            OnMain(() => home.DeviceItemSelectedCommand.Execute(home.Devices[0]));
            if (level3Code != null)
            {
                Assert.True(AndroidHost.RunUntil(() => home.Level3AccessVisible, TestPhone.Timeout));
                OnMain(() => home.PassCodeChar = level3Code);
                OnMain(() => home.ConnectToPanelCommand.Execute(null));
            }
            Assert.True(AndroidHost.RunUntil(() => home.ListofPanelsGroupedJobsite[0][0].IsPanelConnected, TestPhone.Timeout));
            return home;
        }

        /// <summary>
        /// The Pluto event log: retrieved from the connected panel, kept in PlutoDB, listed,
        /// narrowed to fire events, exported and shared.
        /// </summary>
        [Fact]
        public void PlutoEventLogIsListedFilteredExportedAndShared()
        {
            using var phone = new TestPhone();
            ReadPlutoPanel(phone.StartAtHome());
            var home = ConnectFromMenu(phone, null);
            OnMain(() => home.ItemSelectedCommand.Execute(home.ListofPanelsGroupedJobsite[0][0]));
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HydraCrossPlatform.Views.PlutoPanelDetailsPage, TestPhone.Timeout));
            var panel = (PlutoPanelDetailsPageViewModel)TestPhone.Current.BindingContext;
            Assert.True(AndroidHost.RunUntil(() => !panel.IsLoadingText, TestPhone.Timeout));

            OnMain(() => panel.EventsTabCommand.Execute(null));
            OnMain(() => panel.RetieveEventsCommand.Execute(null));
            Assert.True(AndroidHost.RunUntil(() => panel.ListOfEventLogs.Count == 3, TestPhone.Timeout));
            Assert.Equal(3, ((System.Collections.Generic.List<PlutoEventDetails>)DataPersistence.PersistenceInstance.PerformOperation<PlutoEventDetailsDataAccess>(typeof(PlutoEventDetailsDataAccess), "GetEventsByPanelId", panel.PanelDetails.PanelPlutoModel.Id)).Count);
            OnMain(() => panel.Selectedeventfilter = HydraCrossPlatform.ViewModels.UIModels.EventFilters.Fire);
            Assert.True(AndroidHost.RunUntil(() => panel.ListOfEventLogs.Count == 1, TestPhone.Timeout));
            Assert.Equal("1 Events", panel.NumberofEventsText);

            OnMain(() => panel.MoreInfoPanelCommand.Execute(TestPhone.Current.FindByName("Btnmoreinfo")));
            var lines = ExportAndShareEvents();
            Assert.Equal("1  Fire Alarm  09 March 2024  14:05  Optical Smoke in Zone 2 L1 D5", lines[1]);
        }

        /// <summary>
        /// The Hydra event log: retrieved from the connected panel after its level-3 code, listed,
        /// narrowed to fire events, exported and shared.
        /// </summary>
        [Fact]
        public void HydraEventLogIsListedFilteredExportedAndShared()
        {
            using var phone = new TestPhone();
            phone.StartAtHome();
            SaveHydraPanel();
            var home = ConnectFromMenu(phone, phone.Hydra.Level3Code);
            OnMain(() => home.ItemSelectedCommand.Execute(home.ListofPanelsGroupedJobsite[0][0]));
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HydraCrossPlatform.Views.PanelDetailsPage, TestPhone.Timeout));
            var panel = (PanelDetailsPageViewModel)TestPhone.Current.BindingContext;

            OnMain(() => panel.EventsTabCommand.Execute(null));
            OnMain(() => panel.RetieveEventsCommand.Execute(null));
            Assert.True(AndroidHost.RunUntil(() => panel.ListOfEventLogs.Count == 3, TestPhone.Timeout));
            OnMain(() => panel.Selectedeventfilter = HydraCrossPlatform.ViewModels.UIModels.EventFilters.Fire);
            Assert.True(AndroidHost.RunUntil(() => panel.ListOfEventLogs.Count == 1, TestPhone.Timeout));

            OnMain(() => panel.MoreInfoPanelCommand.Execute(TestPhone.Current.FindByName("btnMore")));
            var lines = ExportAndShareEvents();
            Assert.StartsWith("1  FIRE ALARM  9 Mar 2024  14:5:30  P0-L1-D5-Zone 2", lines[1]);
        }

        /// <summary>
        /// Export Events from the open menu: the file is written, shared, and its lines returned.
        /// </summary>
        static string[] ExportAndShareEvents()
        {
            Menu("Export Events");
            var exported = Dialog("Events has been exported");
            var path = exported.Message.Split('\n')[1];
            OnMain(() => exported.PerformClick(DialogButtonType.Positive));
            Assert.True(AndroidHost.RunUntil(() => AndroidHost.ExternalIntents.Any(), TestPhone.Timeout));
            var shared = (Intent)AndroidHost.ExternalIntents.Last().GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal(Intent.ActionSend, shared.Action);
            Assert.EndsWith("/" + Path.GetFileName(path), shared.GetParcelableExtra(Intent.ExtraStream).ToString());
            var lines = File.ReadAllLines(path);
            Assert.Equal("EventId  Event Name  Event Date  Event Time  Event Details", lines[0]);
            return lines;
        }

        /// <summary>
        /// Disconnect from the panel's menu ends the link: the panel no longer shows connected.
        /// </summary>
        [Fact]
        public void DisconnectFromPanelEndsTheConnection()
        {
            using var phone = new TestPhone();
            ReadPlutoPanel(phone.StartAtHome());
            var home = ConnectFromMenu(phone, null);
            PanelMenu(home);
            Menu("Disconnect from Panel");
            Assert.True(AndroidHost.RunUntil(() => !home.ListofPanelsGroupedJobsite[0][0].IsPanelConnected, TestPhone.Timeout));
        }
    }
}
