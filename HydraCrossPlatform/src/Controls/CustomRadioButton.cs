using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// A radio button that shows Checked; as with CheckBox, the page's tap gesture changes the
    /// bound value.
    /// </summary>
    public class CustomRadioButton : Xamarin.Forms.CheckBox
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create("Checked", typeof(bool), typeof(CustomRadioButton), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRadioButton)bindable).IsChecked = (bool)newValue);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }
    }
}
