/*
 * Links a ListView's ItemTapped event to a command held in an attached property. Setting
 * ItemTappedCommand subscribes the shared static OnItemTapped handler. That handler reads the
 * command back from the list view on each tap, so binding a new command needs no new subscription.
 * ItemLongTappedCommand has no change callback, so setting it attaches nothing here.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.Behaviors
{
    /// <summary>
    /// Attached commands for a ListView: ItemTappedCommand runs with the tapped item;
    /// ItemLongTappedCommand is run by the platform's list renderer on a long press.
    /// </summary>
    public static class ItemTappedCommandListView
    {
        /// <summary>
        /// The change callback is what hooks the tap event. With the null default, no handler is
        /// attached until a command is set.
        /// </summary>
        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.CreateAttached("ItemTappedCommand", typeof(ICommand), typeof(ItemTappedCommandListView), null,
                propertyChanged: OnItemTappedCommandChanged);

        public static readonly BindableProperty ItemLongTappedCommandProperty =
            BindableProperty.CreateAttached("ItemLongTappedCommand", typeof(ICommand), typeof(ItemTappedCommandListView), null);

        public static ICommand GetItemTappedCommand(BindableObject bindable)
        {
            return (ICommand)bindable.GetValue(ItemTappedCommandProperty);
        }

        public static void SetItemTappedCommand(BindableObject bindable, ICommand value)
        {
            bindable.SetValue(ItemTappedCommandProperty, value);
        }

        public static ICommand GetItemLongTappedCommand(BindableObject bindable)
        {
            return (ICommand)bindable.GetValue(ItemLongTappedCommandProperty);
        }

        public static void SetItemLongTappedCommand(BindableObject bindable, ICommand value)
        {
            bindable.SetValue(ItemLongTappedCommandProperty, value);
        }

        /// <summary>
        /// Runs on every change, including a change to null. Removing the handler before adding it
        /// keeps a single subscription: setting the command three times leaves one handler, so a
        /// tap runs the command once, not three times. Targets that are not a ListView are ignored.
        /// </summary>
        static void OnItemTappedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ListView listView = bindable as ListView;
            if (listView != null)
            {
                listView.ItemTapped -= OnItemTapped;
                listView.ItemTapped += OnItemTapped;
            }
        }

        /// <summary>
        /// The selection is cleared so the same item can be tapped again.
        /// </summary>
        static void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView listView = (ListView)sender;
            // Fetched on each tap, so the latest bound command is the one used.
            ICommand command = GetItemTappedCommand(listView);
            // CanExecute gets the tapped item, the same argument Execute then receives.
            if (command != null && command.CanExecute(e.Item))
            {
                command.Execute(e.Item);
            }
            // Runs whether or not the command ran.
            listView.SelectedItem = null;
        }
    }
}
