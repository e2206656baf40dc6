using System;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Output row for a device on a loop, identified by loop number and address.
    /// </summary>
    public class LogicZoneOutputDeviceViewModel : LogicZoneOutputViewModel
    {
        // Parameterless constructor called by the UI
        public LogicZoneOutputDeviceViewModel()
        {
        }

        public override OutputCategoryType OutputType => OutputCategoryType.LoopDevice;

        public LogicZoneOutputDeviceViewModel(ModulesModel model)
        {
            Id = model.Id;
            LoopId = model.LoopId;
            Description = model.Description;
            Address = model.DeviceAddress; // appropriate address for that device's view model
            // The device type is stored as its display text, not as the enum value.
            DeviceType = model.DeviceTypeId.GetDescription();
            LoopNumber = model.LoopNumber;
        }

        int loopId;
        /// <summary>
        /// Gets or sets the loop identifier.
        /// </summary>
        /// <value>The loop identifier.</value>
        public int LoopId
        {
            get
            {
                return loopId;
            }
            set
            {
                loopId = value;
                OnPropertyChanged(nameof(LoopId));
            }
        }


        int loopNumber;
        /// <summary>
        /// Gets or sets the loop number.
        /// </summary>
        /// <value>The loop number.</value>
        public int LoopNumber
        {
            get => loopNumber;
            set
            {
                loopNumber = value;
                OnPropertyChanged(nameof(LoopNumber));
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// A string, so ordering and formatting treat it as text.
        /// </summary>
        string address;
        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address
        {
            get => address;
            set
            {
                address = value;
                OnPropertyChanged(nameof(Address));
                OnPropertyChanged(nameof(Title));
            }
        }

        string deviceType;
        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType
        {
            get => deviceType;
            set
            {
                deviceType = value;
                OnPropertyChanged(nameof(DeviceType));
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Gives, for example, "L1M23 Sounder". The :000 format has no effect on a string, so the
        /// address is shown as stored.
        /// </summary>
        public override string Title => $"L{LoopNumber}M{Address:000} {DeviceType}";

        public override string SelectedOutputDescription => Address;


        string description;
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(IsDescriptionVisible));
            }
        }

        public bool IsDescriptionVisible
        {
            // The description is shown only when it contains more than whitespace.
            get => !String.IsNullOrWhiteSpace(Description);
        }
    }
}
