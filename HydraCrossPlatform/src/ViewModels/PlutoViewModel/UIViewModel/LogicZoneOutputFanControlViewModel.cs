/*
 * Wraps a fan control as a selectable logic zone output, built only from a FanControlModel. The
 * constructor copies the fan number and four loop-id and address pairs, for start, stop, status
 * and fault. Each point has a loop number and address that together produce a text such as "L2
 * M17", and every setter notifies the point text that reads it. The constructor does not set the
 * loop numbers, so every point text stays empty until its loop number property is set to a
 * positive value.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    public class LogicZoneOutputFanControlViewModel : LogicZoneOutputViewModel
    {
        /// <summary>
        /// There is no parameterless constructor, so every instance needs a model.
        /// </summary>
        public LogicZoneOutputFanControlViewModel(FanControlModel model)
        {
            Id = model.Id;
            FanNumber = model.FanNumber;

            // The model's ON, OFF, FB and Fault fields map to the Start, Stop, Status and Fault
            // groups in that order.
            StartLoopId = model.FanONLoopId;
            StartAddress = model.FanONAddress;

            StopLoopId = model.FanOFFLoopId;
            StopAddress = model.FanOFFAddress;

            StatusLoopId = model.FanFBLoopId;
            StatusAddress = model.FanFBAddress;

            FaultLoopId = model.FanFaultLoopId;
            FaultAddress = model.FanFaultAddress;
        }

        /// <summary>
        /// The setter notifies Title because Title embeds the fan number.
        /// </summary>
        int fanNumber;
        public int FanNumber
        {
            get => fanNumber;
            set
            {
                fanNumber = value;
                OnPropertyChanged(nameof(FanNumber));
                OnPropertyChanged(nameof(Title));
            }
        }

        #region Start

        /// <summary>
        /// The loop id is not part of StartPoint, so its setter notifies only itself.
        /// </summary>
        int startLoopId;
        public int StartLoopId
        {
            get => startLoopId;
            set
            {
                startLoopId = value;
                OnPropertyChanged(nameof(StartLoopId));
            }
        }

        /// <summary>
        /// Loop number and address both feed StartPoint, so both setters renotify it.
        /// </summary>
        int startLoopNumber;
        public int StartLoopNumber
        {
            get => startLoopNumber;
            set
            {
                startLoopNumber = value;
                OnPropertyChanged(nameof(StartLoopNumber));
                OnPropertyChanged(nameof(StartPoint));
            }
        }


        int startAddress;
        public int StartAddress
        {
            get => startAddress;
            set
            {
                startAddress = value;
                OnPropertyChanged(nameof(StartAddress));
                OnPropertyChanged(nameof(StartPoint));
            }
        }

        #endregion

        #region Stop

        int stopLoopId;
        public int StopLoopId
        {
            get => stopLoopId;
            set
            {
                stopLoopId = value;
                OnPropertyChanged(nameof(StopLoopId));
            }
        }

        int stopLoopNumber;
        public int StopLoopNumber
        {
            get => stopLoopNumber;
            set
            {
                stopLoopNumber = value;
                OnPropertyChanged(nameof(StopLoopNumber));
                OnPropertyChanged(nameof(StopPoint));
            }
        }


        int stopAddress;
        public int StopAddress
        {
            get => stopAddress;
            set
            {
                stopAddress = value;
                OnPropertyChanged(nameof(StopAddress));
                OnPropertyChanged(nameof(StopPoint));
            }
        }

        #endregion

        #region Status

        int statusLoopId;
        public int StatusLoopId
        {
            get => statusLoopId;
            set
            {
                statusLoopId = value;
                OnPropertyChanged(nameof(StatusLoopId));
            }
        }

        int statusLoopNumber;
        public int StatusLoopNumber
        {
            get => statusLoopNumber;
            set
            {
                statusLoopNumber = value;
                OnPropertyChanged(nameof(StatusLoopNumber));
                OnPropertyChanged(nameof(StatusPoint));
            }
        }


        int statusAddress;
        public int StatusAddress
        {
            get => statusAddress;
            set
            {
                statusAddress = value;
                OnPropertyChanged(nameof(StatusAddress));
                OnPropertyChanged(nameof(StatusPoint));
            }
        }

        #endregion

        #region Fault

        int faultLoopId;
        public int FaultLoopId
        {
            get => faultLoopId;
            set
            {
                faultLoopId = value;
                OnPropertyChanged(nameof(FaultLoopId));
            }
        }

        int faultLoopNumber;
        public int FaultLoopNumber
        {
            get => faultLoopNumber;
            set
            {
                faultLoopNumber = value;
                OnPropertyChanged(nameof(FaultLoopNumber));
                OnPropertyChanged(nameof(FaultPoint));
            }
        }


        int faultAddress;
        public int FaultAddress
        {
            get => faultAddress;
            set
            {
                faultAddress = value;
                OnPropertyChanged(nameof(FaultAddress));
                OnPropertyChanged(nameof(FaultPoint));
            }
        }

        #endregion

        /// <summary>
        /// Reports FanControl for code that branches on the base OutputType.
        /// </summary>
        public override OutputCategoryType OutputType => OutputCategoryType.FanControl;


        public override string Title => $"Fan {FanNumber} Control";

        /// <summary>
        /// Uses the same text as Title, e.g. FanNumber 3 gives "Fan 3 Control".
        /// </summary>
        public override string SelectedOutputDescription => $"Fan {FanNumber} Control";

        /// <summary>
        /// Gets the start point.
        /// </summary>
        /// <value>The start point.</value>
        public string StartPoint
        {
            get
            {
                // If either value is zero or negative the result is empty: loop 1 with address 0
                // gives "", while loop 2 with address 17 gives "L2 M17", with a space that the
                // loop device title does not use.
                if (StartLoopNumber <= 0 || StartAddress <=0)
                {
                    return string.Empty;
                }

                return $"L{StartLoopNumber} M{StartAddress}";
            }
        }

        /// <summary>
        /// Gets the stop point.
        /// </summary>
        /// <value>The stop point.</value>
        public string StopPoint
        {
            get
            {
                // Same positivity rule as StartPoint, applied to the stop pair.
                if (StopLoopNumber <= 0 || StopAddress <= 0)
                {
                    return string.Empty;
                }

                return $"L{StopLoopNumber} M{StopAddress}";
            }
        }

        /// <summary>
        /// Gets the status point.
        /// </summary>
        /// <value>The status point.</value>
        public string StatusPoint
        {
            get
            {
                // Same rule for the status pair; an empty result means that point is not set.
                if (StatusLoopNumber <= 0 || StatusAddress <= 0)
                {
                    return string.Empty;
                }

                return $"L{StatusLoopNumber} M{StatusAddress}";
            }
        }

        /// <summary>
        /// Gets the fault point.
        /// </summary>
        /// <value>The fault point.</value>
        public string FaultPoint
        {
            get
            {
                // Same rule for the fault pair, e.g. loop 0 with address 5 still gives "".
                if (FaultLoopNumber <= 0 || FaultAddress <= 0)
                {
                    return string.Empty;
                }

                return $"L{FaultLoopNumber} M{FaultAddress}";
            }
        }
    }
}
