using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Common base for input rows. InputType tells zone inputs from logic zone inputs in a mixed
    /// list.
    /// </summary>
    public abstract class LogicZoneInputViewModel : LogicZoneInputOutputViewModel
    {
        /// <summary>
        /// Gets the type of the input.
        /// </summary>
        /// <value>The type of the input.</value>
        public abstract InputCategoryType InputType { get; }
    }
}
