using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// A label whose text colour can be bound as a colour name or hex string, as the view models
    /// hold it.
    /// </summary>
    public class CustomLabel : Label
    {
        public static readonly BindableProperty LabelTextColorProperty =
            BindableProperty.Create("LabelTextColor", typeof(string), typeof(CustomLabel), null,
                propertyChanged: OnLabelTextColorChanged);

        public string LabelTextColor
        {
            get { return (string)GetValue(LabelTextColorProperty); }
            set { SetValue(LabelTextColorProperty, value); }
        }

        static void OnLabelTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            string color = newValue as string;
            if (!string.IsNullOrEmpty(color))
            {
                ((CustomLabel)bindable).TextColor = (Color)new ColorTypeConverter().ConvertFromInvariantString(color);
            }
        }
    }
}
