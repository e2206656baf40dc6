using Xamarin.Forms;

namespace HydraCrossPlatform.Behaviors
{
    public class MaxLengthTextBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int), typeof(MaxLengthTextBehavior), 0, BindingMode.OneWay);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        /// <summary>
        /// Handle only a max text length according to max length property
        /// Make sure this entry field not accept any text more than the property value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty text is never truncated.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // Assigning the cut text raises TextChanged again, and the second pass stops
                // because the length now equals MaxLength. With the default of 0, any typed text
                // is cleared.
                if (e.NewTextValue.Length > MaxLength)
                {
                    ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
                }
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
