/*
 * A Picker with one extra bindable string property, Image, which defaults to an empty string and
 * binds one way.
 */
using Xamarin.Forms;
namespace HydraCrossPlatform.Controls
{
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create("Image", typeof(string), typeof(CustomPicker), string.Empty, BindingMode.OneWay);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
