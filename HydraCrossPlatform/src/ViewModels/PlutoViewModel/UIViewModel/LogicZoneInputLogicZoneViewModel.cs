/*
 * Presents a logic zone as a selectable input of another logic zone, and also carries that zone's
 * own input and output lists so the UI can show an expandable summary. The model constructor
 * copies the number, description, operator and NOT flag from a LogicZoneModel. Each setter then
 * raises PropertyChanged for itself and for each computed property that reads it, so bound labels
 * such as Title, Summary and InputOutputText refresh. Inputs and Outputs are rebuilt on every read
 * by joining the two typed lists, and their counts drive the singular or plural texts. The two
 * details getters build coloured FormattedString spans from application resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Keeps copies of the model's values and no reference to the LogicZoneModel itself, so later
    /// edits to that model do not show here until a new instance is built.
    /// </summary>
    public class LogicZoneInputLogicZoneViewModel : LogicZoneInputViewModel
    {
        // parameterless constructor called by UI
        public LogicZoneInputLogicZoneViewModel() { }

        /// <summary>
        /// Marks this input as a logic zone for callers that only hold the base
        /// LogicZoneInputViewModel.
        /// </summary>
        public override InputCategoryType InputType => InputCategoryType.LogicZone;

        /// <summary>
        /// Assigns through the property setters, so each value also raises its dependent
        /// notifications; Id is stored in the base class.
        /// </summary>
        public LogicZoneInputLogicZoneViewModel(LogicZoneModel zone)
        {
            Id = zone.Id;
            Number = zone.LogicZoneNumber;
            Description = zone.Description;
            Operator = zone.Operator;
            IsNotApplied = zone.IsNOTApplied;
        }

        /// <summary>
        /// Backing field for Number; the setter also notifies Title because Title embeds the
        /// number.
        /// </summary>
        int number;
        public int Number
        {
            get { return number; }
            set
            {
                number = value;
                OnPropertyChanged(nameof(Number));
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            // Pads the number to three digits: Number 5 with Description "Lobby" gives "005 |
            // Lobby", and a null Description leaves "005 | ".
            get { return $"{Number:000} | {Description}"; }
        }

        public string Summary
        {
            get
            {
                // The operator text comes from GetDescription on the enum value, and " | NOT" is
                // appended only while IsNotApplied is true.
                string summary = $"Operator: {Operator.GetDescription()}";
                if (IsNotApplied)
                {
                    summary += " | NOT";
                }
                return summary;
            }
        }

        /// <summary>
        /// The setter also notifies Title, since Title is built from Description.
        /// </summary>
        string description;
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(Title));
            }
        }

        public string InputOutputText
        {
            // Joins the two count texts, e.g. two inputs and no outputs give "2 Inputs | No
            // Outputs"; the four list setters raise its change event.
            get { return $"{InputText} | {OutputText}"; }
        }

        /// <summary>
        /// Operator and IsNotApplied both feed Summary, so each of their setters raises a Summary
        /// change as well.
        /// </summary>
        OperatorType operatorTypeValue;
        public OperatorType Operator
        {
            get { return operatorTypeValue; }
            set
            {
                operatorTypeValue = value;
                OnPropertyChanged(nameof(Operator));
                OnPropertyChanged(nameof(Summary));
            }
        }

        bool isNotApplied;
        public bool IsNotApplied
        {
            get { return isNotApplied; }
            set
            {
                isNotApplied = value;
                OnPropertyChanged(nameof(IsNotApplied));
                OnPropertyChanged(nameof(Summary));
            }
        }

        /// <summary>
        /// The lists start empty rather than null, so Inputs, the counts and the details strings
        /// can be read on a fresh instance. Only assigning a new list raises the change events;
        /// adding to or removing from the current list in place raises none, so bound texts keep
        /// their old values until the list is reassigned.
        /// </summary>
        List<LogicZoneInputZoneViewModel> inputZones = new List<LogicZoneInputZoneViewModel>();
        public List<LogicZoneInputZoneViewModel> InputZones
        {
            get => inputZones;
            set
            {
                inputZones = value;
                OnPropertyChanged(nameof(InputZones));
                OnPropertyChanged(nameof(InputDetailsString));
                OnPropertyChanged(nameof(Inputs));
                OnPropertyChanged(nameof(InputCount));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(InputOutputText));
            }
        }

        /// <summary>
        /// Holds the other logic zones that feed this one, typed as this same class; its setter
        /// raises the same dependent notifications as InputZones.
        /// </summary>
        List<LogicZoneInputLogicZoneViewModel> inputLogicZones = new List<LogicZoneInputLogicZoneViewModel>();
        public List<LogicZoneInputLogicZoneViewModel> InputLogicZones
        {
            get => inputLogicZones;
            set
            {
                inputLogicZones = value;
                OnPropertyChanged(nameof(InputLogicZones));
                OnPropertyChanged(nameof(InputDetailsString));
                OnPropertyChanged(nameof(Inputs));
                OnPropertyChanged(nameof(InputCount));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(InputOutputText));
            }
        }

        /// <summary>
        /// Rebuilt on each read by upcasting both lists and concatenating them, zones first and
        /// then logic zones; nothing is cached, so the result always reflects the lists' current
        /// contents.
        /// </summary>
        public IEnumerable<LogicZoneInputViewModel> Inputs => InputZones.Select(i => (LogicZoneInputViewModel)i).Concat(InputLogicZones.Select(i => (LogicZoneInputViewModel)i));

        /// <summary>
        /// Enumerates Inputs in full on every call, and InputText may call it up to three times in
        /// one read.
        /// </summary>
        public int InputCount => Inputs.Count();


        /// <summary>
        /// The output lists mirror the input lists: each setter notifies the details string,
        /// Outputs, OutputCount and InputOutputText.
        /// </summary>
        List<LogicZoneOutputDeviceViewModel> outputDevices = new List<LogicZoneOutputDeviceViewModel>();
        public List<LogicZoneOutputDeviceViewModel> OutputDevices
        {
            get => outputDevices;
            set
            {
                outputDevices = value;
                OnPropertyChanged(nameof(OutputDevices));
                OnPropertyChanged(nameof(OutputDetailsString));
                OnPropertyChanged(nameof(Outputs));
                OnPropertyChanged(nameof(OutputCount));
                OnPropertyChanged(nameof(InputOutputText));
            }
        }

        List<LogicZoneOutputOnboardModuleListViewModel> outputOnboardModules = new List<LogicZoneOutputOnboardModuleListViewModel>();
        public List<LogicZoneOutputOnboardModuleListViewModel> OutputOnboardModules
        {
            get => outputOnboardModules;
            set
            {
                outputOnboardModules = value;
                OnPropertyChanged(nameof(OutputOnboardModules));
                OnPropertyChanged(nameof(OutputDetailsString));
                OnPropertyChanged(nameof(Outputs));
                OnPropertyChanged(nameof(OutputCount));
                OnPropertyChanged(nameof(InputOutputText));
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises its event only when the value actually
        /// changes.
        /// </summary>
        bool isExpanded;
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged(nameof(IsExpanded));
                }
            }
        }


        /// <summary>
        /// Loop devices come first, then onboard modules, rebuilt on each read just like Inputs.
        /// </summary>
        public IEnumerable<LogicZoneOutputViewModel> Outputs => OutputDevices.Select(i => (LogicZoneOutputViewModel)i).Concat(OutputOnboardModules.Select(i => (LogicZoneOutputViewModel)i));

        public int OutputCount => Outputs.Count();



        public string InputText
        {
            get
            {
                // Wording depends on the count: 0 gives "No Inputs", 1 gives "1 Input", and 4
                // gives "4 Inputs".
                if (InputCount == 0)
                {
                    return "No Inputs";
                }
                else if (InputCount == 1)
                {
                    return "1 Input";
                }
                else
                {
                    return $"{InputCount} Inputs";
                }
            }
        }

        /// <summary>
        /// Same rule as InputText: 0 gives "No Outputs", 1 gives "1 Output", and 3 gives "3
        /// Outputs".
        /// </summary>
        public string OutputText
        {
            get
            {
                if (OutputCount == 0)
                {
                    return "No Outputs";
                }
                else if (OutputCount == 1)
                {
                    return "1 Output";
                }
                else
                {
                    return $"{OutputCount} Outputs";
                }
            }
        }

        public FormattedString InputDetailsString
        {
            get
            {
                // Adds a bold header span and a bracketed number-list span for each non-empty
                // list, with a plain space span between the two groups; when both lists are empty
                // it returns a FormattedString with no spans.
                FormattedString result = new FormattedString();
                // Colours are read from Application.Current.Resources on every call, so the
                // resources must hold BlueColor and DarkTextColor entries of type Color for these
                // casts to succeed.
                Color colHeader = (Color)Application.Current.Resources["BlueColor"];
                Color colDetails = (Color)Application.Current.Resources["DarkTextColor"];

                if (InputZones.Any())
                {
                    // Sorts a copy by Number, so the order in the stored list does not change the
                    // text and the stored list stays as it was.
                    List<LogicZoneInputZoneViewModel> zones = InputZones.OrderBy(z => z.Number).ToList();

                    result.Spans.Add(new Span
                    {
                        Text = "ZONE ",
                        TextColor = colHeader,
                        FontAttributes = FontAttributes.Bold
                    });


                    // Puts ", " after every entry but the last, so numbers 12, 3 and 7 give "(003,
                    // 007, 012) " with a trailing space.
                    string str = "(";
                    for (int i = 0; i < zones.Count; i++)
                    {
                        LogicZoneInputZoneViewModel zone = zones[i];
                        str += $"{zone.Number:000}";
                        if (i < zones.Count - 1 && zones.Count > 1)
                        {
                            str += ", ";
                        }
                    }
                    str += ") ";

                    result.Spans.Add(new Span
                    {
                        Text = str,
                        TextColor = colDetails
                    });
                }

                if (InputLogicZones.Any())
                {
                    // The separator span is added only when the zone group was written, so a lone
                    // logic zone group starts with no leading space.
                    if (result.Spans.Count > 0)
                    {
                        result.Spans.Add(new Span { Text = " " });
                    }

                    // Uses the same format as the zone group, sorted by each logic zone's own
                    // Number.
                    List<LogicZoneInputLogicZoneViewModel> logicZones = InputLogicZones.OrderBy(z => z.Number).ToList();

                    result.Spans.Add(new Span
                    {
                        Text = "LOGIC ZONE ",
                        TextColor = colHeader,
                        FontAttributes = FontAttributes.Bold
                    });


                    string str = "(";
                    for (int i = 0; i < logicZones.Count; i++)
                    {
                        LogicZoneInputLogicZoneViewModel zone = logicZones[i];
                        str += $"{zone.Number:000}";
                        if (i < logicZones.Count - 1 && logicZones.Count > 1)
                        {
                            str += ", ";
                        }
                    }
                    str += ") ";

                    result.Spans.Add(new Span
                    {
                        Text = str,
                        TextColor = colDetails
                    });
                }

                // The caller gets a new FormattedString on each read, so changing its spans does
                // not affect the next read.
                return result;
            }
        }

        /// <summary>
        /// Gets the output details string.
        /// </summary>
        /// <value>The output details string.</value>
        public FormattedString OutputDetailsString
        {
            get
            {
                FormattedString result = new FormattedString();
                Color colHeader = (Color)Application.Current.Resources["BlueColor"];
                Color colDetails = (Color)Application.Current.Resources["DarkTextColor"];

                // Each loop device is written as L<loop>M<address>, e.g. loop 2 and address "15"
                // give "L2M15"; Address is a string here and is written as stored, with no
                // padding.
                if (OutputDevices.Any())
                {
                    result.Spans.Add(new Span
                    {
                        Text = "LOOP OUTPUTS ",
                        TextColor = colHeader,
                        FontAttributes = FontAttributes.Bold
                    });


                    string str = "(";
                    // Sorts by the Address string in text order, so "100" comes before "20";
                    // LoopNumber is not part of the sort key.
                    List<LogicZoneOutputDeviceViewModel> outputs = OutputDevices.OrderBy(d => d.Address).ToList();
                    // Indexes the sorted copy while bounding the loop by the stored list; the two
                    // always have the same count.
                    for (int i = 0; i < OutputDevices.Count; i++)
                    {
                        LogicZoneOutputDeviceViewModel device = outputs[i];

                        str += $"L{device.LoopNumber}M{device.Address}";
                        if (i < OutputDevices.Count - 1 && OutputDevices.Count > 1)
                        {
                            str += ", ";
                        }
                    }
                    str += ") ";

                    result.Spans.Add(new Span
                    {
                        Text = str,
                        TextColor = colDetails
                    });

                }

                if (OutputOnboardModules.Any())
                {
                    if (result.Spans.Count > 0)
                    {
                        result.Spans.Add(new Span { Text = " " });
                    }

                    result.Spans.Add(new Span
                    {
                        Text = "ONBOARD OUTPUTS ",
                        TextColor = colHeader,
                        FontAttributes = FontAttributes.Bold
                    });


                    // Each onboard output is listed by its Title, which is the description of its
                    // OnboardOutputType, and the entries are joined with commas.
                    string str = "( ";
                    for (int i = 0; i < OutputOnboardModules.Count; i++)
                    {
                        LogicZoneOutputOnboardModuleListViewModel onboardOuput = OutputOnboardModules[i];
                        str += onboardOuput.Title;

                        if (i < OutputOnboardModules.Count - 1 && OutputOnboardModules.Count > 1)
                        {
                            str += ", ";
                        }
                    }
                    str += ") ";

                    result.Spans.Add(new Span
                    {
                        Text = str,
                        TextColor = colDetails
                    });
                }

                return result;
            }
        }
    }
}
