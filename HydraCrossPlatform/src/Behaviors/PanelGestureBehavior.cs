/*
 * Lets a tap anywhere on a StackLayout toggle a linked CheckBox. InvokeAction names the target
 * view, and its change callback stores it in _element. The tap gesture added on attach runs
 * TriggerCheck, which flips Checked only when that view is an enabled CheckBox.
 */
using HydraCrossPlatform.Controls;
using CheckBox = HydraCrossPlatform.Controls.CheckBox;
using Xamarin.Forms;

namespace HydraCrossPlatform.Behaviors
{
    public class PanelGestureBehavior : Behavior<View>
    {
        public static readonly BindableProperty InvokeActionProperty =
            BindableProperty.Create(
                "InvokeAction",
                typeof(View),
                typeof(PanelGestureBehavior),
                null,
                BindingMode.OneWay,
                null,
                OnInvokeActionChanged);

        public View InvokeAction
        {
            get { return (View)this.GetValue(InvokeActionProperty); }
            set { SetValue(InvokeActionProperty, value); }
        }

        /// <summary>
        /// Set only through OnInvokeActionChanged; setting InvokeAction to null leaves the previous
        /// view in place.
        /// </summary>
        private View _element;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // Views other than a StackLayout get no recognizer, so the behavior does nothing on
            // them.
            var layout = bindable as StackLayout;

            layout?.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(TriggerCheck)
            });
        }

        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);
            var layout = bindable as StackLayout;

            // Clears every recognizer on the layout, including ones this behavior did not add.
            layout?.GestureRecognizers.Clear();
        }

        private void TriggerCheck()
        {
            if (_element != null && _element is CheckBox)
            {
                var element = _element as CheckBox;
                if (element.IsEnabled)
                    element.Checked = !element.Checked;
            }
        }

        private static void OnInvokeActionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                var behavior = bindable as PanelGestureBehavior;
                if (behavior != null)
                    behavior._element = (View)newValue;
            }
        }
    }
}
