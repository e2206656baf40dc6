/*
 * Scrolls a ScrollView partway down whenever a bindable flag changes to true. Attaching stores the
 * ScrollView, and the static change callback reads that stored view through the behavior instance.
 * If the flag turns true while nothing is attached, nothing scrolls, and no later scroll happens
 * until the value changes again. Setting the flag to false never scrolls back.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Behaviors
{
    public class ScrollAutoScrollBehavior : Behavior<ScrollView>
    {
        public static readonly BindableProperty EnableAutoScrollProperty = BindableProperty.Create(
            "EnableAutoScroll",
            typeof(bool),
            typeof(ScrollAutoScrollBehavior),
            false,
            BindingMode.OneWay,
            propertyChanged: OnEnableAutoScrollChanged
        );

        public bool EnableAutoScroll
        {
            get { return (bool)GetValue(EnableAutoScrollProperty); }
            set { SetValue(EnableAutoScrollProperty, value); }
        }

        private ScrollView _scrollView;

        protected override void OnAttachedTo(ScrollView bindable)
        {
            base.OnAttachedTo(bindable);
            // Kept here because the static property-changed callback can reach the view only
            // through this field.
            _scrollView = bindable;
        }

        protected override void OnDetachingFrom(ScrollView bindable)
        {
            // Cleared so later flag changes find null and skip scrolling.
            _scrollView = null;
            base.OnDetachingFrom(bindable);
        }

        private static void OnEnableAutoScrollChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var scroll = (bindable as ScrollAutoScrollBehavior)?._scrollView;

            if ((bool)newvalue == true && scroll != null)
            {
                // The target is Top plus half the height, e.g. Top 0 and Height 600 scroll to y
                // 300. The animated scroll is not awaited.
                scroll.ScrollToAsync(0, scroll.Bounds.Top + scroll.Height/2, true);
            }
        }
    }
}
