/*
 * Tab button whose Selected setter recolors its label and underline.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Controls
{
	public partial class UnderlineTabButton : TabButton
    {
        public UnderlineTabButton()
        {
            InitializeComponent();
             
        }
        /// <summary>
        /// Colors are read when Selected is set: selected shows SelectedTextColor and
        /// SelectionColor, deselected shows TextColor and a transparent underline.
        /// </summary>
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                base.Selected = value;
                label.TextColor = value ? SelectedTextColor : TextColor;
                underline.BackgroundColor = value ? SelectionColor : Color.Transparent;
            }
        }
    }
}
