/*
 * View model for a page where the user picks a device on one of up to four loop tabs and edits its
 * address, type and label text. InitializeAsync takes the panel and lays out the loop tabs. In the
 * new-panel flow it then adds or removes default sensor and module entries so each loop matches
 * its sensor and module counts; in quick-label mode it only numbers the stored devices. A tap, or
 * a step with previous and next, loads a device's values into the Selected* edit properties, and
 * the next step or close writes them back to that device. SelectedDeviceVM must point at the
 * device being edited before SelectedDeviceType is assigned, because that setter updates the
 * device's type text. Continue either saves all devices and goes back (quick label) or checks that
 * every module has a type before moving on to zone assignment.
 */
#region Usings
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
#endregion

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// The labeldevices view model.
    /// </summary>
    class LabelDevicesViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// The list the page shows. It is assigned a loop's own ListofDevices collection, not a
        /// copy, so edits made through it change that loop's devices, which are what
        /// ContinueCommandAsync later reads from PanelDetails.
        /// </summary>
        private ObservableCollection<HydraCrossPlatform.ViewModels.UIModels.DeviceDetailsViewModel> deviceviewModels = new ObservableCollection<UIModels.DeviceDetailsViewModel>();
        /// <summary>
        /// The device whose edit label is currently visible. OnSelectItem and NavigateNextandPrev
        /// hide the edit label on this one before switching, so along those paths only one device
        /// shows it at a time.
        /// </summary>
        HydraCrossPlatform.ViewModels.UIModels.DeviceDetailsViewModel seleteDeviceDetailsViewModel;
        HydraCrossPlatform.ViewModels.UIModels.PanelSiteViewModel panelDetails;
        /// <summary>
        /// Same collection as PanelDetails.ListofLoops, set in LoadData; CreateDefaultDevices
        /// iterates this one while CreateDevices indexes PanelDetails.ListofLoops, and both reach
        /// the same loop objects.
        /// </summary>
        ObservableCollection<HydraCrossPlatform.ViewModels.UIModels.LoopDetailsViewModel> loops;
        /// <summary>
        /// Tab captions; SetViewModelBinding fills them from the first four loops and leaves an
        /// empty string for each loop position that does not exist.
        /// </summary>
        private String loop1Name;
        private String loop2Name;
        private String loop3Name;
        private String loop4Name;
        /// <summary>
        /// Starts as the normal prompt; CreateDevices switches it to the no-devices text whenever
        /// the chosen loop has an empty device list.
        /// </summary>
        private string tapDeviceLabel = AppResources.devicetolabel;

        /// <summary>
        /// Colours of the type buttons. The SelectedDeviceType setter treats 01 to 04 as the sensor
        /// group and 05 to 10 as the module group, making one entry of the group "White" and the
        /// others "#606060". Before any type is set, 06 is the white one.
        /// </summary>
        private string textColor01 = "#606060";
        private string textColor02 = "#606060";
        private string textColor03 = "#606060";
        private string textColor04 = "#606060";
        private string textColor05 = "#606060";
        private string textColor06 = "White";
        private string textColor07 = "#606060";
        private string textColor08 = "#606060";
        private string textColor09 = "#606060";
        private string textColor10 = "#606060";
        private string textColor11 = "#606060";
        private string textColor12 = "#606060";
        /// <summary>
        /// Choose which type list the edit panel shows; the code always sets one of the pair true
        /// and the other false together.
        /// </summary>
        bool isSensorsVisible = false;
        bool isModulesVisible = false;
        /// <summary>
        /// Holds the DeviceIndex of the selected device; previous and next match it against
        /// DeviceIndex rather than against the list position.
        /// </summary>
        int selectedDeviceIndex;
        /// <summary>
        /// Set through a field initializer, so the setter's colour and device-text changes do not
        /// run for this default.
        /// </summary>
        BaseType selectedDeviceType = BaseType.OPT;
        string selectedDeviceLabelText = string.Empty;
        string selectedDeviceAddress = string.Empty;
        /// <summary>
        /// Shown after a tap on a device and hidden again by CloseCommandAsync.
        /// </summary>
        bool isDeviceTypeLabelVisible = false;
        /// <summary>
        /// Loop tab visibility, set by EnableLoops from the panel's loop count.
        /// </summary>
        bool loop1Visibility = false;
        bool loop2Visibility = false;
        bool loop3Visibility = false;
        bool loop4Visibility = false;
        /// <summary>
        /// The bar marks the tab whose devices are shown; each DisplayLoop method makes its own bar
        /// the only visible one of the four.
        /// </summary>
        bool bar1Visibility = false;
        bool bar2Visibility = false;
        bool bar3Visibility = false;
        bool bar4Visibility = false;
        /// <summary>
        /// Column widths of the tabs: EnableLoops gives each shown loop an equal Star share and
        /// each hidden loop Auto.
        /// </summary>
        GridLength loop1Width;
        GridLength loop2Width;
        GridLength loop3Width;
        GridLength loop4Width;
        /// <summary>
        /// Continue and Skip are set as opposites wherever they change; the constructor starts with
        /// Skip shown.
        /// </summary>
        bool isContinueVisible = false;
        bool isSkipVisible = false;
        /// <summary>
        /// True when a stored panel's page opens the view for a quick label of the devices it has,
        /// false in the new-panel wizard.
        /// </summary>
        bool isQuickLabel;

        #endregion Private Variables

        #region Constructor
        /// <summary>
        /// Uses the notifying properties rather than the fields, so the starting Skip-shown state
        /// is raised as a change.
        /// </summary>
        public LabelDevicesViewModel()
        {
            IsContinueVisible = false;
            IsSkipVisible = true;
        }
        #endregion Constructor

        /// <summary>
        /// navigationData must be the PanelSiteViewModel to label. Only a boxed true in
        /// navigationData2 turns on quick-label mode; null, false or any non-bool value leaves the
        /// wizard mode. isQuickLabel is set before LoadData because CreateDefaultDevices reads it.
        /// </summary>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            isQuickLabel = navigationData2 is bool && (bool)navigationData2;
            await LoadData(navigationData);
        }

        /// <summary>
        /// navigationData is cast with as, so any object other than a PanelSiteViewModel gives
        /// null, and the next line's read of ListofLoops throws before any binding is set up.
        /// </summary>
        private async Task LoadData(object navigationData)
        {
            PanelDetails = navigationData as HydraCrossPlatform.ViewModels.UIModels.PanelSiteViewModel;
            Loops = PanelDetails.ListofLoops;
            await SetViewModelBinding();
        }


        #region Commands Methods
        /// <summary>
        /// Gets the Command property to Previous.
        /// Command is invoked when previous button is pressed.
        /// </summary>
        public ICommand BtnPrevCommand
        {
            // Each command getter builds a new Command on every read; the handlers keep their
            // state in this view model, not in the Command.
            get { return new Command(BtnPrevCommandAsync); }
        }

        /// <summary>
        /// Gets the Command property to Next.
        /// Command is invoked when next button is pressed.
        /// </summary>
        public ICommand BtnNextCommand
        {
            get { return new Command(BtnNextCommandAsync); }
        }

        /// <summary>
        /// Gets command for go back.
        /// </summary>
        public ICommand BackCommand
        {
            get { return new Command(BackCommandAsync); }
        }

        /// <summary>
        /// Gets the command to display loop 1.
        /// </summary>
        public ICommand Loop1Command
        {
            // Tab commands: each DisplayLoop method moves the bar and the bold font to its tab and
            // shows that loop's devices.
            get { return new Command(DisplayLoop1); }
        }

        /// <summary>
        /// Gets the command to display loop 2.
        /// </summary>
        public ICommand Loop2Command
        {
            get { return new Command(DisplayLoop2); }
        }

        /// <summary>
        /// Gets the command to display loop 3.
        /// </summary>
        public ICommand Loop3Command
        {
            get { return new Command(DisplayLoop3); }
        }

        /// <summary>
        /// Gets the command to display loop 4.
        /// </summary>
        public ICommand Loop4Command
        {
            get { return new Command(DisplayLoop4); }
        }

        /// <summary>
        /// Gets the selected item for the selected device.
        /// </summary>
        public ICommand ItemSelectedCommand
        {
            get
            {
                // The generic Command passes the tapped DeviceDetailsViewModel straight to
                // OnSelectItem as its parameter.
                return new Command<HydraCrossPlatform.ViewModels.UIModels.DeviceDetailsViewModel>(OnSelectItem);
            }
        }

        /// <summary>
        /// Writes the edit fields back to the selected device and hides the edit controls.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return new Command(CloseCommandAsync); }
        }
        /// <summary>
        /// Bound to the Continue button; ContinueCommandAsync saves in quick-label mode, or checks
        /// module types and moves on in the wizard.
        /// </summary>
        public ICommand ContinueToNextPageCommand
        {
            get { return new Command(ContinueCommandAsync); }
        }

        /// <summary>
        /// The command parameter is expected to be the NoBorderPicker itself; any other object is
        /// ignored by the handler.
        /// </summary>
        public ICommand PickerDDLImageClicked
        {
            get { return new Command(PickerDDLImageClickedAsync); }
        }

        /// <summary>
        /// Opens the picker from its drop-down image. When the first Focus succeeds, the picker is
        /// unfocused and focused again, so it ends focused after a fresh focus change; when it
        /// fails, Focus is simply tried a second time.
        /// </summary>
        private void PickerDDLImageClickedAsync(object obj)
        {
            if (obj is NoBorderPicker)
            {
                NoBorderPicker picker = (NoBorderPicker)obj;
                if (picker.Focus())
                    picker.Unfocus();
                picker.Focus();
            }
        }

        /// <summary>
        /// Gets command to select the sensor.
        /// </summary>
        public ICommand SelectSensorCommand
        {
            get { return new Command(SelectSensorCommandAsync); }
        }

        /// <summary>
        /// Maps the text parameter from the type buttons to a BaseType and assigns it through
        /// SelectedDeviceType, whose setter recolours the buttons and updates the selected device's
        /// type text. Text with no case, including the empty string Convert.ToString gives for
        /// null, leaves the type unchanged.
        /// </summary>
        private void SelectSensorCommandAsync(object obj)
        {
            string sensorType = Convert.ToString(obj);
            switch (sensorType)
            {
                case "OPTICAL":
                    SelectedDeviceType = BaseType.OPT;
                    
                    break;
                case "LASER":
                    SelectedDeviceType = BaseType.LSR;
                    break;
                case "HEAT":
                    SelectedDeviceType = BaseType.TMP;
                    break;
                case "MULTI":
                    SelectedDeviceType = BaseType.MLT;
                    break;
                case "SOUNDER":
                    SelectedDeviceType = BaseType.SND;
                    break;
                case "INPUTCALL":
                    SelectedDeviceType = BaseType.MCP;
                    break;
                case "CONTROL":
                    SelectedDeviceType = BaseType.CTL;
                    break;
                case "ZONE":
                    SelectedDeviceType = BaseType.ZMX;
                    break;
                case "RELAY":
                    SelectedDeviceType = BaseType.RLY;
                    break;
                case "FAASTLT":
                    SelectedDeviceType = BaseType.FAASTLTChannel;
                    break;
                case "IOUNIT":
                    // IO has no case in the SelectedDeviceType setter, so choosing it stores the
                    // type and raises the change but alters no button colour and no device type
                    // text.
                    SelectedDeviceType = BaseType.IO;
                    break;
            }
        }
        #endregion Commands Methods

        #region ViewModels Properties

        /// <summary>
        /// Gets or sets the panel details.
        /// </summary>
        public HydraCrossPlatform.ViewModels.UIModels.PanelSiteViewModel PanelDetails
        {
            get { return panelDetails; }
            set
            {
                panelDetails = value;
                RaisePropertyChanged(() => PanelDetails);
            }
        }

        /// <summary>
        /// Gets or sets the collection of loops.
        /// </summary>
        /// <value>The loops.</value>
        public ObservableCollection<HydraCrossPlatform.ViewModels.UIModels.LoopDetailsViewModel> Loops
        {
            get { return loops; }
            set
            {
                loops = value;
                RaisePropertyChanged(() => Loops);
            }
        }

        /// <summary>
        /// Gets or sets the selected list of the devices.
        /// </summary>
        public ObservableCollection<HydraCrossPlatform.ViewModels.UIModels.DeviceDetailsViewModel> DeviceviewModels
        {
            // Replaced wholesale by CreateDevices and CreateDefaultDevices; the change notice lets
            // the list view rebind to the new collection.
            get { return deviceviewModels; }
            set
            {
                deviceviewModels = value;
                RaisePropertyChanged(() => DeviceviewModels);
            }
        }
        #endregion ViewModels Properties

        #region UI Properties
        /// <summary>
        /// Gets or sets the loop1name of the selected loop.
        /// </summary>
        public String Loop1Name
        {
            get
            {
                return loop1Name;

            }
            set
            {
                loop1Name = value;
                OnPropertyChanged("Loop1Name");
            }
        }

        /// <summary>
        /// Gets or sets the loop2name of the selected loop.
        /// </summary>
        public String Loop2Name
        {
            get
            {
                return loop2Name;

            }
            set
            {
                loop2Name = value;
                OnPropertyChanged("Loop2Name");
            }
        }

        /// <summary>
        /// Gets or sets the loop3name of the selected loop.
        /// </summary>
        public String Loop3Name
        {
            get
            {
                return loop3Name;

            }
            set
            {
                loop3Name = value;
                OnPropertyChanged("Loop3Name");
            }
        }


        /// <summary>
        /// Gets or sets the loop4Name name of the selected loop.
        /// </summary>
        public String Loop4Name
        {
            get
            {
                return loop4Name;

            }
            set
            {
                loop4Name = value;
                OnPropertyChanged("Loop4Name");
            }
        }

        /// <summary>
        /// Gets or sets the tap device label text.
        /// </summary>
        /// <value>The tap device label text.</value>
        public string TapDeviceLabel
        {
            get { return tapDeviceLabel; }
            set
            {
                tapDeviceLabel = value;
                OnPropertyChanged("TapDeviceLabel");
            }
        }

        /// <summary>
        /// Gets or sets the color of the text01
        /// </summary>
        public string TextColor01
        {
            get { return textColor01; }
            set
            {
                textColor01 = value;
                RaisePropertyChanged(() => TextColor01);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text02
        /// </summary>
        public string TextColor02
        {
            get { return textColor02; }
            set
            {
                textColor02 = value;
                RaisePropertyChanged(() => TextColor02);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text03
        /// </summary>
        public string TextColor03
        {
            get { return textColor03; }
            set
            {
                textColor03 = value;
                RaisePropertyChanged(() => TextColor03);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text04
        /// </summary>
        public string TextColor04
        {
            get { return textColor04; }
            set
            {
                textColor04 = value;
                RaisePropertyChanged(() => TextColor04);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text05
        /// </summary>
        public string TextColor05
        {
            get { return textColor05; }
            set
            {
                textColor05 = value;
                RaisePropertyChanged(() => TextColor05);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text06
        /// </summary>
        public string TextColor06
        {
            get { return textColor06; }
            set
            {
                textColor06 = value;
                RaisePropertyChanged(() => TextColor06);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text07
        /// </summary>
        public string TextColor07
        {
            get { return textColor07; }
            set
            {
                textColor07 = value;
                RaisePropertyChanged(() => TextColor07);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text08
        /// </summary>
        public string TextColor08
        {
            get { return textColor08; }
            set
            {
                textColor08 = value;
                RaisePropertyChanged(() => TextColor08);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text09
        /// </summary>
        public string TextColor09
        {
            get { return textColor09; }
            set
            {
                textColor09 = value;
                RaisePropertyChanged(() => TextColor09);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text10
        /// </summary>
        public string TextColor10
        {
            get { return textColor10; }
            set
            {
                textColor10 = value;
                RaisePropertyChanged(() => TextColor10);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text11
        /// </summary>
        public string TextColor11
        {
            get { return textColor11; }
            set
            {
                textColor11 = value;
                RaisePropertyChanged(() => TextColor11);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text12
        /// </summary>
        public string TextColor12
        {
            get { return textColor12; }
            set
            {
                textColor12 = value;
                RaisePropertyChanged(() => TextColor12);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the sensor list
        /// </summary>
        public bool IsSensorsVisible
        {
            get { return isSensorsVisible; }
            set
            {
                isSensorsVisible = value;
                RaisePropertyChanged(() => IsSensorsVisible);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the module list
        /// </summary>
        public bool IsModulesVisible
        {
            get { return isModulesVisible; }
            set
            {
                isModulesVisible = value;
                RaisePropertyChanged(() => IsModulesVisible);
            }
        }

        /// <summary>
        /// Gets or sets the selected device type.
        /// </summary>
        public BaseType SelectedDeviceType
        {
            // Besides storing the type, the setter recolours the button group for that type and
            // writes the matching text to SelectedDeviceVM.MDeviceType, so SelectedDeviceVM must
            // already be set for every case with that line; UNASSIGNED and types without a case
            // leave the device untouched.
            get { return selectedDeviceType; }
            set
            {
                selectedDeviceType = value;
                // Sensor types repaint TextColor01 to 04 and module types repaint 05 to 10; the
                // other group keeps its colours, so after switching between a sensor and a module
                // the last highlight in the other group stays.
                switch (value)
                {
                    // Example: OPT makes TextColor04 white and 01 to 03 grey, and sets the
                    // device's type text to the optical sensor resource string.
                    case BaseType.OPT:
                        TextColor01 = "#606060";
                        TextColor02 = "#606060";
                        TextColor03 = "#606060";
                        TextColor04 = "White";
                        SelectedDeviceVM.MDeviceType = AppResources.opticalsensor;
                        break;
                    case BaseType.TMP:
                        TextColor01 = "#606060";
                        TextColor02 = "#606060";
                        TextColor03 = "White";
                        TextColor04 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.heatsensor;
                        break;
                    case BaseType.MLT:
                        TextColor01 = "White";
                        TextColor02 = "#606060";
                        TextColor03 = "#606060";
                        TextColor04 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.multisensor;
                        break;
                    case BaseType.LSR:
                        TextColor01 = "#606060";
                        TextColor02 = "White";
                        TextColor03 = "#606060";
                        TextColor04 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.lasersensor;
                        break;
                    case BaseType.SND:
                        TextColor05 = "White";
                        TextColor06 = "#606060";
                        TextColor07 = "#606060";
                        TextColor08 = "#606060";
                        TextColor09 = "#606060";
                        TextColor10 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.sounders;
                        break;
                    case BaseType.MCP:
                        TextColor05 = "#606060";
                        TextColor06 = "White";
                        TextColor07 = "#606060";
                        TextColor08 = "#606060";
                        TextColor09 = "#606060";
                        TextColor10 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.callinputunit;
                        break;
                    case BaseType.CTL:
                        TextColor05 = "#606060";
                        TextColor06 = "#606060";
                        TextColor07 = "White";
                        TextColor08 = "#606060";
                        TextColor09 = "#606060";
                        TextColor10 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.controlmodule;
                        break;
                    case BaseType.ZMX:
                        TextColor05 = "#606060";
                        TextColor06 = "#606060";
                        TextColor07 = "#606060";
                        TextColor08 = "White";
                        TextColor09 = "#606060";
                        TextColor10 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.zonemonitor;
                        break;
                    case BaseType.RLY:
                        TextColor05 = "#606060";
                        TextColor06 = "#606060";
                        TextColor07 = "#606060";
                        TextColor08 = "#606060";
                        TextColor09 = "White";
                        TextColor10 = "#606060";
                        SelectedDeviceVM.MDeviceType = AppResources.relay;
                        break;
                    case BaseType.FAASTLTChannel:
                        TextColor05 = "#606060";
                        TextColor06 = "#606060";
                        TextColor07 = "#606060";
                        TextColor08 = "#606060";
                        TextColor09 = "#606060";
                        TextColor10 = "White";
                        SelectedDeviceVM.MDeviceType = AppResources.faastltchanl;
                        break;
                    // UNASSIGNED greys all six module buttons and leaves MDeviceType unchanged, so
                    // a module without a type shows no highlighted button.
                    case BaseType.UNASSIGNED:
                        TextColor05 = "#606060";
                        TextColor06 = "#606060";
                        TextColor07 = "#606060";
                        TextColor08 = "#606060";
                        TextColor09 = "#606060";
                        TextColor10 = "#606060";
                        break;
                }

                RaisePropertyChanged(() => SelectedDeviceType);
            }
        }

        /// <summary>
        /// Gets or sets the selected device label text.
        /// </summary>
        /// <value>The selected device label text.</value>
        public string SelectedDeviceLabelText
        {
            get { return selectedDeviceLabelText; }
            set
            {
                selectedDeviceLabelText = value;
                RaisePropertyChanged(() => SelectedDeviceLabelText);
            }
        }

        /// <summary>
        /// Gets or sets the selected device address.
        /// </summary>
        public string SelectedDeviceAddress
        {
            get { return selectedDeviceAddress; }
            set
            {
                selectedDeviceAddress = value;
                RaisePropertyChanged(() => SelectedDeviceAddress);
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected device.
        /// </summary>
        /// <value>The index of the selected device.</value>
        public int SelectedDeviceIndex
        {
            // Holds a DeviceIndex value. Fresh wizard lists and quick-label lists set DeviceIndex
            // to the device's position in its loop list, which is what the wrap-around in previous
            // and next compares against.
            get { return selectedDeviceIndex; }
            set
            {
                selectedDeviceIndex = value;
                RaisePropertyChanged(() => SelectedDeviceIndex);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of device type label.
        /// </summary>
        /// <value>The is device type label visible.</value>
        public bool IsDeviceTypeLabelVisible
        {
            get { return isDeviceTypeLabelVisible; }
            set
            {
                isDeviceTypeLabelVisible = value;
                OnPropertyChanged("IsDeviceTypeLabelVisible");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the Loop1.
        /// </summary>
        public bool Loop1Visibility
        {
            get
            {
                return loop1Visibility;
            }
            set
            {
                loop1Visibility = value;
                OnPropertyChanged("Loop1Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the Loop2.
        /// </summary>
        public bool Loop2Visibility
        {
            get
            {
                return loop2Visibility;
            }
            set
            {
                loop2Visibility = value;
                OnPropertyChanged("Loop2Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the Loop3.
        /// </summary>
        public bool Loop3Visibility
        {
            get
            {
                return loop3Visibility;
            }
            set
            {
                loop3Visibility = value;
                OnPropertyChanged("Loop3Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the Loop4.
        /// </summary>
        public bool Loop4Visibility
        {
            get
            {
                return loop4Visibility;
            }
            set
            {
                loop4Visibility = value;
                OnPropertyChanged("Loop4Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the bar1.
        /// </summary>
        public bool Bar1Visibility
        {
            get
            {
                return bar1Visibility;
            }
            set
            {
                bar1Visibility = value;
                OnPropertyChanged("Bar1Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the bar2.
        /// </summary>
        public bool Bar2Visibility
        {
            get
            {
                return bar2Visibility;
            }
            set
            {
                bar2Visibility = value;
                OnPropertyChanged("Bar2Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the bar3.
        /// </summary>
        public bool Bar3Visibility
        {
            get
            {
                return bar3Visibility;
            }
            set
            {
                bar3Visibility = value;
                OnPropertyChanged("Bar3Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the bar4.
        /// </summary>
        public bool Bar4Visibility
        {
            get
            {
                return bar4Visibility;
            }
            set
            {
                bar4Visibility = value;
                OnPropertyChanged("Bar4Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the width of the loop 1 label.
        /// </summary>
        public GridLength Loop1Width
        {
            get
            {
                return loop1Width;
            }
            set
            {
                loop1Width = value;
                OnPropertyChanged("Loop1Width");
            }
        }

        /// <summary>
        /// Gets or sets the width of the loop 2 label.
        /// </summary>
        public GridLength Loop2Width
        {
            get
            {
                return loop2Width;
            }
            set
            {
                loop2Width = value;
                OnPropertyChanged("Loop2Width");
            }
        }

        /// <summary>
        /// Gets or sets the width of the loop 3 label.
        /// </summary>
        public GridLength Loop3Width
        {
            get
            {
                return loop3Width;
            }
            set
            {
                loop3Width = value;
                OnPropertyChanged("Loop3Width");
            }
        }

        /// <summary>
        /// Gets or sets the width of the loop 4 label.
        /// </summary>
        public GridLength Loop4Width
        {
            get
            {
                return loop4Width;
            }
            set
            {
                loop4Width = value;
                OnPropertyChanged("Loop4Width");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the continue.
        /// </summary>
        public bool IsContinueVisible
        {
            get
            {
                return isContinueVisible;
            }
            set
            {
                isContinueVisible = value;
                OnPropertyChanged("IsContinueVisible");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the skip.
        /// </summary>
        public bool IsSkipVisible
        {
            get
            {
                return isSkipVisible;
            }
            set
            {
                isSkipVisible = value;
                OnPropertyChanged("IsSkipVisible");
            }
        }



        /// <summary>
        /// Fonts of the loop tabs: the shown loop's tab gets bold size 14 and the others plain size
        /// 13, set by EnableLoops and the DisplayLoop methods.
        /// </summary>
        public Font loop1Font;
        /// <summary>
        /// property for handling font for first loop label
        /// </summary>
        public Font Loop1Font
        {
            get
            {
                return loop1Font;
            }
            set
            {
                loop1Font = value;
                OnPropertyChanged("Loop1Font");
            }
        }

        public Font loop2Font;
        /// <summary>
        /// property for handling font for second loop label
        /// </summary>
        public Font Loop2Font
        {
            get
            {
                return loop2Font;
            }
            set
            {
                loop2Font = value;
                OnPropertyChanged("Loop2Font");
            }
        }

        public Font loop3Font;
        /// <summary>
        /// property for handling font for third loop label
        /// </summary>
        public Font Loop3Font
        {
            get
            {
                return loop3Font;
            }
            set
            {
                loop3Font = value;
                OnPropertyChanged("Loop3Font");
            }
        }

        public Font loop4Font;
        /// <summary>
        /// property for handling font for fourth loop label
        /// </summary>
        public Font Loop4Font
        {
            get
            {
                return loop4Font;
            }
            set
            {
                loop4Font = value;
                OnPropertyChanged("Loop4Font");
            }
        }
        #endregion UI Properties

        #region Private Members
        /// <summary>
        /// Sets the view model binding.
        /// </summary>
        private async Task SetViewModelBinding()
        {
            // Order matters: the tabs are laid out first, the device lists are built or reconciled
            // next, and only then are the captions read from Loops.
            try
            {
                await EnableLoops(PanelDetails.NumberOfLoops);
                await CreateDefaultDevices();
                
                // Only the exact default names "Loop 1" to "Loop 4" are turned into upper case;
                // any other loop name is kept as entered. For example a loop named "Loop 2" shows
                // as "LOOP 2", while "North wing" is unchanged.
                Loop1Name = Loops != null && Loops.Count > 0 ? Loops[0].LoopName : string.Empty;
                if (Loop1Name.Equals("Loop 1"))
                    Loop1Name = "LOOP 1";
                Loop2Name = Loops != null && Loops.Count > 1 ? Loops[1].LoopName : string.Empty;
                if (Loop2Name.Equals("Loop 2"))
                    Loop2Name = "LOOP 2";
                Loop3Name = Loops != null && Loops.Count > 2 ? Loops[2].LoopName : string.Empty;
                if (Loop3Name.Equals("Loop 3"))
                    Loop3Name = "LOOP 3";
                Loop4Name = Loops != null && Loops.Count > 3 ? Loops[3].LoopName : string.Empty;
                if (Loop4Name.Equals("Loop 4"))
                    Loop4Name = "LOOP 4";

                
            }
            catch (Exception ex)
            {
                // Failures are logged with the stack trace and not rethrown, so initialisation
                // ends with whatever state was set before the exception; an EnableLoops failure is
                // logged there first and then again here.
                DependencyService.Get<ILogger>().Error("LabelDevicesViewModel", "SetViewModelBinding exception: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Enables the loops.
        /// </summary>
        /// <param name="cout"></param>
        private async Task EnableLoops(int cout)
        {
            // cout is the panel's NumberOfLoops. Values 1 to 4 show that many tabs with equal Star
            // widths, give hidden tabs Auto width, and bold the first tab with its bar shown; any
            // other value changes nothing.
            try
            {

                switch (cout)
                {
                    case 1:
                        // The first tab starts bold because CreateDefaultDevices shows loop 1's
                        // devices first.
                        Loop1Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
                        // Chained assignment gives every named property the same value, evaluated
                        // right to left.
                        Loop1Visibility = Bar1Visibility = true;
                        Loop2Visibility = Loop3Visibility = Loop4Visibility = Bar2Visibility = Bar3Visibility = bar4Visibility = false;
                        // Example: with one loop, loop 1 takes the whole row as 1* and loops 2 to
                        // 4 collapse to Auto.
                        Loop1Width = new GridLength(1, GridUnitType.Star);
                        Loop2Width = Loop3Width = Loop4Width = new GridLength(1, GridUnitType.Auto);
                        break;
                    case 2:
                        Loop1Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
                        Loop2Visibility = Loop1Visibility = Bar1Visibility = true;
                        Loop3Visibility = Loop4Visibility = Bar3Visibility = bar4Visibility = false;
                        Loop1Width = Loop2Width = new GridLength(1, GridUnitType.Star);
                        Loop3Width = Loop4Width = new GridLength(1, GridUnitType.Auto);

                        break;
                    case 3:
                        Loop1Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);


                        Loop3Visibility = Loop1Visibility = Loop2Visibility = Bar1Visibility = true;
                        Loop4Visibility = bar4Visibility = false;
                        // Three Star columns share the row equally, a third each, while loop 4
                        // gets Auto.
                        Loop1Width = Loop2Width = Loop3Width = new GridLength(1, GridUnitType.Star);
                        Loop4Width = new GridLength(1, GridUnitType.Auto);
                        break;
                    case 4:
                        Loop1Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
                        Loop4Visibility = Loop1Visibility = Loop2Visibility = Loop3Visibility = Bar1Visibility = true;
                        Loop1Width = Loop2Width = Loop3Width = Loop4Width = new GridLength(1, GridUnitType.Star);
                        break;
                }

                // The yield gives the method an await after the synchronous property changes.
                await Task.Yield();

            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("LabelDevicesViewModel", "EnableLoops exception: " + ex.StackTrace);
                // Rethrown after logging, so SetViewModelBinding skips CreateDefaultDevices and
                // the captions when the layout fails.
                throw;
            }
        }

        /// <summary>
        /// Creates the devices.
        /// </summary>
        /// <param name="loopNumber">The loop number.</param>
        private void CreateDevices(int loopNumber)
        {
            // loopNumber is a 0-based index into ListofLoops, so each DisplayLoop passes its tab
            // number minus one; the page then shows that loop's own collection.
            DeviceviewModels = PanelDetails.ListofLoops[loopNumber].ListofDevices;
            // An empty loop swaps the prompt for the no-devices text and any non-empty loop
            // restores the prompt, so switching tabs leaves the text matching the shown loop.
            if(DeviceviewModels.Count == 0)
                TapDeviceLabel = AppResources.nodevicesinloop;
            else
            TapDeviceLabel=AppResources.devicetolabel;

        }

        /// <summary>
        /// create the default devices
        /// </summary>
        private async Task CreateDefaultDevices()
        {
            try
            {
                // Without loops there is nothing to build, and DeviceviewModels keeps its starting
                // empty collection.
                if (Loops == null || Loops.Count == 0)
                    return;
                // A stored panel's devices are labelled as they are, each indexed by its place in
                // its loop for the previous and next buttons.
                if (isQuickLabel)
                {
                    // Example: a stored loop of three devices gets DeviceIndex 0, 1 and 2 here,
                    // whatever their addresses are.
                    foreach (UIModels.LoopDetailsViewModel item in Loops)
                        for (int i = 0; i < item.ListofDevices.Count; i++)
                            item.ListofDevices[i].DeviceIndex = i;
                    // Loop 1 is shown first, matching the bold first tab set by EnableLoops.
                    DeviceviewModels = PanelDetails.ListofLoops[0].ListofDevices;
                    return;
                }

                // Fetched once; the same collection object is handed to every new device as its
                // SensorList, the sensor names to sensors and the module names to modules.
                ObservableCollection<string> sensorList = DatabaseUtility.GetDeviceSensorTypes();
                ObservableCollection<string> moduleList = DatabaseUtility.GetDeviceModuleTypes();

                List<Task> sensorNModuleTasks = new List<Task>();

                foreach (UIModels.LoopDetailsViewModel item in Loops)
                {
                    // One task per loop. Each task writes only to its own loop's list and its new
                    // devices, and the method waits for the list of tasks before pointing the page
                    // at loop 1.
                    Task sensorNModTask = Task.Factory.StartNew(async () =>
                    {
                        // A loop that already has devices is reconciled with its SensorCount and
                        // ModuleCount: missing entries are added, and extra ones are removed from
                        // the end of each group, so existing devices keep their labels.
                        if (item.ListofDevices != null && item.ListofDevices.Count > 0)
                        {
                            // SensorCount and ModuleCount are the wanted totals; the two start
                            // indexes below measure what the list already holds.
                            int sensorCount = item.SensorCount;
                            int moduleCount = item.ModuleCount;
                            int sensorStartIndex = 0;
                            int moduleStartIndex = 0;

                            // Only these four types count as sensors; every other BaseType,
                            // UNASSIGNED included, counts as a module below.
                            List<BaseType> sensorItemsList = new List<BaseType>() { BaseType.OPT, BaseType.LSR, BaseType.MLT, BaseType.TMP };

                            // sensorStartIndex becomes the position just after the last sensor,
                            // which equals the number of sensors when sensors come first. Example:
                            // for [OPT, TMP, LSR, UNASSIGNED, CTL] it is 3.
                            var lastItem = item.ListofDevices.LastOrDefault(row => sensorItemsList.Contains(row.BaseType));
                            if (lastItem != null)
                                sensorStartIndex = item.ListofDevices.IndexOf(item.ListofDevices.Last(row => sensorItemsList.Contains(row.BaseType))) + 1;


                            // moduleStartIndex counts the entries from there to the last module.
                            // For the same list the last module sits at position 4, so it is 4 - 3
                            // + 1 = 2.
                            var lastItemM = item.ListofDevices.LastOrDefault(row => !sensorItemsList.Contains(row.BaseType));
                            if (lastItemM != null)
                                moduleStartIndex = item.ListofDevices.IndexOf(item.ListofDevices.Last(row => !sensorItemsList.Contains(row.BaseType))) - sensorStartIndex + 1;


                            // Sensors are topped up when fewer exist than SensorCount, otherwise
                            // trimmed down to it; equal counts go to the trim branch with nothing
                            // to remove.
                            if (sensorStartIndex < sensorCount)
                            {
                                int sensorCountDiff = sensorCount - sensorStartIndex;
                                // The new sensors follow on from the existing ones. For example,
                                // with sensorStartIndex 3 and SensorCount 5, two devices are
                                // inserted at positions 3 and 4. They get DeviceIndex 3 and 4, as
                                // in a fresh loop, and addresses "4" and "5".
                                int deviceIndx = sensorStartIndex + 1;
                                for (int i = 0; i < sensorCountDiff; i++)
                                {
                                    // New sensor entries start as OPT with the edit label hidden
                                    // and LabelColor "#B9261C", and link back to their loop
                                    // through LoopDetails.
                                    UIModels.DeviceDetailsViewModel device = new UIModels.DeviceDetailsViewModel(new DeviceDetailModel());
                                    device.DeviceModel.DeviceAddress = SetDeviceAddress(deviceIndx);
                                    device.DeviceCount = item.NumberOfDevices;
                                    device.DeviceIndex = deviceIndx - 1;
                                    device.BaseType = BaseType.OPT;
                                    device.IsEditLabelVisible = false;
                                    device.LabelColor = "#B9261C";
                                    device.SensorList = sensorList;
                                    device.DeviceModel.LoopDetails = item;
                                    item.ListofDevices.Insert(deviceIndx - 1, device);
                                    deviceIndx++;
                                }
                            }
                            else
                            {
                                // Removes the last sensor one at a time. Example: sensorStartIndex
                                // 3 and SensorCount 1 remove two sensors, leaving the first one.
                                int sensorCountDiff = sensorStartIndex - sensorCount;
                                for (int i = 0; i < sensorCountDiff; i++)
                                {
                                    item.ListofDevices.Remove(item.ListofDevices.Last(row => sensorItemsList.Contains(row.BaseType)));
                                }
                            }

                            // Same rule for modules; equal counts again go to the trim branch and
                            // remove none.
                            if (moduleStartIndex < moduleCount)
                            {
                                int moduleCountDiff = moduleCount - moduleStartIndex;
                                // Module addresses continue from 101. Example: with 2 existing
                                // modules and ModuleCount 4, the two new modules get addresses
                                // "103" and "104".
                                int deviceIndx = 101 + moduleStartIndex;

                                // The DeviceIndex of added modules follows the existing modules
                                // after the sensors, independently of their address.
                                int tempSensorStartIndex = sensorCount + moduleStartIndex;

                                for (int i = 0; i < moduleCountDiff; i++)
                                {
                                    UIModels.DeviceDetailsViewModel device = new UIModels.DeviceDetailsViewModel(new DeviceDetailModel());
                                    device.DeviceModel.DeviceAddress = SetDeviceAddress(deviceIndx);
                                    device.DeviceCount = item.NumberOfDevices;
                                    // New modules start UNASSIGNED with PatternID 1 and the module
                                    // type list to choose from.
                                    device.BaseType = BaseType.UNASSIGNED;
                                    // Continuing the example with SensorCount 5, the two new
                                    // modules get DeviceIndex 7 and 8, after sensors 0 to 4 and
                                    // modules 5 and 6.
                                    device.DeviceIndex = tempSensorStartIndex + i;
                                    device.IsEditLabelVisible = false;
                                    device.LabelColor = "#B9261C";
                                    device.SensorList = moduleList;
                                    device.DeviceModel.LoopDetails = item;
                                    device.DeviceModel.PatternID = 1;
                                    // Modules are appended, so they stay after the sensors in the
                                    // list.
                                    item.ListofDevices.Add(device);
                                    deviceIndx++;
                                }
                            }
                            else
                            {
                                int moduleCountDiff = moduleStartIndex - moduleCount;
                                for (int i = 0; i < moduleCountDiff; i++)
                                {
                                    // Removes the last module one at a time until ModuleCount
                                    // remain.
                                    item.ListofDevices.Remove(item.ListofDevices.Last(row => !sensorItemsList.Contains(row.BaseType)));
                                }
                            }
                        }
                        else
                        {
                            // A loop without devices gets a fresh list of SensorCount sensors
                            // followed by ModuleCount modules. Example: SensorCount 2 and
                            // ModuleCount 2 give addresses "1", "2", "101", "102" with DeviceIndex
                            // 0 to 3.
                            item.ListofDevices = new ObservableCollection<UIModels.DeviceDetailsViewModel>();
                            int indexTemp = 1;
                            int sensorCount = item.SensorCount;
                            for (int i = 0; i < item.SensorCount; i++)
                            {
                                var device = new UIModels.DeviceDetailsViewModel(new DeviceDetailModel());
                                // Sensor addresses start at "1" while DeviceIndex starts at 0, so
                                // address is always one more than the index here.
                                device.DeviceModel.DeviceAddress = SetDeviceAddress(indexTemp);
                                device.DeviceIndex = i;
                                device.DeviceCount = item.NumberOfDevices;
                                device.BaseType = BaseType.OPT;
                                device.IsEditLabelVisible = false;
                                device.LabelColor = "#B9261C";
                                device.SensorList = sensorList;
                                device.DeviceModel.LoopDetails = item;
                                item.ListofDevices.Add(device);
                                indexTemp++;
                            }

                            int moduleIndexTemp = 101;
                            for (int j = 0; j < item.ModuleCount; j++)
                            {
                                var device = new UIModels.DeviceDetailsViewModel(new DeviceDetailModel());
                                device.DeviceModel.DeviceAddress = SetDeviceAddress(moduleIndexTemp);
                                // Module DeviceIndex continues after the sensors, so it equals the
                                // device's position in this fresh list.
                                device.DeviceIndex = sensorCount + j;
                                device.DeviceCount = item.NumberOfDevices;
                                device.BaseType = BaseType.UNASSIGNED;
                                device.IsEditLabelVisible = false;
                                device.LabelColor = "#B9261C";
                                device.SensorList = moduleList;
                                device.DeviceModel.LoopDetails = item;
                                device.DeviceModel.PatternID = 1;
                                item.ListofDevices.Add(device);
                                moduleIndexTemp++;
                            }
                        }

                        // All device work above runs before this first await, so it is finished by
                        // the time the task started for this loop completes.
                        await Task.Yield();
                        return 0;

                    });

                    sensorNModuleTasks.Add(sensorNModTask);
                }

                // wait for all loops to be completed
                await Task.WhenAll(sensorNModuleTasks.ToArray());

                // After every loop is processed, the page starts on loop 1.
                DeviceviewModels = PanelDetails.ListofLoops[0].ListofDevices;

                await Task.Yield();
            }
            catch (Exception ex)
            {
                // On failure the error is logged, IsBusy is cleared and the exception is not
                // passed on, so SetViewModelBinding still goes on to set the loop names.
                DependencyService.Get<ILogger>().Error("LabelDevicesViewModel", "CreateDefaultDevices exception: " + ex.StackTrace);
                IsBusy = false;
            }

        }

        /// <summary>
        /// returns incremented value as string
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private string SetDeviceAddress(int count)
        {
            // Formats the number as plain decimal text with no padding, for example 101 becomes
            // "101".
            return string.Format("{0}", count);
        }

        /// <summary>
        /// Method to Previous command.
        /// </summary>
        private void BtnPrevCommandAsync()
        {
            // Previous first commits the edit fields to the device whose DeviceIndex equals
            // SelectedDeviceIndex, then steps back one DeviceIndex, wrapping from 0 to the last
            // entry. A device with that DeviceIndex must be in the shown list, since its members
            // are read right away.
            SelectedDeviceVM = null;
            SelectedDeviceVM = DeviceviewModels.Where(dev => Convert.ToInt32(dev.DeviceIndex) == Convert.ToInt32(SelectedDeviceIndex)).ToList().FirstOrDefault();
            SelectedDeviceVM.IsEditLabelVisible = true;
            // Sensors resolve their type name against the sensor dictionary; every other category
            // uses the module dictionary.
            Dictionary<BaseType, List<string>> list = SelectedDeviceVM.DeviceModel.DeviceCategory == DevCategory.Sensors ? DatabaseUtility.GetDeviceSensorType : DatabaseUtility.GetDeviceModuleType;

            // The first key whose name list contains the device's SelectedType becomes its
            // BaseType; when SelectedType is null or matches no list, BaseType is left as it was.
            foreach (BaseType baseType in list.Keys)
            {
                if (SelectedDeviceVM.SelectedType != null && list[baseType].Contains(SelectedDeviceVM.SelectedType))
                {
                    SelectedDeviceVM.BaseType = baseType;
                    break;
                }

            }

            // The edit fields are written back here, before SelectedDeviceIndex moves, so the
            // current device keeps what the user entered.
            SelectedDeviceVM.DeviceModel.DeviceAddress = SelectedDeviceAddress;
            SelectedDeviceVM.DeviceModel.BaseType = SelectedDeviceType;
            SelectedDeviceVM.DeviceModel.Description = SelectedDeviceLabelText;
            SelectedDeviceVM.LabelText = SelectedDeviceLabelText;
            SelectedDeviceVM = null;

            // Example: with five devices and SelectedDeviceIndex 0, previous goes to position 4
            // and sets the index to 4.
            if (Convert.ToInt32(SelectedDeviceIndex) == 0)
            {
                SelectedDeviceVM = DeviceviewModels[DeviceviewModels.Count - 1];
                SelectedDeviceIndex = DeviceviewModels.Count - 1;
            }
            else
            {
                // Otherwise the device with the next lower DeviceIndex is looked up; if none has
                // it, the index stays and NavigateNextandPrev gets null and changes nothing.
                SelectedDeviceVM = DeviceviewModels.Where(dev => Convert.ToInt32(dev.DeviceIndex) == Convert.ToInt32(SelectedDeviceIndex) - 1).ToList().FirstOrDefault();
                if (SelectedDeviceVM != null)
                    SelectedDeviceIndex = SelectedDeviceIndex - 1;
            }

            // SelectedDeviceVM already holds the new device here, which the SelectedDeviceType
            // setter inside NavigateNextandPrev writes its type text to.
            NavigateNextandPrev(SelectedDeviceVM);

        }

        /// <summary>
        /// Method to Next command.
        /// </summary>
        private void BtnNextCommandAsync()
        {
            // Next mirrors previous: commit the edit fields to the current device, then move one
            // DeviceIndex up, wrapping from the last position back to 0.
            SelectedDeviceVM = null;
            SelectedDeviceVM = DeviceviewModels.Where(dev => Convert.ToInt32(dev.DeviceIndex) == Convert.ToInt32(SelectedDeviceIndex)).ToList().FirstOrDefault();
            SelectedDeviceVM.IsEditLabelVisible = true;
            Dictionary<BaseType, List<string>> list = SelectedDeviceVM.DeviceModel.DeviceCategory == DevCategory.Sensors ? DatabaseUtility.GetDeviceSensorType : DatabaseUtility.GetDeviceModuleType;

            foreach (BaseType baseType in list.Keys)
            {
                if (SelectedDeviceVM.SelectedType != null && list[baseType].Contains(SelectedDeviceVM.SelectedType))
                {
                    SelectedDeviceVM.BaseType = baseType;
                    break;
                }

            }

            SelectedDeviceVM.DeviceModel.DeviceAddress = SelectedDeviceAddress;
            SelectedDeviceVM.DeviceModel.BaseType = SelectedDeviceType;
            SelectedDeviceVM.DeviceModel.Description = SelectedDeviceLabelText;
            SelectedDeviceVM.LabelText = SelectedDeviceLabelText;            
            SelectedDeviceVM = null;

            // Example: with five devices and SelectedDeviceIndex 4, next wraps to position 0 and
            // index 0.
            if (Convert.ToInt32(SelectedDeviceIndex) == DeviceviewModels.Count - 1)
            {
                SelectedDeviceVM = DeviceviewModels[0];
                SelectedDeviceIndex = 0;
            }
            else
            {
                // Otherwise the device with the next higher DeviceIndex is looked up; when none is
                // found the index stays where it was.
                SelectedDeviceVM = DeviceviewModels.Where(dev => Convert.ToInt32(dev.DeviceIndex) == Convert.ToInt32(SelectedDeviceIndex) + 1).ToList().FirstOrDefault();
                if (SelectedDeviceVM != null)
                    SelectedDeviceIndex = SelectedDeviceIndex + 1;
            }

            NavigateNextandPrev(SelectedDeviceVM);
        }

        /// <summary>
        /// Navigates to prev and next
        /// </summary>
        /// <param name="SelectedDeviceVM"></param>
        private void NavigateNextandPrev(UIModels.DeviceDetailsViewModel SelectedDeviceVM)
        {
            // The parameter hides the property of the same name; both callers pass the property's
            // value, so they refer to the same device. A null device, when no neighbour was found,
            // leaves the selection and the edit fields unchanged.
            if (SelectedDeviceVM != null)
            {
                // The device moved to becomes the selected one, as a tap on it does.
                if (seleteDeviceDetailsViewModel != null)
                {
                    seleteDeviceDetailsViewModel.IsEditLabelVisible = false;
                }
                seleteDeviceDetailsViewModel = SelectedDeviceVM;
                seleteDeviceDetailsViewModel.IsEditLabelVisible = true;
                // Loads the new device's values into the edit fields. Unlike a tap, this leaves
                // IsDeviceTypeLabelVisible and the Continue and Skip state as they are.
                SelectedDeviceAddress = SelectedDeviceVM.DeviceAddress;
                SelectedDeviceType = SelectedDeviceVM.DeviceModel.BaseType;
                SelectedDeviceLabelText = SelectedDeviceVM.LabelText;

                // The sensor list is shown only for a device in the Sensors category whose type
                // text is not exactly "Choose Module Type"; every other device gets the module
                // list.
                if (SelectedDeviceVM.DeviceModel.DeviceCategory == DevCategory.Sensors && SelectedDeviceVM.MDeviceType != "Choose Module Type")
                {
                    IsSensorsVisible = true;
                    IsModulesVisible = false;

                }
                else
                {
                    IsModulesVisible = true;
                    IsSensorsVisible = false;
                }
            }
        }

        /// <summary>
        /// Command for go back.
        /// </summary>
        private async void BackCommandAsync(object obj)
        {
            // Goes back without saving to the store; edits already written to the device objects
            // stay on the panel's loops.
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Displays the loop - 1 details.
        /// </summary>
        private void DisplayLoop1()
        {
            // Makes tab 1 the only one with a bar and with a bold size-14 font, sets the other
            // tabs to plain size 13, then shows loop index 0.
            Bar1Visibility = true;
            Bar2Visibility = Bar3Visibility = Bar4Visibility = false;
            Loop1Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            Loop4Font = Loop3Font = Loop2Font = Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            CreateDevices(0);
        }

        /// <summary>
        /// Displays the loop - 2 details.
        /// </summary>
        private void DisplayLoop2()
        {
            Bar2Visibility = true;
            Bar1Visibility = Bar3Visibility = Bar4Visibility = false;
            Loop2Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            Loop4Font = Loop3Font = Loop1Font = Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            // Only the loop 2 tab wraps CreateDevices in a handler, which logs the stack trace and
            // throws again.
            try
            {
                CreateDevices(1);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("LabelDevicesViewModel", "DisplayLoop2 exception: " + ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Displays the loop - 3 details.
        /// </summary>
        private void DisplayLoop3()
        {
            Bar3Visibility = true;
            Bar1Visibility = Bar2Visibility = Bar4Visibility = false;
            Loop3Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            Loop4Font = Loop2Font = Loop1Font = Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            CreateDevices(2);
        }

        /// <summary>
        /// Displays the loop - 4 details.
        /// </summary>
        private void DisplayLoop4()
        {
            Bar4Visibility = true;
            Bar1Visibility = Bar3Visibility = Bar2Visibility = false;
            Loop4Font = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            Loop3Font = Loop2Font = Loop1Font = Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            CreateDevices(3);
        }

        /// <summary>
        /// Set by a tap or by previous and next, and read by the SelectedDeviceType setter and by
        /// CloseCommandAsync; it raises no change notice.
        /// </summary>
        public UIModels.DeviceDetailsViewModel SelectedDeviceVM { get; set; }
        /// <summary>
        /// Called when [item selected].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnSelectItem(HydraCrossPlatform.ViewModels.UIModels.DeviceDetailsViewModel obj)
        {
            // SelectedDeviceVM is set first because assigning SelectedDeviceType three lines below
            // writes the type text to it.
            SelectedDeviceVM = obj;
            SelectedDeviceAddress = obj.DeviceAddress;
            // The tapped device's DeviceIndex becomes the starting point for previous and next.
            SelectedDeviceIndex = obj.DeviceIndex;
            SelectedDeviceType = obj.DeviceModel.BaseType;
            if (obj.DeviceModel.DeviceCategory == DevCategory.Sensors && obj.MDeviceType != "Choose Module Type")
            {
                IsSensorsVisible = true;
                IsModulesVisible = false;

            }
            else
            {
                IsModulesVisible = true;
                IsSensorsVisible = false;
            }
            SelectedDeviceLabelText = obj.LabelText;
            IsDeviceTypeLabelVisible = true;
            // Recomputes Continue and Skip from the shown loop's list.
            EnableContinue();
            // Only the tapped device keeps its edit label visible; the one selected before is
            // hidden.
            if (seleteDeviceDetailsViewModel != null)
            {
                seleteDeviceDetailsViewModel.IsEditLabelVisible = false;
            }
            seleteDeviceDetailsViewModel = obj;
            seleteDeviceDetailsViewModel.IsEditLabelVisible = true;
        }

        /// <summary>
        /// Closes the command.
        /// </summary>
        public void CloseCommandAsync()
        {
            // Close needs a device chosen by a tap or by previous and next, since it reads
            // seleteDeviceDetailsViewModel and SelectedDeviceVM right away. It hides the edit
            // controls, resolves BaseType from SelectedType as previous and next do, then writes
            // address, type and label text back; unlike them it leaves the model's Description as
            // it was.
            EnableContinue();
            seleteDeviceDetailsViewModel.IsEditLabelVisible = false;
            IsDeviceTypeLabelVisible = false;
            Dictionary<BaseType, List<string>> list = seleteDeviceDetailsViewModel.DeviceModel.DeviceCategory == DevCategory.Sensors ? DatabaseUtility.GetDeviceSensorType : DatabaseUtility.GetDeviceModuleType;

            foreach (BaseType baseType in list.Keys)
            {
                if (seleteDeviceDetailsViewModel.SelectedType != null && list[baseType].Contains(seleteDeviceDetailsViewModel.SelectedType))
                {
                    seleteDeviceDetailsViewModel.BaseType = baseType;
                    break;
                }
            }


            // Writes to SelectedDeviceVM, the device the edit fields were last loaded from.
            SelectedDeviceVM.DeviceModel.DeviceAddress = SelectedDeviceAddress;
            SelectedDeviceVM.DeviceModel.BaseType = SelectedDeviceType;
            SelectedDeviceVM.LabelText = SelectedDeviceLabelText;
        }

        /// <summary>
        /// Enables the continue functionality.
        /// </summary>
        private void EnableContinue()
        {
            // Continue shows when any device in the shown loop has LabelColor "#3B3B3B";
            // otherwise, and for an empty list, Skip shows. Devices created in this file start
            // with "#B9261C", so a freshly built list shows Skip until some device's LabelColor
            // becomes "#3B3B3B".
            if (DeviceviewModels.Count > 0)
            {
                if (DeviceviewModels.Any(a => a.LabelColor == "#3B3B3B"))
                {
                    IsContinueVisible = true;
                    IsSkipVisible = false;
                }
                else
                {
                    IsContinueVisible = false;
                    IsSkipVisible = true;
                }
            }
            else
            {
                IsContinueVisible = false;
                IsSkipVisible = true;
            }
        }

        /// <summary>
        /// Continues to next page.
        /// </summary>
        private async void ContinueCommandAsync()
        {
            // Quick-label mode saves and returns without the module-type check used by the wizard.
            if (isQuickLabel)
            {
                // The quick label is saved to the panel's store and the panel's page shown again.
                var devices = PanelDetails.ListofLoops.Where(loop => loop.ListofDevices != null).SelectMany(loop => loop.ListofDevices).ToList();
                // Devices of every loop that has a list are flattened into one list and updated in
                // the store on a worker thread, using the panel's variant, before going back.
                await Task.Run(() => DatabaseUtility.PerformDeviceCUDOperation(ref devices, DatabaseUtility.DatabaseOperation.Update, PanelDetails.PanelTypeVariant));
                await NavigationService.NavigateBackAsync();
                return;
            }
            // The query below is lazy: it runs again on each enumeration, and deviceAddress takes
            // the TryParse result for each device it tests.
            int deviceAddress = -1;
            // Finds devices still needing a module type: the address parses as a whole number of
            // at least 101 and the type text, trimmed and lower-cased, is "choose module type".
            // Example: address "103" with type text "Choose Module Type " matches; address "12" or
            // a non-numeric address does not.
            var reultItem = PanelDetails.ListofLoops.Where(loop => loop.ListofDevices != null).SelectMany(
                loop => loop.ListofDevices,
                (loop, device) => new { loop, device }).Where(
                    a => int.TryParse(a.device.DeviceModel.DeviceAddress, out deviceAddress) && deviceAddress >= 101 &&
                        a.device.MDeviceType.ToLower().Trim() == "choose module type" && a.device.DeviceModel.LoopDetails != null).Select(
                        item => new
                        {
                            LoopName = item.device.DeviceModel.LoopDetails.LoopName,
                            DeviceAddress = item.device.DeviceModel.DeviceAddress
                        });

            // Any match stops the move to the next page and shows an alert instead.
            if (reultItem != null && reultItem.ToList() != null && reultItem.ToList().Count > 0)
            {
                string messageLoopText = string.Empty;
                string modTypeText;
                foreach (string loop in reultItem.Select(item => item.LoopName).Distinct().ToList())
                {
                    var modAddList = reultItem.Where(detail => detail.LoopName == loop).Select(item => item.DeviceAddress).ToList();
                    modTypeText = string.Empty;
                    foreach (var s in modAddList)
                    {
                        modTypeText = modTypeText + s + ",";
                    }
                    modTypeText = modTypeText.Substring(0, modTypeText.Length - 1);
                    messageLoopText = messageLoopText + loop + "\r\n\t\t" + modTypeText + ".\r\n\r\n";
                }

                // The alert is posted to the main thread, and the method returns without waiting
                // for it to close.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DialogService.ShowAlertAsync("Choose all the module types to proceed ahead.", "Choose Module Type", "OK");
                });

            }
            else
            {
                // With every module typed, each device outside the ZoneMonitor category has
                // PatternNumber reset to 0 before the panel is passed on to the zone-assignment
                // page.
                foreach (var loop in PanelDetails.ListofLoops)
                    foreach (var device in loop.ListofDevices)
                        if (device.DeviceModel.DeviceCategory != DevCategory.ZoneMonitor)
                            device.DeviceModel.PatternNumber = 0;
                await NavigationService.NavigateToAsync(typeof(AssignZonesToDevicesPageViewModel), PanelDetails, null, null);
            }


        }
        #endregion Private Members
    }
}
