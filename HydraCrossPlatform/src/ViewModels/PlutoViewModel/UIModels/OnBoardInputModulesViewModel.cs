/*
 * Wraps one onboard input model for display in a list, giving a name from the input type and a
 * fixed image.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.Base;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels
{
    /// <summary>
    /// One of the panel's onboard inputs as listed on the IO modules tab.
    /// </summary>
    public class OnBoardInputModulesViewModel : ExtendedBindableObject
    {
        OnboardInputModel panelOnBoardInput;

        public OnBoardInputModulesViewModel(OnboardInputModel panelOnBoardInput)
        {
            PanelOnBoardInput = panelOnBoardInput;
        }

        public OnboardInputModel PanelOnBoardInput
        {
            get { return panelOnBoardInput; }
            set
            {
                panelOnBoardInput = value;
                RaisePropertyChanged(() => PanelOnBoardInput);
                // The name is computed from the model, so replacing the model also raises a change
                // for it; the image is fixed and needs no notice.
                RaisePropertyChanged(() => OnboardInputDeviceName);
            }
        }

        public string OnboardInputDeviceName
        {
            // Requires a non-null model, as the model is read here unchecked; the text is whatever
            // GetDescription gives for the input type.
            get { return PanelOnBoardInput.OnboardInputTypeId.GetDescription(); }
        }

        public string OnboardInputDeviceImage
        {
            get { return "InputUnit.png"; }
        }
    }
}
