/*
 * A TabButton whose XAML supplies label and border; setting Selected stores the flag in the base
 * class, then moves both elements to the "Selected" or "Normal" visual state.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    public partial class RectTabButton : TabButton
    {
        public RectTabButton()
        {
            InitializeComponent();
        }

        public override bool Selected
        {
            get => base.Selected;

            set
            {
                base.Selected = value;

                var state = Selected ? "Selected" : "Normal";
                VisualStateManager.GoToState(label, state);
                VisualStateManager.GoToState(border, state);
            }
        }
    }
}
