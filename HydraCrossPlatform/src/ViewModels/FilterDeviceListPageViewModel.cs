using HydraCrossPlatform.Common;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Filter Device List Page View Model
    /// </summary>
    class FilterDeviceListPageViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// A field for old filters.
        /// </summary>
        private List<IDeviceFilter> _oldFilters;

        /// <summary>
        /// A field for config status filter list.
        /// </summary>
        private List<ConfigStatusFilter> byConfigStatusFilterList;

        /// <summary>
        /// A field for input device type filter list.
        /// </summary>
        private List<InputDeviceFilter> byInputDeviceTypeFilterList;

        /// <summary>
        /// A field for output device type filter list.
        /// </summary>
        private List<OutputDeviceFilter> byOutputDeviceTypeFilterList;

        /// <summary>
        /// A field that represents whether canApply filter or not.
        /// </summary>
        private bool canApplyFilter;
        #endregion

        #region Public Commands
        /// <summary>
        /// A command to set selected status to the Items.
        /// </summary>
        public ICommand ByConfigStatusItemSelectedCommand
        {
            get { return new Command(ByConfigStatusItemSelectedCommandHandler); }
        }

        /// <summary>
        /// A method for configuration status item selected on clicking check box or circle box.
        /// </summary>
        /// <param name="filter">The Configuration Status filter item.</param>
        private void ByConfigStatusItemSelectedCommandHandler(object filter)
        {
            ConfigStatusFilter selectedStatus = filter as ConfigStatusFilter;
            if (selectedStatus != null)
            {
                selectedStatus.IsFilterChecked = !selectedStatus.IsFilterChecked;
            }

            CheckAndEnableFilter();
        }

        /// <summary>
        /// A method to check whether there is change in device. Based on that it enables filter.
        /// </summary>
        private void CheckAndEnableFilter()
        {
            // Checks every filter from all three lists against the filters the page was opened
            // with. Apply is enabled as soon as one filter differs, and disabled only when none
            // do.
            foreach (IDeviceFilter filter in ByConfigStatusFilterList.AsEnumerable<IDeviceFilter>().Concat(byInputDeviceTypeFilterList.AsEnumerable<IDeviceFilter>().Concat(ByOutputDeviceTypeFilterList.AsEnumerable<IDeviceFilter>())))
            {
                // A filter that is checked now but had no old filter with the same text counts as
                // a change. Filters match by FilterText alone, so two lists sharing a text match
                // the same old filter.
                if (filter.IsFilterChecked && !_oldFilters.Any(filt => filt.FilterText == filter.FilterText))
                {
                    CanApplyFilter  = true;
                    return;
                }
                else if (_oldFilters.Any(filt => filt.FilterText == filter.FilterText && filt.IsFilterChecked != filter.IsFilterChecked))
                {
                    CanApplyFilter = true;
                    return;
                }
            }

            // No differences were found, so Apply stays disabled. If the filters are toggled back
            // to their starting state, the button turns off again.
            CanApplyFilter = false;
        }

        /// <summary>
        /// A command to set selected status to the Items.
        /// </summary>
        public ICommand ByInputDeviceItemSelectedCommand
        {
            get { return new Command(ByInputDeviceItemSelectedCommandHandler); }
        }

        /// <summary>
        /// A method for input device item selected on clicking check box or circle box.
        /// </summary>
        /// <param name="filter">The Input Device filter item.</param>
        private void ByInputDeviceItemSelectedCommandHandler(object filter)
        {
            InputDeviceFilter selectedDevice = filter as InputDeviceFilter;
            if (selectedDevice != null)
            {
                selectedDevice.IsFilterChecked = !selectedDevice.IsFilterChecked;
            }

            CheckAndEnableFilter();
        }

        /// <summary>
        /// A command to set selected status to the Items.
        /// </summary>
        public ICommand ByOutputDeviceItemSelectedCommand
        {
            get { return new Command(ByOutputDeviceItemSelectedCommandHandler); }
        }

        /// <summary>
        /// A method for output device type item selected on clicking check box or circle box.
        /// </summary>
        /// <param name="filter">The Output device filter item.</param>
        private void ByOutputDeviceItemSelectedCommandHandler(object filter)
        {
            OutputDeviceFilter selectedDevice = filter as OutputDeviceFilter;
            if (selectedDevice != null)
            {
                selectedDevice.IsFilterChecked = !selectedDevice.IsFilterChecked;
            }

            CheckAndEnableFilter();
        }

        /// <summary>
        /// A command to navigate previous page when clicking close command.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return new Command(CloseCommandHandler); }
        }

        /// <summary>
        /// A command to apply the selected filters.
        /// </summary>
        public ICommand ApplyFilterCommand
        {
            // The RelayCommand asks CanApplyFilter whether it can run, so Apply is only available
            // while CheckAndEnableFilter has found a change.
            get { return new RelayCommand(new Action(ApplyFilterCommandHandler), () => CanApplyFilter, this); }
        }

        /// <summary>
        /// A method for applying filter.
        /// </summary>
        private async void ApplyFilterCommandHandler()
        {
            List<IDeviceFilter> filters = new List<IDeviceFilter>();

            // Only checked filters are passed back. If nothing is checked, an empty list is still
            // sent, which the receiver can use to clear its filtering.
            IEnumerable<ConfigStatusFilter> statusFilter = ByConfigStatusFilterList.Where(filter => filter.IsFilterChecked);
            if (statusFilter != null && statusFilter.ToList().Count > 0)
            {
                filters.AddRange(statusFilter.ToList());
            }

            IEnumerable<InputDeviceFilter> inputDevices = ByInputDeviceTypeFilterList.Where(filter => filter.IsFilterChecked);
            if (inputDevices != null && inputDevices.ToList().Count > 0)
            {
                filters.AddRange(inputDevices.ToList());
            }

            IEnumerable<OutputDeviceFilter> outputDevice = ByOutputDeviceTypeFilterList.Where(filter => filter.IsFilterChecked);
            if (outputDevice != null && outputDevice.ToList().Count > 0)
            {
                filters.AddRange(outputDevice.ToList());
            }

            // The list goes out before navigating back, so the previous page gets it while it is
            // still subscribed to "ApplyFilters".
            MessagingCenter.Send(filters, "ApplyFilters");
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Get command to clear the selected filters.
        /// </summary>
        public ICommand ClearFilterCommand
        {
            get { return new Command(ClearFilterCommandHandler); }
        }

        /// <summary>
        /// Method to clear the selected filters.
        /// </summary>
        /// <param name="obj">Clear command parameter</param>
        private void ClearFilterCommandHandler(object obj)
        {
            foreach (ConfigStatusFilter filter in this.ByConfigStatusFilterList)
            {
                filter.IsFilterChecked = false;
            }

            foreach (InputDeviceFilter filter in this.ByInputDeviceTypeFilterList)
            {
                filter.IsFilterChecked = false;
            }

            foreach (OutputDeviceFilter filter in this.ByOutputDeviceTypeFilterList)
            {
                filter.IsFilterChecked = false;
            }

            // Clearing is compared against the old filters as well. If no old filters were
            // checked, Apply turns off again after a clear.
            CheckAndEnableFilter();
        }

        /// <summary>
        /// A command handler to navigate previous page.
        /// </summary>
        /// <param name="obj">The close command parameter.</param>
        private async void CloseCommandHandler(object obj)
        {
            await NavigationService.NavigateBackAsync();
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// A Backing field for numberOfdevices.
        /// </summary>
        private string numberOfDevices = "0 Devices";

        /// <summary>
        /// A list of configuration statuses.
        /// </summary>
        public List<ConfigStatusFilter> ByConfigStatusFilterList
        {
            // The list is created on first read with a single fixed status filter. After that the
            // field is only replaced through the setter.
            get
            {
                if (byConfigStatusFilterList == null)
                {
                    byConfigStatusFilterList = new List<ConfigStatusFilter>();
                    byConfigStatusFilterList.Add(new ConfigStatusFilter
                    {
                        FilterText = "Label not assigned",
                        IsFilterChecked = false,
                        IsZoneLabelFilter = false
                    });
                }

                return byConfigStatusFilterList;
            }
            set
            {
                byConfigStatusFilterList = value;
                RaisePropertyChanged(() => ByConfigStatusFilterList);
            }
        }

        /// <summary>
        /// A list of Filter Items.
        /// </summary>
        public List<InputDeviceFilter> ByInputDeviceTypeFilterList
        {
            get
            {
                if (byInputDeviceTypeFilterList == null)
                {
                    byInputDeviceTypeFilterList = new List<InputDeviceFilter>();
                    // The list is assigned before it is filled, because FillInputDeviceFilter adds
                    // to the field directly.
                    this.FillInputDeviceFilter();
                }

                return byInputDeviceTypeFilterList;
            }

            set
            {
                byInputDeviceTypeFilterList = value;
                RaisePropertyChanged(() => ByInputDeviceTypeFilterList);
            }
        }

        /// <summary>
        /// A list of Filter Items.
        /// </summary>
        public List<OutputDeviceFilter> ByOutputDeviceTypeFilterList
        {
            get
            {
                if (byOutputDeviceTypeFilterList == null)
                {
                    byOutputDeviceTypeFilterList = new List<OutputDeviceFilter>();
                    // Same order as for the input list: FillOutputDeviceFilter adds to the field,
                    // so it must exist first.
                    this.FillOutputDeviceFilter();

                }

                return byOutputDeviceTypeFilterList;
            }

            set
            {
                byOutputDeviceTypeFilterList = value;
                RaisePropertyChanged(() => ByOutputDeviceTypeFilterList);
            }
        }

        /// <summary>
        /// A method to fill input device filter.
        /// </summary>
        private void FillInputDeviceFilter()
        {
            foreach (string sensorInput in DatabaseUtility.GetDeviceSensorTypes())
            {
                byInputDeviceTypeFilterList.Add(new InputDeviceFilter()
                {
                    FilterText = sensorInput,
                    IsFilterChecked = false
                });
            }
        }

        /// <summary>
        /// A method to fill output device filters.
        /// </summary>
        private void FillOutputDeviceFilter()
        {
            foreach (string moduleType in DatabaseUtility.GetDeviceModuleTypes())
            {
                // This entry is a prompt from the module type list and not a real type, so it gets
                // no filter.
                if (moduleType != "Choose Module Type")
                {
                    byOutputDeviceTypeFilterList.Add(new OutputDeviceFilter()
                    {
                        FilterText = moduleType,
                        IsFilterChecked = false
                    });
                }
            }
        }

        /// <summary>
        /// A property for number of devices.
        /// </summary>
        public string NumberOfDevices
        {
            get
            {
                return numberOfDevices;
            }
            set
            {
                numberOfDevices = value;
                RaisePropertyChanged(() => NumberOfDevices);
            }
        }

        /// <summary>
        /// A property that represents whether can apply filter or not.
        /// </summary>
        public bool CanApplyFilter
        {
            get
            {
                return canApplyFilter;
            }
            set
            {
                canApplyFilter = value;
                RaisePropertyChanged(() => CanApplyFilter);
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// A method to initialize received navigation data.
        /// </summary>
        /// <param name="navigationData">The Navigation first data.</param>
        /// <param name="navigationData2">The Navigation second data.</param>
        /// <param name="navigationData3">The Navigation third data.</param>
        public async override System.Threading.Tasks.Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            int devices = 0;
            // If the first argument does not parse, devices stays 0 and the page shows "0 device".
            // A null argument throws on ToString instead.
            int.TryParse(navigationData.ToString(), out devices);
            // Zero and one both use the singular, so the text reads "0 device" and "1 device",
            // while 2 gives "2 devices".
            if (devices == 1 || devices == 0)
            {
                NumberOfDevices = devices + " device";
            }
            else
            {
                NumberOfDevices = devices + " devices";
            }

            // Anything other than a List<IDeviceFilter> leaves _oldFilters null.
            // CheckAndEnableFilter reads it without a null check, so it needs a list here.
            _oldFilters = navigationData2 as List<IDeviceFilter>;
            if (_oldFilters != null && _oldFilters.Count > 0)
            {
                foreach (var filter in _oldFilters)
                {
                    // Each old filter is looked up by text in the status list first, then the
                    // input list, then the output list. Only the first match has its checked state
                    // restored, and texts that are no longer offered are skipped.
                    IEnumerable<IDeviceFilter> filtersToLookup = ByConfigStatusFilterList.Where(filt => 
                                                                filt.FilterText == filter.FilterText);

                    if (filtersToLookup == null || filtersToLookup.ToList().Count <= 0)
                    {
                        filtersToLookup = ByInputDeviceTypeFilterList.Where(filt =>
                                                            filt.FilterText == filter.FilterText);
                    }

                    if (filtersToLookup == null || filtersToLookup.ToList().Count <= 0)
                    {
                        filtersToLookup = ByOutputDeviceTypeFilterList.Where(filt =>
                                                            filt.FilterText == filter.FilterText);
                    }

                    if (filtersToLookup != null && filtersToLookup.ToList().Count > 0)
                    {
                        filtersToLookup.ToList()[0].IsFilterChecked = filter.IsFilterChecked;
                    }
                }
            }
        }
        #endregion

    }
}
