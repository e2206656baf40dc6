/*
 * Wraps an onboard output as a selectable logic zone output; the model constructor copies the Id
 * and the OnBoardOutput type. Title and SelectedOutputDescription both return that type's
 * description, and setting the type notifies itself and Title.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    /// <summary>
    /// Logic zone output onboard module list view model.
    /// </summary>
    public class LogicZoneOutputOnboardModuleListViewModel : LogicZoneOutputViewModel
    {
        // Parameterless constructor called by the UI
        public LogicZoneOutputOnboardModuleListViewModel()
        {
        }

        public override OutputCategoryType OutputType => OutputCategoryType.OnboardOutput;

        public LogicZoneOutputOnboardModuleListViewModel(OnboardOutputModel model)
        {
            Id = model.Id;
            OnboardOutputType = model.OnboardOutputTypeId;
        }

        OnBoardOutput onboardOutputType;
        public OnBoardOutput OnboardOutputType
        {
            get => onboardOutputType;
            set
            {
                onboardOutputType = value;
                OnPropertyChanged(nameof(OnboardOutputType));
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// An instance made with the parameterless constructor keeps the enum's default value, so
        /// Title shows that value's description.
        /// </summary>
        public override string Title => OnboardOutputType.GetDescription();

        public override string SelectedOutputDescription => OnboardOutputType.GetDescription();
    }
}
