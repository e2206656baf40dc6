/*
 * Formats an Entry's text as a dash-separated key while the user types. It caps the length at
 * MaxLength, adds a dash once the text reaches 4, 9 or 14 characters, and upper-cases text that
 * grows. It works through the Entry's TextChanged event, subscribing on attach and unsubscribing
 * on detach.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Behaviors
{
    internal class LicenseKeyValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Defaults to 0, so until it is set, any non-empty text is cut to an empty string by the
        /// handler's first branch.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int), typeof(LicenseKeyValidationBehavior), 0, BindingMode.OneWay);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnLicenseKeyChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnLicenseKeyChanged;
            base.OnDetachingFrom(entry);
        }

        /// <summary>
        /// Handle the text changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLicenseKeyChanged(object sender, TextChangedEventArgs e)
        {
            // Writing Text raises TextChanged again, so each rewrite below re-enters this handler.
            // Truncation is checked first so that over-long text is cut before any formatting.
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
            else
            {
                if (e.NewTextValue != null
                    && e.OldTextValue != null
                    && e.NewTextValue.Length > e.OldTextValue.Length)
                {
                    var text = e.NewTextValue;

                    // For example, typing a fourth character gives "abcd", which becomes "abcd-";
                    // the re-entered call sees 5 characters that grew and upper-cases them to
                    // "ABCD-". Shorter text is skipped, so backspacing over a dash does not add it
                    // back.
                    if (text.Length == 4 || text.Length == 9 || text.Length == 14)
                    {
                        ((Entry)sender).Text = e.NewTextValue + "-";
                    }
                    else
                    {
                        ((Entry)sender).Text = e.NewTextValue.ToUpper();
                    }
                }
            }
        }
    }
}
