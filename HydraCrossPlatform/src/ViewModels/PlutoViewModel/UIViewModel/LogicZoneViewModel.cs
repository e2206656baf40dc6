/*
 * Presents one logic zone to the UI: its number, description, AND/OR operator with an optional
 * NOT, and six lists of inputs and outputs. Each settable property raises PropertyChanged for
 * itself and for the computed properties derived from it. That way bound text such as Title,
 * OperatorText, InputOutputText and the two FormattedString summaries refreshes when a value or a
 * whole list is replaced. The model-based constructor copies only the scalar fields, so the input
 * and output lists stay empty until assigned. All display strings are rebuilt on every read rather
 * than cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    public class LogicZoneViewModel : INotifyPropertyChanged, ICloneable
    {
        private int? id;
        private int number;
        private string description;
        /// <summary>
        /// Defaults to AND, so a zone made with the parameterless constructor reports IsAndOperator
        /// true and IsOROperator false.
        /// </summary>
        private OperatorType @operator = OperatorType.AND;
        private bool isNotApplied;
        /// <summary>
        /// The lists start empty rather than null, so counts and summaries work before anything is
        /// assigned; assigning null through a setter would make the Count reads below throw.
        /// </summary>
        private List<LogicZoneInputZoneViewModel> inputZones = new List<LogicZoneInputZoneViewModel>();
        private List<LogicZoneInputLogicZoneViewModel> inputLogicZones = new List<LogicZoneInputLogicZoneViewModel>();
        private List<LogicZoneOutputDeviceViewModel> outputDevices = new List<LogicZoneOutputDeviceViewModel>();
        private List<LogicZoneOutputOnboardModuleListViewModel> outputOnboardModules = new List<LogicZoneOutputOnboardModuleListViewModel>();
        private List<LogicZoneOutputFanControlViewModel> outputFanControls = new List<LogicZoneOutputFanControlViewModel>();
        private List<LogicZoneOutputRelayViewModel> outputRelays = new List<LogicZoneOutputRelayViewModel>();
        private object selectedControl;

        public LogicZoneViewModel()
        {
        }

        /// <summary>
        /// The model must be non-null. Only Id, Description, Number, Operator and IsNotApplied are
        /// copied, and each assignment goes through its setter and raises the usual notifications.
        /// </summary>
        public LogicZoneViewModel(LogicZoneModel model)
        {
            Id = model.Id;
            Description = model.Description;
            Number = model.LogicZoneNumber;
            Operator = model.Operator;
            IsNotApplied = model.IsNOTApplied;
        }

        public int? Id
        {
            get => id;
            set
            {
                id = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get
            {
                var title = new System.Text.StringBuilder();
                // The number is zero-padded to three digits, e.g. Number 7 with Description
                // "Lobby" gives "Logic Zone 007 | Lobby", and an empty or null description leaves
                // just "Logic Zone 007".
                title.AppendFormat("Logic Zone {0:000}", Number);
                if (!string.IsNullOrEmpty(Description))
                {
                    title.AppendFormat(" | {0}", Description);
                }
                return title.ToString();
            }
        }

        /// <summary>
        /// Counts list sizes as they are at the moment of reading.
        /// </summary>
        public int InputCount => InputZones.Count + InputLogicZones.Count;

        public int OutputCount => OutputDevices.Count + OutputOnboardModules.Count + OutputFanControls.Count + OutputRelays.Count;

        public string OperatorText
        {
            get
            {
                // Starts from the operator's description text; with NOT applied, " | NOT" is
                // appended to it.
                var text = Operator.GetDescription();
                if (IsNotApplied)
                {
                    text += " | NOT";
                }

                return text;
            }
        }

        /// <summary>
        /// Chooses singular or plural wording, e.g. 0 gives "No Inputs", 1 gives "1 Input", 3 gives
        /// "3 Inputs"; OutputText follows the same pattern.
        /// </summary>
        public string InputText => InputCount == 0 ? "No Inputs" : InputCount == 1 ? "1 Input" : $"{InputCount} Inputs";

        public string OutputText => OutputCount == 0 ? "No Outputs" : OutputCount == 1 ? "1 Output" : $"{OutputCount} Outputs";

        public string InputOutputText => $"{InputText} | {OutputText}";

        public int Number
        {
            get => number;
            set
            {
                number = value;
                OnPropertyChanged();
                // Title is built from Number, so its binding must be told to refresh as well.
                OnPropertyChanged("Title");
            }
        }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged();
                OnPropertyChanged("Title");
            }
        }

        public OperatorType Operator
        {
            get => @operator;
            set
            {
                @operator = value;
                OnPropertyChanged();
                // Both boolean operator flags and OperatorText derive from Operator, so each is
                // re-announced here.
                OnPropertyChanged("IsAndOperator");
                OnPropertyChanged("IsOROperator");
                OnPropertyChanged("OperatorText");
            }
        }

        public bool IsAndOperator => Operator == OperatorType.AND;

        public bool IsOROperator => Operator == OperatorType.OR;

        public bool IsNotApplied
        {
            get => isNotApplied;
            set
            {
                isNotApplied = value;
                OnPropertyChanged();
                // OperatorText appends " | NOT" from this flag, so it must be re-announced.
                OnPropertyChanged("OperatorText");
            }
        }

        /// <summary>
        /// Only replacing the whole list raises these notifications; adding to or removing from the
        /// existing List&lt;T&gt; in place raises nothing, so callers must assign a new list for
        /// counts and summaries to refresh.
        /// </summary>
        public List<LogicZoneInputZoneViewModel> InputZones
        {
            get => inputZones;
            set
            {
                inputZones = value;
                OnPropertyChanged();
                OnPropertyChanged("InputCount");
                OnPropertyChanged("InputText");
                OnPropertyChanged("InputOutputText");
                OnPropertyChanged("InputDetailsString");
                OnPropertyChanged("Inputs");
                OnPropertyChanged("InputDetailsStringVisible");
            }
        }

        public List<LogicZoneInputLogicZoneViewModel> InputLogicZones
        {
            get => inputLogicZones;
            set
            {
                inputLogicZones = value;
                OnPropertyChanged();
                OnPropertyChanged("InputCount");
                OnPropertyChanged("InputText");
                OnPropertyChanged("InputOutputText");
                OnPropertyChanged("InputDetailsString");
                OnPropertyChanged("Inputs");
                OnPropertyChanged("InputDetailsStringVisible");
            }
        }

        /// <summary>
        /// Upcasts both kinds of input to the shared base type so they can be joined; zones come
        /// first, then logic zones, each in list order. The sequence is lazy and reflects the lists
        /// at enumeration time.
        /// </summary>
        public IEnumerable<LogicZoneInputViewModel> Inputs => InputZones.Select(i => (LogicZoneInputViewModel)i).Concat(InputLogicZones.Select(i => i));

        public List<LogicZoneOutputDeviceViewModel> OutputDevices
        {
            get => outputDevices;
            set
            {
                outputDevices = value;
                OnPropertyChanged();
                OnPropertyChanged("OutputCount");
                OnPropertyChanged("OutputText");
                OnPropertyChanged("InputOutputText");
                OnPropertyChanged("OutputDetailsString");
                OnPropertyChanged("Outputs");
                OnPropertyChanged("OutputDetailsStringVisible");
            }
        }

        public List<LogicZoneOutputOnboardModuleListViewModel> OutputOnboardModules
        {
            get => outputOnboardModules;
            set
            {
                outputOnboardModules = value;
                OnPropertyChanged();
                OnPropertyChanged("OutputCount");
                OnPropertyChanged("OutputText");
                OnPropertyChanged("InputOutputText");
                OnPropertyChanged("OutputDetailsString");
                OnPropertyChanged("Outputs");
                OnPropertyChanged("OutputDetailsStringVisible");
            }
        }

        public List<LogicZoneOutputFanControlViewModel> OutputFanControls
        {
            get => outputFanControls;
            set
            {
                outputFanControls = value;
                OnPropertyChanged();
                OnPropertyChanged("OutputCount");
                OnPropertyChanged("OutputText");
                OnPropertyChanged("InputOutputText");
                OnPropertyChanged("OutputDetailsString");
                OnPropertyChanged("Outputs");
                OnPropertyChanged("OutputDetailsStringVisible");
            }
        }

        public List<LogicZoneOutputRelayViewModel> OutputRelays
        {
            get => outputRelays;
            set
            {
                outputRelays = value;
                OnPropertyChanged();
                OnPropertyChanged("OutputCount");
                OnPropertyChanged("OutputText");
                OnPropertyChanged("InputOutputText");
                OnPropertyChanged("OutputDetailsString");
                OnPropertyChanged("Outputs");
                OnPropertyChanged("OutputDetailsStringVisible");
            }
        }

        /// <summary>
        /// Joins all four output lists in the fixed order devices, onboard modules, fan controls,
        /// relays, keeping each list's own order.
        /// </summary>
        public IEnumerable<LogicZoneOutputViewModel> Outputs => OutputDevices.Select(o => (LogicZoneOutputViewModel)o).Concat(OutputOnboardModules.Select(o => o)).Concat(OutputFanControls.Select(o => o)).Concat(OutputRelays.Select(o => o));

        public FormattedString InputDetailsString
        {
            get
            {
                var formattedString = new FormattedString();
                // Requires Application.Current and both colour keys in its resources; headings are
                // drawn bold in the blue colour and the numbers in the dark text colour.
                var blueColor = (Color)Application.Current.Resources["BlueColor"];
                var darkTextColor = (Color)Application.Current.Resources["DarkTextColor"];
                if (InputZones.Any())
                {
                    // Sorts a copy by Number for display only; the bound list keeps its own order.
                    var inputZones = InputZones.OrderBy(z => z.Number).ToList();
                    formattedString.Spans.Add(new Span { Text = "ZONE ", TextColor = blueColor, FontAttributes = FontAttributes.Bold });
                    var inputZonesText = "(";
                    for (var i = 0; i < inputZones.Count; i++)
                    {
                        var inputZone = inputZones[i];
                        inputZonesText += $"{inputZone.Number:000}";
                        // Adds a comma between items but not after the last, e.g. zones 12 and 3
                        // sort to "(003, 012) ", followed by a trailing space.
                        if (i < inputZones.Count - 1 && inputZones.Count > 1)
                        {
                            inputZonesText += ", ";
                        }
                    }

                    inputZonesText += ") ";
                    formattedString.Spans.Add(new Span { Text = inputZonesText, TextColor = darkTextColor });
                }

                if (InputLogicZones.Any())
                {
                    // A plain space span separates this group from the zone group only when one
                    // was written, so with both present the text reads "ZONE (003, 012)  LOGIC
                    // ZONE (001) ".
                    if (formattedString.Spans.Count > 0)
                    {
                        formattedString.Spans.Add(new Span { Text = " " });
                    }

                    var inputLogicZones = InputLogicZones.OrderBy(z => z.Number).ToList();
                    formattedString.Spans.Add(new Span { Text = "LOGIC ZONE ", TextColor = blueColor, FontAttributes = FontAttributes.Bold });
                    var inputZonesText = "(";
                    for (var i = 0; i < inputLogicZones.Count; i++)
                    {
                        var inputLogicZone = inputLogicZones[i];
                        inputZonesText += $"{inputLogicZone.Number:000}";
                        if (i < inputLogicZones.Count - 1 && inputLogicZones.Count > 1)
                        {
                            inputZonesText += ", ";
                        }
                    }

                    inputZonesText += ") ";
                    formattedString.Spans.Add(new Span { Text = inputZonesText, TextColor = darkTextColor });
                }

                return formattedString;
            }
        }

        public FormattedString OutputDetailsString
        {
            get
            {
                var formattedString = new FormattedString();
                var blueColor = (Color)Application.Current.Resources["BlueColor"];
                var darkTextColor = (Color)Application.Current.Resources["DarkTextColor"];
                if (OutputDevices.Any())
                {
                    formattedString.Spans.Add(new Span { Text = "LOOP OUTPUTS ", TextColor = blueColor, FontAttributes = FontAttributes.Bold });
                    var text = "(";
                    // Devices are ordered by Address alone, not by loop, so loop 2 address 5 comes
                    // before loop 1 address 7.
                    var outputDevices = OutputDevices.OrderBy(d => d.Address).ToList();
                    for (var i = 0; i < OutputDevices.Count; i++)
                    {
                        var outputDevice = outputDevices[i];
                        // Each device renders as loop and address, e.g. loop 1 address 7 becomes
                        // "L1M7".
                        text += $"L{outputDevice.LoopNumber}M{outputDevice.Address}";
                        if (i < OutputDevices.Count - 1 && OutputDevices.Count > 1)
                        {
                            text += ", ";
                        }
                    }

                    text += ") ";
                    formattedString.Spans.Add(new Span { Text = text, TextColor = darkTextColor });
                }

                if (OutputOnboardModules.Any())
                {
                    if (formattedString.Spans.Count > 0)
                    {
                        formattedString.Spans.Add(new Span { Text = " " });
                    }

                    formattedString.Spans.Add(new Span { Text = "ONBOARD OUTPUTS ", TextColor = blueColor, FontAttributes = FontAttributes.Bold });
                    // The remaining groups open with "( " and list each item's Title in list order
                    // without sorting, e.g. "( A, B) ".
                    var text = "( ";
                    for (var i = 0; i < OutputOnboardModules.Count; i++)
                    {
                        var outputOnboardModule = OutputOnboardModules[i];
                        text += outputOnboardModule.Title;
                        if (i < OutputOnboardModules.Count - 1 && OutputOnboardModules.Count > 1)
                        {
                            text += ", ";
                        }
                    }

                    text += ") ";
                    formattedString.Spans.Add(new Span { Text = text, TextColor = darkTextColor });
                }

                if (OutputFanControls.Any())
                {
                    if (formattedString.Spans.Count > 0)
                    {
                        formattedString.Spans.Add(new Span { Text = " " });
                    }

                    formattedString.Spans.Add(new Span { Text = "FAN CONTROLS ", TextColor = blueColor, FontAttributes = FontAttributes.Bold });
                    var text = "( ";
                    for (var i = 0; i < OutputFanControls.Count; i++)
                    {
                        var outputFanControl = OutputFanControls[i];
                        text += outputFanControl.Title;
                        if (i < OutputFanControls.Count - 1 && OutputFanControls.Count > 1)
                        {
                            text += ", ";
                        }
                    }

                    text += ") ";
                    formattedString.Spans.Add(new Span { Text = text, TextColor = darkTextColor });
                }

                if (OutputRelays.Any())
                {
                    if (formattedString.Spans.Count > 0)
                    {
                        formattedString.Spans.Add(new Span { Text = " " });
                    }

                    formattedString.Spans.Add(new Span { Text = "RELAY CARDS ", TextColor = blueColor, FontAttributes = FontAttributes.Bold });
                    var text = "( ";
                    for (var i = 0; i < OutputRelays.Count; i++)
                    {
                        var outputRelay = OutputRelays[i];
                        text += outputRelay.Title;
                        if (i < OutputRelays.Count - 1 && OutputRelays.Count > 1)
                        {
                            text += ", ";
                        }
                    }

                    text += ") ";
                    formattedString.Spans.Add(new Span { Text = text, TextColor = darkTextColor });
                }

                return formattedString;
            }
        }

        /// <summary>
        /// Builds the whole FormattedString again just to test it, so this is true when at least
        /// one input list is non-empty.
        /// </summary>
        public bool InputDetailsStringVisible => InputDetailsString.Spans.Count > 0;

        public bool OutputDetailsStringVisible => OutputDetailsString.Spans.Count > 0;

        public object SelectedControl
        {
            get => selectedControl;
            set
            {
                selectedControl = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument the compiler supplies the caller's property name; the explicit names
        /// passed elsewhere are plain strings and must be kept in step if a property is renamed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares the same list instances, and the
        /// PropertyChanged handlers subscribed at the time are copied with it.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
