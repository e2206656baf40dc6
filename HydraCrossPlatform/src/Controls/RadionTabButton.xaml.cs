/*
 * A TabButton whose XAML supplies label and border. CornerRadius is applied to border, and
 * Selected moves both elements to the "Selected" or "Normal" visual state.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{

    public partial class RadionTabButton : TabButton
    {
        /// <summary>
        /// Corner radius of the button.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(
                nameof(CornerRadius),
                typeof(float),
                typeof(TabButton),
                0f,
                BindingMode.OneWay,
                null,
                OnCornerRadiusPropertyChanged);

        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);

            set
            {
                SetValue(CornerRadiusProperty, value);
                // Values set through bindings or styles skip this setter; the change callback
                // below calls it, so they still reach border.
                border.CornerRadius = value;
            }
        }

        private static void OnCornerRadiusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RadionTabButton tabButton && newValue is float v)
            {
                // Calling the CLR setter copies the value to border; its SetValue sees an equal
                // value and raises no further change.
                tabButton.CornerRadius = v;
            }
        }

        public RadionTabButton()
        {
            // This must run first, because the CornerRadius and Selected setters use border and
            // label, which it creates.
            InitializeComponent();
        }

        public override bool Selected
        {
            get => base.Selected;

            set
            {
                // The base value is stored first, so the Selected getter below returns the new
                // value.
                base.Selected = value;

                var state = Selected ? "Selected" : "Normal";
                VisualStateManager.GoToState(label, state);
                VisualStateManager.GoToState(border, state);
            }
        }
    }
}
