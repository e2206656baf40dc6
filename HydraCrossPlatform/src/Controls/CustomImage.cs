/*
 * Copies the bindable ImageName string into the Image's Source whenever it changes, using
 * Xamarin.Forms' conversion from a string to an ImageSource.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// An image set by file name.
    /// </summary>
    public class CustomImage : Image
    {
        public static readonly BindableProperty ImageNameProperty =
            BindableProperty.Create("ImageName", typeof(string), typeof(CustomImage), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomImage)bindable).Source = (string)newValue);

        public string ImageName
        {
            get { return (string)GetValue(ImageNameProperty); }
            set { SetValue(ImageNameProperty, value); }
        }
    }
}
