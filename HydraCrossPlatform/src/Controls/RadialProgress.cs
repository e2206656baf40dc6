/*
 * Holds the values the platform renderer draws a progress ring from: bindable Progress, colours, a
 * display mode and progress text, plus a plain Max. The view only stores these values. It computes
 * and clamps nothing. Each change to a bindable property raises PropertyChanged under its
 * registered name.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// A ring that fills to Progress out of Max; the platform renderer draws it.
    /// </summary>
    public class RadialProgress : View
    {
        /// <summary>
        /// Defaults to 0. Values below 0 or above Max are stored unchanged.
        /// </summary>
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create("Progress", typeof(int), typeof(RadialProgress), 0);

        /// <summary>
        /// The colour properties default to Color.Default rather than a concrete colour.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(RadialProgress), Color.Default);

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create("FillColor", typeof(Color), typeof(RadialProgress), Color.Default);

        /// <summary>
        /// Registered as MaxReachedBorderColor, matching the CLR property below. Bindings and
        /// change notices therefore use that name, not the field's.
        /// </summary>
        public static readonly BindableProperty MaxReachedColorProperty =
            BindableProperty.Create("MaxReachedBorderColor", typeof(Color), typeof(RadialProgress), Color.Default);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(RadialProgress), Color.Default);

        /// <summary>
        /// Defaults to null. It is a free string, with no fixed set of values here.
        /// </summary>
        public static readonly BindableProperty DisplayModeProperty =
            BindableProperty.Create("DisplayMode", typeof(string), typeof(RadialProgress), null);

        public static readonly BindableProperty ProgressTextProperty =
            BindableProperty.Create("ProgressText", typeof(string), typeof(RadialProgress), null);

        /// <summary>
        /// A plain auto-property, not bindable, so it cannot be bound and a later change raises no
        /// notice. With Max 100 and Progress 25, the ring is a quarter full.
        /// </summary>
        public int Max { get; set; } = 100;

        public int Progress
        {
            get { return (int)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public Color MaxReachedBorderColor
        {
            get { return (Color)GetValue(MaxReachedColorProperty); }
            set { SetValue(MaxReachedColorProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public string DisplayMode
        {
            get { return (string)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        public string ProgressText
        {
            get { return (string)GetValue(ProgressTextProperty); }
            set { SetValue(ProgressTextProperty, value); }
        }
    }
}
