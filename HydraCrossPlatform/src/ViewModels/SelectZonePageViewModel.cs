/*
 * Backs a page where the user picks the zone for the devices already marked as selected on a
 * panel, and can create or rename zones. InitializeAsync takes the panel from navigation data and
 * builds ZoneDetailList, sorted by address and without 161. It draws on saved zone records, the
 * zones found on the panel's devices and default "Zone N" entries, or only on the Pluto store for
 * non-MorleyDXc panels. A choice comes in through ItemSelectedCommand or the "ZoneSelected"
 * message and enables Done. The new/edit popup fields drive ExecuteNewZone, which gates
 * CreateNewZoneCommand. The zoneID field carries the saved zone record's id from create or select
 * into DoneCommandAsync, which writes the zone into every selected device and sends
 * "ZoneAssigned".
 */
#region Using Directives

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using HydraCrossPlatform.Common;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using HydraCrossPlatform.Utils;
using System;

#endregion

namespace HydraCrossPlatform.ViewModels
{
    public class SelectZonePageViewModel : ViewModelBase
    {
        #region Fields

        #region FieldIdentification

        /// <summary>
        /// Panel received as navigation data. Its loops supply the selected devices, and an Id
        /// above 0 decides whether zone changes are written to the database.
        /// </summary>
        private PanelSiteViewModel panelDetails;
        private ObservableCollection<Zone> zoneDetailList;
        /// <summary>
        /// Count of selected devices, set by InitializeAsync only when at least one device is
        /// selected.
        /// </summary>
        private int numberOfDevices;
        private Zone selectedZone;
        /// <summary>
        /// Gate for DoneCommandAsync, true once a zone is selected. OnSelectItem writes this field
        /// directly, so bound views get no change notice from that path.
        /// </summary>
        private bool executeDoneCommand;
        private bool isNewZone;
        private string newZoneNumber = string.Empty;
        private string newZoneDescription = string.Empty;
        /// <summary>
        /// True only while both NewZoneNumber and NewZoneDescription are non-blank; the two setters
        /// recompute it.
        /// </summary>
        private bool executeNewZone;
        private bool isEditZoneEnabled;
        private string labelHeaderName = string.Empty;
        private string createButtonName = string.Empty;
        private bool isNewZoneNumberEntryEnabled;
        /// <summary>
        /// Id of the saved zone record last looked up, saved or updated by create, select or Done.
        /// DoneCommandAsync copies it into each device's ZoneDetails.Id and ZoneID.
        /// </summary>
        private int zoneID;

        #endregion

        #endregion

        #region Constructor

        public SelectZonePageViewModel()
        {
            // The lazy getter creates the empty collection here, so ZoneDetailList is never null
            // when read.
            foreach (var zoneItem in ZoneDetailList)
            {
                zoneItem.IsSelected = false;
            }
        }

        #endregion

        #region Properties

        public PanelSiteViewModel PanelDetails
        {
            get
            {
                return panelDetails;
            }
            set
            {
                panelDetails = value;
                RaisePropertyChanged(() => PanelDetails);
            }
        }

        public int NumberOfDevices
        {
            get { return numberOfDevices; }
            set
            {
                numberOfDevices = value;
                RaisePropertyChanged(() => NumberOfDevices);
            }
        }

        public ObservableCollection<Zone> ZoneDetailList
        {
            get
            {
                // Created on first read, so a null assigned through the setter is replaced by a
                // fresh empty collection on the next read.
                if (zoneDetailList == null)
                {
                    zoneDetailList = new ObservableCollection<Zone>();
                }
                return zoneDetailList;
            }
            set
            {
                zoneDetailList = value;
                RaisePropertyChanged(() => ZoneDetailList);
            }
        }

