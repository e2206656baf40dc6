/*
 * A Picker that takes any object collection through ItemsSource, shows one string per item, and
 * exposes the chosen object as SelectedItem and, when SelectedValuePath is set, one of its
 * properties as SelectedValue. ItemsAsObject holds the objects in the same order as Items holds
 * their display strings, so an index in one list is valid in the other. Collections that raise
 * change notifications are tracked in a static table shared by all instances, and one static
 * handler replays adds, removes and resets onto each picker still alive. Selection flows both
 * ways: setting SelectedItem looks up its index, and choosing an index writes SelectedItem back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    public class NoBorderPickerNoDefault : Picker
    {

        /// <summary>
        /// Must keep the same length and order as Items, because OnSelectedIndexChanged reads it
        /// with SelectedIndex and the collection handler removes from both lists at one index.
        /// </summary>
        public List<object> ItemsAsObject = new List<object>();
        public NoBorderPickerNoDefault()
        {
            // The picker listens to its own event so that a user's choice is turned back into
            // SelectedItem and SelectedValue.
            SelectedIndexChanged += OnSelectedIndexChanged;
            FontFamily = "HoneywellSansRegularMedium";
        }

        public string Padding { get; set; }

        public bool RightAligned { get; set; }

        /// <summary>
        /// Each new value runs OnItemsSourceChanged, which moves the picker's registration between
        /// collections and rebuilds both lists.
        /// </summary>
        public static BindableProperty ItemsSourceProperty =
       BindableProperty.Create(
               "ItemsSource",
               typeof(IEnumerable),
               typeof(NoBorderPickerNoDefault),
               null,
               BindingMode.OneWay,
               propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// Two-way, so a choice made in the picker flows back to the bound source through
        /// OnSelectedIndexChanged.
        /// </summary>
        public static BindableProperty SelectedItemProperty =
        BindableProperty.Create(
                "SelectedItem",
                typeof(object),
                typeof(NoBorderPickerNoDefault),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// OneWayToSource: the control only pushes this value out, and OnSelectedIndexChanged is
        /// its only writer here.
        /// </summary>
        public static BindableProperty SelectedValueProperty =
       BindableProperty.Create(
               "SelectedValue",
               typeof(object),
               typeof(NoBorderPickerNoDefault),
               null,
               BindingMode.OneWayToSource);

        public static BindableProperty SelectedValuePathProperty =
        BindableProperty.Create(
                "SelectedValuePath",
                typeof(string),
                typeof(NoBorderPickerNoDefault),
                string.Empty,
                BindingMode.OneWay);

        /// <summary>
        /// Name of the item property whose value is shown; when no public property of that name
        /// exists on an item, the item's ToString is shown instead.
        /// </summary>
        public static BindableProperty DisplayPropertyProperty =
       BindableProperty.Create(
               "DisplayProperty",
               typeof(string),
               typeof(NoBorderPickerNoDefault),
               string.Empty,
               BindingMode.OneWay,
               propertyChanged: OnDisplayPropertyChanged);

        public IEnumerable ItemsSource
        {
            set { SetValue(ItemsSourceProperty, value); }
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
        }

        public string SelectedValuePath
        {
            get { return (string)GetValue(SelectedValuePathProperty); }
        }

        public object SelectedValue
        {
            set { SetValue(SelectedValueProperty, value); }
            get { return GetValue(SelectedValueProperty); }
        }

        public object SelectedItem
        {
            set { SetValue(SelectedItemProperty, value); }
            get { return GetValue(SelectedItemProperty); }
        }

        public string DisplayProperty
        {
            set { SetValue(DisplayPropertyProperty, value); }
            get { return (string)GetValue(DisplayPropertyProperty); }
        }

        private static void OnDisplayPropertyChanged(BindableObject bindableObject,
                                              object oldvalue,
                                              object newvalue)
        {
        }

        /// <summary>
        /// Moves this picker's registration from the old collection to the new one, refills both
        /// lists from the new items, then reselects the previous SelectedItem if an equal object is
        /// among them.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindableObject, object oldvalue, object newvalue)
        {
            var bindableObjectPicker = (NoBorderPickerNoDefault)bindableObject;

            // Only when removing this picker leaves the old collection with no pickers is the
            // handler detached and the key dropped, so other pickers sharing that collection keep
            // receiving updates.
            if (oldvalue is INotifyCollectionChanged oldSource && PickerLookup.TryGetValue(oldSource, out var oldRefs) && oldRefs.RemoveAll(r => r.Target == bindableObjectPicker) > 0 && oldRefs.Count == 0)
            {
                oldSource.CollectionChanged -= Oc_CollectionChanged;
                PickerLookup.Remove(oldSource);
            }

            // The static lookup is keyed by collection, so a collection is subscribed once and
            // every picker bound to it is listed under it.
            if (newvalue is INotifyCollectionChanged source)
            {
                if (!PickerLookup.ContainsKey(source))
                {
                    source.CollectionChanged += Oc_CollectionChanged;
                    PickerLookup.Add(source, new List<WeakReference>());
                }
                PickerLookup[source].Add(new WeakReference(bindableObjectPicker));
            }

            // Items is cleared before ItemsAsObject so both start empty together; this initial
            // fill uses DisplayProperty when it names a property, as later adds do.
            var selectedItem = bindableObjectPicker.SelectedItem;
            // SelectedItem was captured above, before the clearing, so it can be matched against
            // the new items afterwards.
            bindableObjectPicker.Items.Clear();
            bindableObjectPicker.ItemsAsObject.Clear();

            var itemsSource = newvalue as IEnumerable;
            if (itemsSource != null)
            {
                foreach (var item in itemsSource)
                {
                    bindableObjectPicker.ItemsAsObject.Add(item);
                    // The property is looked up on each item's own type; with DisplayProperty
                    // "Name" and items whose Name is "A" and "B", the picker shows A and B, while
                    // items with no Name property, such as ints 1 and 2, show "1" and "2".
                    var displayInfo = item.GetType().GetRuntimeProperty(bindableObjectPicker.DisplayProperty);
                    bindableObjectPicker.Items.Add(displayInfo != null ? displayInfo.GetValue(item).ToString() : item.ToString());
                }
            }

            // Equals compares each new item with the old selection; if the old selection is the
            // third new item, index is 2, and no match gives -1, which leaves nothing selected.
            var index = bindableObjectPicker.ItemsAsObject.FindIndex(x => x.Equals(selectedItem));
            // A change of SelectedIndex raises SelectedIndexChanged, which writes SelectedItem
            // back: the matched object, or null for -1.
            bindableObjectPicker.SelectedIndex = index;
        }



        /// <summary>
        /// Maps each observed collection to its pickers. WeakReference keeps the static table from
        /// holding the pickers themselves alive; the collection key is still held strongly.
        /// </summary>
        private static readonly Dictionary<INotifyCollectionChanged, List<WeakReference>> PickerLookup = new Dictionary<INotifyCollectionChanged, List<WeakReference>>();

        /// <summary>
        /// Mirrors Add, Remove and Reset on the picker's two lists. Other actions, such as Replace
        /// or Move, change nothing here.
        /// </summary>
        private static void Oc_CollectionChanged(object sender,
                                          NotifyCollectionChangedEventArgs e)
        {
            // The sender is the collection that raised the event, which is the key in
            // PickerLookup.
            var s = (INotifyCollectionChanged)sender;
            // Shared by every item and every picker in this event: once a property is found it is
            // reused for all later items and pickers, even if their DisplayProperty differs, and
            // while it is null the lookup is retried for each item.
            PropertyInfo info = null;

            // References whose picker has been collected are pruned first; if none remain, the
            // handler is detached and the entry removed so the table stops holding this
            // collection.
            PickerLookup[s].RemoveAll(r => !(r.Target is NoBorderPickerNoDefault));
            if (PickerLookup[s].Count == 0)
            {
                s.CollectionChanged -= Oc_CollectionChanged;
                PickerLookup.Remove(s);
                return;
            }

            // ToList takes a snapshot of the live pickers, and OfType drops any target collected
            // since the prune.
            foreach (var bindable in PickerLookup[s].Select(r => r.Target).OfType<NoBorderPickerNoDefault>().ToList())
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {

                    // New items are appended to the end of both lists, keeping them aligned.
                    foreach (var item in e.NewItems)
                    {
                        bindable.ItemsAsObject.Add(item);
                        if (info == null)
                        {
                            info = item.GetType().GetRuntimeProperty(bindable.DisplayProperty);
                        }
                        if (info != null)
                        {
                            // With DisplayProperty set, added items show that property's value, as
                            // items from the initial fill do.
                            var value = info.GetValue(item).ToString();
                            bindable.Items.Add(value);
                        }
                        else
                        {
                            bindable.Items.Add(item.ToString());
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {

                    foreach (var item in e.OldItems)
                    {
                        // IndexOf finds the first Equals match; the same index is removed from
                        // both lists, and an item that is not found is skipped.
                        var index = bindable.ItemsAsObject.IndexOf(item);
                        if (index >= 0)
                        {
                            bindable.ItemsAsObject.RemoveAt(index);
                            bindable.Items.RemoveAt(index);
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Both lists are emptied together; items that follow a Reset arrive through
                    // later Add events.
                    bindable.Items.Clear();
                    bindable.ItemsAsObject.Clear();
                }
            }
        }

        /// <summary>
        /// A null new value is ignored, so the current index stays; a non-null value that matches
        /// no item sets the index to -1.
        /// </summary>
        private static void OnSelectedItemChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                if (bindableObject is NoBorderPickerNoDefault bindablepicker)
                {
                    var index = bindablepicker.ItemsAsObject.FindIndex(x => x.Equals(newValue));
                    bindablepicker.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Maps the chosen index back to an object. For example, with ItemsAsObject [a, b], index 1
        /// and SelectedValuePath "Id", SelectedItem becomes b and SelectedValue becomes b.Id.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs ev)
        {
            var binded = sender as NoBorderPickerNoDefault;

            if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
            {
                // An index of -1 means nothing is chosen, so the bound SelectedItem is cleared.
                SelectedItem = null;
            }
            if (SelectedIndex >= 0)
            {

                // The sender is this picker, since the handler is attached only to its own event
                // in the constructor.
                SelectedItem = binded?.ItemsAsObject[SelectedIndex];

                if (!string.IsNullOrEmpty(SelectedValuePath))
                {
                    // SelectedValuePath is read by reflection on the selected item's runtime type
                    // each time the index changes.
                    SelectedValue = SelectedItem?.GetType()
                    .GetRuntimeProperty(SelectedValuePath).GetValue(SelectedItem);
                }
            }
        }

    }
}
