/*
 * A Xamarin.Forms picker that lists arbitrary objects and keeps the chosen object, and optionally
 * one property of it, in step with bindings. Setting ItemsSource fills the platform's string Items
 * and the parallel ItemsAsObject list. If the source raises collection-change events, the picker
 * is registered in a shared static map so that Oc_CollectionChanged can update every picker using
 * that collection. Selection flows both ways: a bound SelectedItem is turned into an index, and
 * each index change, from the user or from code, is turned back into SelectedItem and, when
 * SelectedValuePath is set, into SelectedValue.
 */
using Xamarin.Forms;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Linq.Expressions;

namespace HydraCrossPlatform.Controls
{
    public class NoBorderPicker : Picker
    {
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create<NoBorderPicker, IEnumerable>(x => x.ItemsSource, default(IEnumerable), BindingMode.OneWay, null, OnItemsSourceChanged);
        /// <summary>
        /// TwoWay, so a view-model value selects a row and a user's pick writes the object back.
        /// </summary>
        public static BindableProperty SelectedItemProperty = BindableProperty.Create<NoBorderPicker, object>(x => x.SelectedItem, default(object), BindingMode.TwoWay, null, OnSelectedItemChanged);
        /// <summary>
        /// OneWayToSource: the picker only pushes the chosen value out and never reads one in.
        /// </summary>
        public static BindableProperty SelectedValueProperty = BindableProperty.Create<NoBorderPicker, object>(x => x.SelectedValue, default(object), BindingMode.OneWayToSource);
        public static BindableProperty SelectedValuePathProperty = BindableProperty.Create<NoBorderPicker, string>(x => x.SelectedValuePath, "");
        public static BindableProperty DisplayPropertyProperty = BindableProperty.Create<NoBorderPicker, string>(x => x.DisplayProperty, "", BindingMode.OneWay, null,OnDisplayPropertyChanged);
        /// <summary>
        /// These are plain CLR properties rather than bindable ones, so they can be set but not
        /// bound, and nothing in this class reads them.
        /// </summary>
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public string Padding { get; set; }
        public bool RightAligned { get; set; }

        /// <summary>
        /// Parallel to Items: entry i here is the object whose text is Items[i]. Every add, remove
        /// and clear below changes both lists together so their indexes stay aligned.
        /// </summary>
        public List<object> ItemsAsObject = new List<object>();

        public NoBorderPicker()
        {
            // SelectedIndex changes from the user and from code both arrive here, which is how
            // SelectedItem and SelectedValue follow the index.
            this.SelectedIndexChanged += OnSelectedIndexChanged;
            this.FontFamily = "HoneywellSansRegularMedium";
        }

        private static void OnDisplayPropertyChanged(BindableObject bindableObject, string oldvalue, string newvalue)
        {
        }

        /// <summary>
        /// Keyed by the source collection, so a collection handed to several pickers updates each of
        /// them. The WeakReference lets this map point at a picker without keeping it alive.
        /// </summary>
        private static readonly Dictionary<INotifyCollectionChanged, List<WeakReference>> PickerLookup = new Dictionary<INotifyCollectionChanged, List<WeakReference>>();

        /// <summary>
        /// Moves this picker's registration from the old source to the new one, then rebuilds both
        /// item lists from scratch using ToString for the display text.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindableObject, IEnumerable oldvalue, IEnumerable newvalue)
        {
            var picker = (NoBorderPicker)bindableObject;

            var oldValueINotifyCollectionChanged = oldvalue as INotifyCollectionChanged;
            List<WeakReference> oldReferences;
            // Unsubscribes from the old collection only when this picker was in its list and was
            // the last one there, so other pickers sharing that collection keep the handler.
            if (oldValueINotifyCollectionChanged != null && PickerLookup.TryGetValue(oldValueINotifyCollectionChanged, out oldReferences) && oldReferences.RemoveAll(r => r.Target == picker) > 0 && oldReferences.Count == 0)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= Oc_CollectionChanged;
                PickerLookup.Remove(oldValueINotifyCollectionChanged);
            }
            var newValueINotifyCollectionChanged = newvalue as INotifyCollectionChanged;
            // The handler is attached once per collection, however many pickers share it; each
            // later picker only adds a weak reference.
            if (newValueINotifyCollectionChanged != null && !PickerLookup.ContainsKey(newValueINotifyCollectionChanged))
            {
                newValueINotifyCollectionChanged.CollectionChanged += Oc_CollectionChanged;
                PickerLookup.Add(newValueINotifyCollectionChanged, new List<WeakReference>());
            }
            if (newValueINotifyCollectionChanged != null)
                PickerLookup[newValueINotifyCollectionChanged].Add(new WeakReference(picker));
            // A null source leaves the picker empty. For example, a source of three strings gives
            // Items and ItemsAsObject three entries each, in the same order.
            picker.Items.Clear();
            picker.ItemsAsObject.Clear();
            if (newvalue != null) {
                foreach (var item in newvalue)
                {
                    picker.ItemsAsObject.Add(item);
                    picker.Items.Add(item.ToString());
                }
            }
        }

