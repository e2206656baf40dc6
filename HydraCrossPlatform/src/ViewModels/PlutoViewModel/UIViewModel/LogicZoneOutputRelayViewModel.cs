/*
 * Wraps a relay card as a logic zone output, built only from a RelayModel by copying the Id and
 * card type. Title and SelectedOutputDescription both show the card type's description, and the
 * type setter notifies both.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel
{
    public class LogicZoneOutputRelayViewModel : LogicZoneOutputViewModel
    {
        public LogicZoneOutputRelayViewModel(RelayModel model)
        { 
            Id = model.Id;
            RelayCardType = model.RelayCardType;
        }

        RelayCard relayCardType;
        public RelayCard RelayCardType
        {
            get => relayCardType;
            set
            {
                relayCardType = value;
                OnPropertyChanged(nameof(RelayCardType));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(SelectedOutputDescription));
            }
        }

        /// <summary>
        /// Reports RelayIOCardOutput for code that branches on the base OutputType.
        /// </summary>
        public override OutputCategoryType OutputType => OutputCategoryType.RelayIOCardOutput;

        public override string Title => RelayCardType.GetDescription();

        public override string SelectedOutputDescription => RelayCardType.GetDescription();
    }
}
