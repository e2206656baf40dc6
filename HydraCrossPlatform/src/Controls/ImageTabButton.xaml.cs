/*
 * A tab button whose XAML-defined image and label switch between a normal and a selected look. The
 * Selected override stores the value in the base class. It then picks SelectedImage or Image as
 * the image source, and SelectedTextColor or TextColor as the label colour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace HydraCrossPlatform.Controls
{
    public partial class ImageTabButton : TabButton
    {
        public ImageTabButton()
        {
            InitializeComponent();
        }
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                base.Selected = value;
                // This runs only when Selected is assigned, so changing Image or SelectedImage
                // alone leaves the shown image as it was.
                image.Source = value ? SelectedImage : Image;
                label.TextColor = value ? SelectedTextColor : TextColor;
            }
        }

        public static readonly BindableProperty ImageProperty =
    BindableProperty.Create("Image", typeof(string), typeof(ImageTabButton), string.Empty, BindingMode.OneWay);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly BindableProperty SlectedImageProperty =
    BindableProperty.Create("SelectedImage", typeof(string), typeof(ImageTabButton), string.Empty, BindingMode.OneWay);

        public string SelectedImage
        {
            get { return (string)GetValue(SlectedImageProperty); }
            set { SetValue(SlectedImageProperty, value); }
        }
    }
}
