/*
 * Forwards a bindable Focus flag to the platform's IAdjustKeyboard service, calling
 * AdjustWindowBounds with the new value whenever Focus changes.
 */
using HydraCrossPlatform.DependencyServices;
using Xamarin.Forms;

namespace HydraCrossPlatform.Behaviors
{
    public class ScrollOnFocusBehavior : Behavior<View>
    {
        public static readonly BindableProperty FocusProperty =
            BindableProperty.Create("Focus", typeof(bool), typeof(ScrollOnFocusBehavior), false,
                BindingMode.TwoWay, propertyChanged: OnFocusPropertyChanged);

        public bool Focus
        {
            get { return (bool)GetValue(FocusProperty); }
            set { SetValue(FocusProperty, value); }
        }

        /// <summary>
        /// Runs only on an actual change of value, so setting Focus to its current value (false by
        /// default) makes no call.
        /// </summary>
        private static void OnFocusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            DependencyService.Get<IAdjustKeyboard>().AdjustWindowBounds((bool)newValue);
        }
    }
}