        public bool ExecuteDoneCommand
        {
            get { return executeDoneCommand; }
            set
            {
                executeDoneCommand = value;
                RaisePropertyChanged(() => ExecuteDoneCommand);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command for done button
        /// </summary>
        public System.Windows.Input.ICommand DoneCommand
        {
            // Each read of the property builds a new Command around the same handler.
            get { return new Command(DoneCommandAsync); }
        }

        /// <summary>
        /// Command for create new zone
        /// </summary>
        public System.Windows.Input.ICommand CreateNewZoneCommand
        {
            get { return new Command(CreateNewZoneCommandAsync); }
        }

        /// <summary>
        /// Validates the popup's number, then either inserts a new zone at the top of the list or
        /// renames the matching one, and persists the change. Saved panels update ZoneDetailsModel
        /// records, and Pluto panels also update the Pluto store. Ends by clearing and closing the
        /// popup.
        /// </summary>
        private async void CreateNewZoneCommandAsync()
        {
            if (ExecuteNewZone)
            {
                int number = 0;
                // Matches by text against each address's ToString, so "07" finds no zone even
                // though it parses to 7 below.
                Zone zoneSearched = ZoneDetailList != null && ZoneDetailList.Count == 0 ? null : ZoneDetailList.Where(z => z.Address.ToString() == NewZoneNumber).ToList().FirstOrDefault();

                // Only non-numeric text and values above 160 are turned away here, both with the
                // same alert.
                if (!int.TryParse(NewZoneNumber, out number) || number > 160)
                {
                    Device.BeginInvokeOnMainThread(async () => await DialogService.ShowAlertAsync("Zone no. cannot be greater than 160.", "Invalid Zone no.", "OK"));
                    return;
                }
                // In new-zone mode an address already in the list is refused. In edit mode the
                // same match means renaming that zone.
                if (zoneSearched != null && LabelHeaderName == AppResources.newzone && zoneSearched.Address == number)
                {
                    Device.BeginInvokeOnMainThread(async () => await DialogService.ShowAlertAsync("A Zone with selected Zone no. already exists. Please assign a different Zone no.", "Invalid Zone no.", "OK"));
                    return;
                }
                // Clears every icon so that only the zone inserted next carries "newicon.png".
                foreach (var item in ZoneDetailList)
                {
                    item.ImageUrl = string.Empty;
                }
                if (zoneSearched == null)
                {
                    // Inserted at index 0 rather than in address order, which is why the save
                    // below reads ZoneDetailList[0].
                    ZoneDetailList.Insert(0,
                    new Zone
                    {
                        Address = int.Parse(NewZoneNumber),
                        Description = NewZoneDescription,
                        ImageUrl = "newicon.png"
                    });
                    // An Id of 0 or less means the panel has no saved record, so the new zone
                    // exists only in the list.
                    if (PanelDetails.Id > 0)
                    {
                        this.zoneID = DatabaseUtility.SaveZoneDetails(new ZoneDetailsModel { PanelID = this.PanelDetails.Id, ZoneDescription = ZoneDetailList[0].Description, ZoneNumber = ZoneDetailList[0].Address });
                    }
                }
                else
                {
                    zoneSearched.Description = NewZoneDescription;

                    if (PanelDetails.Id > 0)
                    {
                        // Takes the first saved record with this number. A zone from the default
                        // fill that was never saved is saved now.
                        var z = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id).Where(x => (x as ZoneDetailsModel).ZoneNumber == zoneSearched.Address).FirstOrDefault() ?? new ZoneDetailsModel { PanelID = PanelDetails.Id, ZoneNumber = zoneSearched.Address };
                        (z as ZoneDetailsModel).ZoneDescription = NewZoneDescription;
                        // A record that already has an Id is updated; the one built above with no
                        // Id is saved as new. Either call's return becomes zoneID.
                        this.zoneID = z.Id > 0 ? DatabaseUtility.UpdateZoneDetails(z as ZoneDetailsModel) : DatabaseUtility.SaveZoneDetails(z as ZoneDetailsModel);
                    }
                }
                // Runs after the block above, so for a Pluto panel zoneID ends up as the Pluto
                // store's save result. An unknown number gets a new ZoneModel marked available.
                if (IsPlutoPanel)
                {
                    var zone = PlutoZones().FirstOrDefault(z => z.ZoneNumber == number) ?? new Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel { PanelId = PanelDetails.PanelPlutoModel.Id, ZoneNumber = number, IsAvailable = true };
                    zone.ZoneDescription = NewZoneDescription;
                    this.zoneID = DatabaseUtility.SaveZoneDetails(zone);
                }
                // Clearing both fields makes their setters set ExecuteNewZone to false before the
                // popup is hidden.
                NewZoneNumber = string.Empty;
                NewZoneDescription = string.Empty;
                IsNewZone = false;
            }
            else
            {
                // Reached when either field is blank, though the alert asks only for the
                // description.
                await DialogService.ShowAlertAsync("Please enter zone description to proceed ahead", "Enter Zone Description", "OK");
            }
        }

        /// <summary>
        /// Command to close the zone screen
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand
        {
            get { return new RelayCommand(CloseCommandAsync); }
        }

        /// <summary>
        /// Command to close the new zone alert
        /// </summary>
        public System.Windows.Input.ICommand CloseNewZoneCommand
        {
            get
            {
                // Cancelling clears the fields so the next opening starts empty and ExecuteNewZone
                // is false.
                return new RelayCommand(() =>
                    {
                        IsNewZone = false;
                        NewZoneNumber = string.Empty;
                        NewZoneDescription = string.Empty;
                    });
            }
        }

        /// <summary>
        /// Command to create a new Zone
        /// </summary>
        public System.Windows.Input.ICommand NewZoneCommand
        {
            get { return new RelayCommand(NewZoneCommandAsync); }
        }

        /// <summary>
        /// Command to Edit Zone
        /// </summary>
        public System.Windows.Input.ICommand EditZoneCommand
        {
            get
            {
                // Shares the handler with NewZoneCommand; the command parameter picks the mode.
                // Can-execute follows IsEditZoneEnabled, which UpdateSelectedZone sets.
                return new RelayCommand(NewZoneCommandAsync, (obj) => { return IsEditZoneEnabled; }, this);
            }
        }

        /// <summary>
        /// Opens the popup. A parameter reading "newzone" after trimming and lowering starts a new
        /// zone with a proposed number; any other parameter edits SelectedZone.
        /// </summary>
        private void NewZoneCommandAsync(object obj)
        {
            IsNewZone = true;
            if (obj.ToString().Trim().ToLower() == "newzone")
            {
                LabelHeaderName = AppResources.newzone;
                CreateButtonName = AppResources.createproj;
                NewZoneNumber = string.Empty;
                NewZoneDescription = string.Empty;
                // Proposes the highest listed address plus one, e.g. addresses 1 to 5 give 6.
                int maxZoneNumber = ZoneDetailList.Select(zone => zone.Address).Max();
                // When the reserved 161 is the highest, the next address down is used instead,
                // e.g. 1 to 12 plus 161 gives 12 and a proposal of 13.
                if (maxZoneNumber == 161)
                {
                    maxZoneNumber = ZoneDetailList.OrderByDescending(x => x.Address).Distinct().Skip(1).First().Address;
                }
                // 161 zone address is reserved
                NewZoneNumber = (maxZoneNumber + 1).ToString();
            }
            else
            {
                LabelHeaderName = AppResources.editzone;
                CreateButtonName = AppResources.save;
                // SelectedZone's getter supplies a blank Zone when nothing was chosen, so edit
                // mode then shows its default address.
                NewZoneNumber = SelectedZone.Address.ToString();
                NewZoneDescription = SelectedZone.Description;
            }
        }

        /// <summary>
        /// Announces the close with an empty-string payload before going back, so subscribers can
        /// react first.
        /// </summary>
        private async void CloseCommandAsync(object obj)
        {
            MessagingCenter.Send("", "ZoneScreenClosed");
            await NavigationService.NavigateBackAsync();
        }


        /// <summary>
        /// Command to Item Selected Command
        /// </summary>
        public System.Windows.Input.ICommand ItemSelectedCommand
        {
            get { return new RelayCommand(OnSelectItem); }
        }

        /// <summary>
        /// Toggles the tapped zone. When it ends up selected, other addresses are deselected,
        /// zoneID is looked up and Done is enabled; otherwise Done is disabled. It does not set
        /// SelectedZone or IsEditZoneEnabled, which come from UpdateSelectedZone.
        /// </summary>
        private void OnSelectItem(object selectedZone)
        {
            Zone zone = selectedZone as Zone;
            if (zone != null)
            {
                zone.IsSelected = (!zone.IsSelected);
            }

            if (zone.IsSelected)
            {
                if (PanelDetails.Id > 0)
                {
                    // Looks up the saved record id for the selected number. A default-filled zone
                    // has no saved record: its id is 0, and assigning it saves the zone.
                    var z = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id).Where(x => (x as ZoneDetailsModel).ZoneNumber == zone.Address).FirstOrDefault();
                    zoneID = z?.Id ?? 0;
                }
                foreach (var zoneItem in ZoneDetailList)
                {
                    // Compares by address, so two list entries with the same address both stay
                    // selected.
                    if (zoneItem.Address != zone.Address)
                    {
                        zoneItem.IsSelected = false;
                    }
                }
                // Writes the field, not the property, so no PropertyChanged is raised here.
                executeDoneCommand = true;
            }
            else { executeDoneCommand = false; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Selected Zone
        /// </summary>
        public Zone SelectedZone
        {
            get
            {
                // Never returns null: a blank Zone stands in until one is assigned.
                if (selectedZone == null)
                {
                    selectedZone = new Zone();
                }
                return selectedZone;
            }
            set
            {
                selectedZone = value;
                RaisePropertyChanged(() => SelectedZone);
            }
        }

        /// <summary>
        /// Whether the new or edit zone popup is shown
        /// </summary>
        public bool IsNewZone
        {
            get { return isNewZone; }
            set
            {
                isNewZone = value;
                RaisePropertyChanged(() => IsNewZone);
            }
        }

        /// <summary>
        /// Property For New Zone Number
        /// </summary>
        public string NewZoneNumber
        {
            get { return newZoneNumber; }
            set
            {
                newZoneNumber = value;
                RaisePropertyChanged(() => NewZoneNumber);
                // Both fields must be non-blank, e.g. number "6" with an empty description gives
                // false, and then setting description "Lobby" gives true.
                if (!string.IsNullOrWhiteSpace(NewZoneDescription.Trim()) && !string.IsNullOrWhiteSpace(value.ToString()))
                {
                    ExecuteNewZone = true;
                }
                else
                {
                    ExecuteNewZone = false;
                }
            }
        }

        /// <summary>
        /// Property For New Zone Description
        /// </summary>
        public string NewZoneDescription
        {
            get { return newZoneDescription; }
            set
            {
                newZoneDescription = value;
                RaisePropertyChanged(() => NewZoneDescription);
                // Mirrors the NewZoneNumber setter so the gate is right whichever field is typed
                // last.
                if (!string.IsNullOrWhiteSpace(NewZoneNumber.Trim()) && !string.IsNullOrWhiteSpace(value))
                {
                    ExecuteNewZone = true;
                }
                else
                {
                    ExecuteNewZone = false;
                }
            }
        }

        /// <summary>
        /// Execute New Zone
        /// </summary>
        public bool ExecuteNewZone
        {
            get { return executeNewZone; }
            set
            {
                executeNewZone = value;
                RaisePropertyChanged(() => ExecuteNewZone);
            }
        }

        /// <summary>
        /// Property for controlling if edit zone is enabled for the page.
        /// </summary>
        public bool IsEditZoneEnabled
        {
            get { return isEditZoneEnabled; }
            set
            {
                isEditZoneEnabled = value;
                RaisePropertyChanged(() => IsEditZoneEnabled);
            }
        }

        /// <summary>
        /// PRoperty for controlling label Header Name as New zone or Edit zone.
        /// </summary>
        public string LabelHeaderName
        {
            get { return labelHeaderName; }
            set
            {
                labelHeaderName = value;
                RaisePropertyChanged(() => LabelHeaderName);
            }
        }

        /// <summary>
        /// Property for controlling create button name as Create zone or Edit zone.
        /// </summary>
        public string CreateButtonName
        {
           get { return createButtonName; }
            set 
            { 
               createButtonName = value;
            RaisePropertyChanged(() => CreateButtonName);
            }
        }

        /// <summary>
        /// Property for controlling whether zone number entry is enabled for create new zone and edit zone
        /// </summary>
        public bool IsNewZoneNumberEntryEnabled
        {
            get { return isNewZoneNumberEntryEnabled; }
            set
            {
                isNewZoneNumberEntryEnabled = value;
                RaisePropertyChanged(() => IsNewZoneNumberEntryEnabled);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Applies SelectedZone to every selected device. Pluto panels go through AssignPlutoZone;
        /// other panels get ZoneDetailsModel fields filled in, the devices are broadcast and the
        /// page goes back. Any exception is only logged.
        /// </summary>
        private async void DoneCommandAsync()
        {
            if (ExecuteDoneCommand)
            {
                try
                {
                    // The query is deferred, so each ToList below re-reads the loops' current
                    // IsDeviceSelected flags.
                    var selectedDevices = GetListOfSelectedDevices();

                    if (selectedDevices == null)
                    {
                        selectedDevices = new List<DeviceDetailsViewModel>();
                    }
                    // Pluto panels return early and never reach the ZoneDetailsModel writes below.
                    if (IsPlutoPanel)
                    {
                        AssignPlutoZone(selectedDevices.ToList());
                        ExecuteDoneCommand = false;
                        await NavigationService.NavigateBackAsync();
                        return;
                    }
                    // Uses the first saved record with the selected address; with none found,
                    // zoneID keeps the value left by create or select.
                    var arr = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id).Where(z => (z as ZoneDetailsModel).ZoneNumber == SelectedZone.Address);
                    if (arr != null && arr.ToList() != null && arr.ToList().Count > 0)
                    {
                        this.zoneID = arr.ToList()[0].Id;
                    }
                    foreach (var selectedZoneDevice in selectedDevices.ToList() as IEnumerable<DeviceDetailsViewModel>)
                    {
                        selectedZoneDevice.Zone = SelectedZone.Description;
                        // A device without zone details gets a new ZoneDetailsModel so the fields
                        // below can be set.
                        if (selectedZoneDevice.DeviceModel.ZoneDetails == null)
                        {
                            selectedZoneDevice.DeviceModel.ZoneDetails = new Honeywell.EVVOTRO.Tools.WelnoTec.Model.ZoneDetailsModel();
                        }
                        
                        selectedZoneDevice.DeviceModel.ZoneDetails.ZoneDescription = SelectedZone.Description;
                        selectedZoneDevice.DeviceModel.ZoneDetails.ZoneNumber = SelectedZone.Address;
                        selectedZoneDevice.DeviceModel.ZoneDetails.PanelID = PanelDetails.Id;
                        selectedZoneDevice.DeviceModel.ZoneDetails.Id = zoneID;
                        selectedZoneDevice.DeviceModel.ZoneID = zoneID;
                        // Built after all four fields are set, so the label reflects the new zone.
                        selectedZoneDevice.FormattedZoneDescription = DatabaseUtility.FormatZoneDesciption(selectedZoneDevice.DeviceModel.ZoneDetails);
                    }

                    // A saved panel sends the device list, with the devices marked selected. An
                    // unsaved panel sends PanelDetails under the same message name, so subscribers
                    // must expect either payload type.
                    if (PanelDetails.Id > 0)
                    {
                        foreach (var selectedZoneDevice in selectedDevices.ToList() as IEnumerable<DeviceDetailsViewModel>)
                        {
                            selectedZoneDevice.IsDeviceSelected = true;
                        }
                        MessagingCenter.Send(selectedDevices.ToList(), "ZoneAssigned");
                    }
                    else
                    {
                        MessagingCenter.Send(PanelDetails, "ZoneAssigned");
                    }
                    ExecuteDoneCommand = false;

                    await NavigationService.NavigateBackAsync();
                }

                catch (Exception e)
                {
                    // Only the stack trace is logged; the user sees no alert and the page stays
                    // open.
                    DependencyService.Get<ILogger>().Error("SelectZonePageViewModel", "DoneCommandAsync exception: " + e.StackTrace);
                }
            }
            else
            {
                await DialogService.ShowAlertAsync("Please select zone to proceed ahead", "Select Zone", "OK");
            }
        }

        /// <summary>
        /// Whether the panel is a Pluto panel, whose zones and devices are in the Pluto store.
        /// </summary>
        private bool IsPlutoPanel => PanelDetails.PanelTypeVariant != PanelVariant.MorleyDXc;

        /// <summary>
        /// The Pluto panel's zones in the Pluto store.
        /// </summary>
        private IEnumerable<Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel> PlutoZones()
        {
            // Queries the store by the Pluto panel id and variant on every call, and casts each
            // record to ZoneModel.
            return DatabaseUtility.GetAllZoneDetails(PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant).Cast<Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel>();
        }

        /// <summary>
        /// Gives the selected devices of a Pluto panel the selected zone and hands them to the
        /// panel page, which stores them.
        /// </summary>
        private void AssignPlutoZone(List<DeviceDetailsViewModel> selectedDevices)
        {
            // First requires a Pluto zone with the selected address; for Pluto panels the list
            // itself is filled from this same store.
            var zone = PlutoZones().First(z => z.ZoneNumber == SelectedZone.Address);
            foreach (var device in selectedDevices)
            {
                // A device with an empty detector address is treated as a module, so the zone id
                // goes to ModulesDeviceModel instead.
                if (string.IsNullOrEmpty(device.DetectorDeviceModel.DeviceAddress))
                    device.ModulesDeviceModel.ZoneId = zone.Id;
                else
                    device.DetectorDeviceModel.ZoneId = zone.Id;
                DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(device, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant, zone);
            }
            MessagingCenter.Send(selectedDevices, "ZoneAssigned");
        }

        /// <summary>
        /// This method is used to get list of selected devices from the panel.
        /// </summary>       
        private IEnumerable<DeviceDetailsViewModel> GetListOfSelectedDevices()
        {
            // Flattens every loop's devices, skipping null loops and loops with no device list,
            // and keeps those marked IsDeviceSelected. The result is a deferred query, not a copy.
            var selectedDevices = from loop in PanelDetails.ListofLoops
                                  where loop != null && loop.ListofDevices != null
                                  from devyc in loop.ListofDevices
                                  select new { loop, devyc }
        into a
                                  where a.devyc.IsDeviceSelected
                                  select a.devyc;
            return selectedDevices;
        }

        /// <summary>
        /// Rebuilds ZoneDetailList for the panel passed as navigationData; the other two arguments
        /// are unused here.
        /// </summary>
        public async override Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            PanelDetails = navigationData as PanelSiteViewModel;

            IEnumerable<DeviceDetailsViewModel> selectedDevices = GetListOfSelectedDevices();
            if (selectedDevices == null) selectedDevices = new List<DeviceDetailsViewModel>();
            if (selectedDevices.ToList().Count > 0)
            {
                NumberOfDevices = selectedDevices.ToList().Count;
                // The subscription is made only when devices are selected, so without one
                // UpdateSelectedZone is never reached.
                MessagingCenter.Subscribe<Zone>(this, "ZoneSelected", (e) =>
                {
                    UpdateSelectedZone(e);
                });
            }

            // Fetched before the Pluto check but used only on the non-Pluto path.
            List<BaseDataModel> zoneDetails = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id);
            // Cleared first so a repeated initialization does not duplicate entries.
            ZoneDetailList.Clear();
            if (IsPlutoPanel)
            {
                // A Pluto panel's zones, its devices' zones among them, are in the Pluto store.
                foreach (var zone in PlutoZones().Where(z => z.ZoneNumber != 161).OrderBy(z => z.ZoneNumber))
                {
                    ZoneDetailList.Add(new Zone { Address = zone.ZoneNumber, Description = string.IsNullOrWhiteSpace(zone.ZoneDescription) ? "Zone " + zone.ZoneNumber : zone.ZoneDescription });
                }
                // The Pluto path stops here, with no device-derived zones and no default fill.
                IsNewZoneNumberEntryEnabled = false;
                return;
            }
            // Saved records are added in stored order, skipping 161 and showing a blank
            // description as "Zone N".
            if (zoneDetails != null && zoneDetails.Count > 0)
            {
                foreach (var z in zoneDetails)
                {
                    if ((z as ZoneDetailsModel).ZoneNumber != 161)
                    {
                        ZoneDetailList.Add(new Zone
                        {
                            Address = (z as ZoneDetailsModel).ZoneNumber,
                            Description = string.IsNullOrWhiteSpace((z as ZoneDetailsModel).ZoneDescription) ? "Zone " + (z as ZoneDetailsModel).ZoneNumber : (z as ZoneDetailsModel).ZoneDescription
                        });
                    }
                }

            }

            for (int index = 0; index < PanelDetails.ListofLoops.Count; index++)
            {
                // Each device's zone joins the list, so zones known only from devices appear too.
                foreach (var device in PanelDetails.ListofLoops[index].ListofDevices)
                {
                    string zoneDesc;
                    if (device.DeviceModel.ZoneDetails == null)
                    {
                        // A device whose ZoneID matches no saved zone keeps no ZoneDetails and adds
                        // no zone below.
                        var z = zoneDetails.Where(x => x.Id == device.DeviceModel.ZoneID);
                        var arr = z.FirstOrDefault();
                        if (arr != null)
                        {
                            device.DeviceModel.ZoneDetails = arr as ZoneDetailsModel;
                        }
                    }
                    // Computed even when ZoneDetails is null; it is used only inside the check
                    // below.
                    zoneDesc = string.IsNullOrWhiteSpace(device.DeviceModel.ZoneDetails?.ZoneDescription)
                         ? "Zone " + device.DeviceModel.ZoneDetails?.ZoneNumber : device.DeviceModel.ZoneDetails.ZoneDescription;
                    if (device.DeviceModel.ZoneDetails != null)
                    {
                        // A new address is added. A known one has its description overwritten, so
                        // the last device with that zone decides the text.
                        if (!ZoneDetailList.Any(zone => zone.Address == device.DeviceModel.
                        ZoneDetails.ZoneNumber) || this.ZoneDetailList.Count == 0)
                        {
                            ZoneDetailList.Add(new Zone
                            {
                                Address = device.DeviceModel.ZoneDetails.ZoneNumber,
                                Description = zoneDesc
                            });
                        }
                        else
                        {
                            //Update zone description
                            ZoneDetailList.ToList().Where(item => item.Address == device.DeviceModel.ZoneDetails.ZoneNumber).FirstOrDefault().Description = zoneDesc;
                        }
                    }
                }

            }

            var t = from z in ZoneDetailList
                    select z.Address;
            // Picks how many zones get default "Zone N" entries. With five or fewer listed
            // addresses the count is 5; otherwise it is the largest listed address below the
            // reserved 161.
            int count = t != null && t.ToList() == null || t.ToList().Count <= 5 ? 5 : t.Where(address => address != 161).Max();
            // Fills every missing address from 1 to count, e.g. listed {3, 8} give count 5 and a
            // list of 1, 2, 3, 4, 5, 8.
            for (int zoneNo = 1; zoneNo <= count; zoneNo++)
            {
                if (!ZoneDetailList.Any(zone => zone.Address == zoneNo))
                {
                    ZoneDetailList.Add(new Zone
                    {
                        Address = zoneNo,
                        Description = "Zone " + zoneNo
                    });
                }
            }

            // Sorts a copy, then refills the same collection instance, so bound views keep their
            // binding and see the zones in address order.
            List<Zone> Add = ZoneDetailList.OrderBy(zone => zone.Address).ToList();

            ZoneDetailList.Clear();

            foreach (var zone in Add)
            {
                ZoneDetailList.Add(zone);
            }

            // Number entry stays off after initialization on this path as well as the Pluto path.
            IsNewZoneNumberEntryEnabled = false;
        }

        /// <summary>
        /// Handles the "ZoneSelected" message; the sender has already set the zone's IsSelected.
        /// </summary>
        private void UpdateSelectedZone(Zone selectedZone)
        {
            if (selectedZone.IsSelected)
            {
                // Keeps only the chosen address selected, then records it as SelectedZone and
                // enables edit and Done.
                foreach (var zoneItem in ZoneDetailList)
                {
                    if (zoneItem.Address != selectedZone.Address)
                    {
                        zoneItem.IsSelected = false;
                    }
                }

                this.IsEditZoneEnabled = true;
                this.SelectedZone = selectedZone;
                this.ExecuteDoneCommand = true;
            }
            else
            {
                // Deselecting the current zone only disables edit; Done stays enabled and
                // SelectedZone keeps the deselected zone.
                if (selectedZone.Address == this.SelectedZone.Address)
                {
                    this.IsEditZoneEnabled = false;
                }
            }
        }

        #endregion
    }
}