        /// <summary>
        /// Runs once per change of a shared collection and applies the same edit to each live
        /// picker registered for it.
        /// </summary>
        static void Oc_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var obj = (INotifyCollectionChanged)sender;
            PropertyInfo property = null;
            // Drops references whose picker has been collected. Once none are left, the
            // subscription and the map entry are removed, so a collection no picker uses stops
            // being tracked.
            PickerLookup[obj].RemoveAll(r => !(r.Target is NoBorderPicker));
            if (PickerLookup[obj].Count == 0)
            {
                obj.CollectionChanged -= Oc_CollectionChanged;
                PickerLookup.Remove(obj);
                return;
            }
            // ToList takes a snapshot of the live pickers before editing them. Actions other than
            // Add, Remove and Reset match no branch and leave the lists as they were.
            foreach (var picker in PickerLookup[obj].Select(r => r.Target).OfType<NoBorderPicker>().ToList())
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (var item in e.NewItems)
                    {
                        // New items are appended at the end, whatever position the collection
                        // reports for them.
                        picker.ItemsAsObject.Add(item);

                        // The display property is looked up once per event, from the first added
                        // item's type, and reused for the remaining items and pickers in this
                        // event. If no property of that name is found, ToString is shown instead.
                        if (property == null)
                        {
                            property = item.GetType().GetRuntimeProperty(picker.DisplayProperty);
                        }

                        if (property != null)
                        {
                            var valueString = property.GetValue(item).ToString();;
                            picker.Items.Add(valueString);
                        }
                        else
                        {
                            picker.Items.Add(item.ToString());
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (var item in e.OldItems)
                    {
                        // The index found in ItemsAsObject is also the one removed from Items,
                        // which keeps the two lists aligned; items that are not found are skipped.
                        var index = picker.ItemsAsObject.IndexOf(item);
                        // Removal matches by object and takes the first equal entry, so equal
                        // items can drop the wrong entry.
                        if (index >= 0)
                        {
                            picker.ItemsAsObject.RemoveAt(index);
                            picker.Items.RemoveAt(index);
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Reset rebuilds both lists from the sender's current contents, with ToString
                    // text as in the initial fill.
                    picker.Items.Clear();
                    picker.ItemsAsObject.Clear();
                    var items = sender as IEnumerable;
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            picker.ItemsAsObject.Add(item);
                            picker.Items.Add(item.ToString());
                        }
                    }
                }
            }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string SelectedValuePath
        {
            get { return (string)GetValue(SelectedValuePathProperty); }

        }

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string DisplayProperty
        {
            get { return (string)GetValue(DisplayPropertyProperty); }
            set { SetValue(DisplayPropertyProperty, value); }
        }

        /// <summary>
        /// A null SelectedItem is ignored here, so clearing it from the view model leaves the
        /// current row selected.
        /// </summary>
        private static void OnSelectedItemChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var picker = bindableObject as NoBorderPicker;

            if (newValue != null && picker != null)
            {
                // IndexOf returns -1 when the object is not in the list; OnSelectedIndexChanged
                // then moves the selection to the first item, if there is one. With a
                // SelectedValuePath, OnSelectedIndexChanged sets SelectedValue from the item.
                picker.SelectedIndex = picker.ItemsAsObject.IndexOf(newValue);
                // Without a path, SelectedValue is the selected object itself.
                if (string.IsNullOrEmpty(picker.SelectedValuePath))
                    picker.SelectedValue = newValue;
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs ev)
        {
            var picker = sender as NoBorderPicker;

            // An index outside Items, such as -1 after a clear, moves to the first item when any
            // items exist.
            if (this.SelectedIndex < 0 || this.SelectedIndex > Items.Count - 1)
            {
                if (picker.ItemsAsObject.Count > 0)
                {
                    this.SelectedIndex = 0;
                }
                else
                {
                    this.SelectedItem = null;
                }
            }
            if (this.SelectedIndex >= 0)
            {
                // Writing SelectedItem runs OnSelectedItemChanged, which maps the object back to
                // this same index.
                SelectedItem = picker != null ? picker.ItemsAsObject[SelectedIndex] : null;

                if (!string.IsNullOrEmpty(SelectedValuePath))
                {
                    // For example, with SelectedValuePath "Id" and a selected item whose Id is 7,
                    // SelectedValue becomes 7 and flows out to its binding. The path must name a
                    // property of the item's type.
                    SelectedValue = SelectedItem?.GetType().GetRuntimeProperty(SelectedValuePath).GetValue(SelectedItem);
                }
            }
        }
    }
}
