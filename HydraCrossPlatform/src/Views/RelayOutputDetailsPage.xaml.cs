/*
 * Code-behind for the relay output details page. The constructor only loads the XAML layout, so
 * any bindings and behaviour come from the markup and the base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HydraCrossPlatform.ViewModels;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.Views
{
    public partial class RelayOutputDetailsPage : CustomContentPage
    {
        public RelayOutputDetailsPage()
        {
            InitializeComponent();
        }
    }
}
