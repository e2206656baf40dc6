/*
 * Builds the details page for a given panel: the XAML layout is created, the theme applied, then
 * the panel passed to SetPanel.
 */
using Honeywell.EVVOTRO.Tools.PlutoComlayer.Enums;
using Honeywell.EVVOTRO.Tools.PlutoComlayer.Models;
using Honeywell.EVVOTRO.Tools.PlutoComlayer.Parameters;

using HydraCrossPlatform.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// The page showing the details of a panel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlutoPanelDetailsPage : CustomContentPage
    {
        #region Constructors
        /// <summary>
        /// Standard constructor
        /// </summary>
        public PlutoPanelDetailsPage(PlutoPanel panel) : base()
        {
            // This runs first because the XAML-defined elements do not exist until it creates
            // them.
            InitializeComponent();
            LoadTheme();

            SetPanel(panel);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the back press unhandled, so Xamarin.Forms performs its
            // default back navigation.
            return false;
        }
        #endregion
    }
}
