using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// The app's text entry. When the user completes it, the focus moves to NextEntry, if set.
    /// </summary>
    public class MyEntry : Entry
    {
        public static readonly BindableProperty NextEntryProperty =
            BindableProperty.Create("NextEntry", typeof(View), typeof(MyEntry), null);

        public View NextEntry
        {
            get { return (View)GetValue(NextEntryProperty); }
            set { SetValue(NextEntryProperty, value); }
        }

        public MyEntry()
        {
            Completed += (sender, e) => NextEntry?.Focus();
        }
    }
}
