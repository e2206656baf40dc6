/*
 * Wraps one onboard output model for display in a list, giving a name from its output type and an
 * image chosen by that type.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.Base;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels
{
    /// <summary>
    /// One of the panel's onboard outputs (sounders and programmable relay) as listed on the IO
    /// modules tab.
    /// </summary>
    public class OnBoardOutputModulesViewModel : ExtendedBindableObject
    {
        OnboardOutputModel panelOnBoardOutput;

        public OnBoardOutputModulesViewModel(OnboardOutputModel panelOnBoardOutput)
        {
            PanelOnBoardOutput = panelOnBoardOutput;
        }

        public OnboardOutputModel PanelOnBoardOutput
        {
            get { return panelOnBoardOutput; }
            set
            {
                panelOnBoardOutput = value;
                RaisePropertyChanged(() => PanelOnBoardOutput);
                RaisePropertyChanged(() => OnboardOutputDeviceName);
                // The name and the image are both computed from the model, so a new model raises a
                // change for each.
                RaisePropertyChanged(() => OnboardOutputDeviceImage);
            }
        }

        public string OnboardOutputDeviceName
        {
            // Requires a non-null model; the constructor passes its argument straight to the
            // setter, which does not check it.
            get { return PanelOnBoardOutput.OnboardOutputTypeId.GetDescription(); }
        }

        public string OnboardOutputDeviceImage
        {
            // ProgRelay shows the relay image, and every other output type falls back to the
            // sounder image.
            get { return PanelOnBoardOutput.OnboardOutputTypeId == OnBoardOutput.ProgRelay ? "Relay.png" : "Sounder.png"; }
        }
    }
}
