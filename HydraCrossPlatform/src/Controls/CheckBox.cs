using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// A check box that shows Checked. Taps do not toggle it: the page's tap gesture runs the
    /// view model's command, which changes the bound value.
    /// </summary>
    public class CheckBox : Xamarin.Forms.CheckBox
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create("Checked", typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).IsChecked = (bool)newValue);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }
    }
}
