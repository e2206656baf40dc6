using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace HydraCrossPlatform.Utils
{
    /// <summary>
    /// This custom observable collection implements a notification when changing the entire collection,
    /// using e.g. ObservableCollection.ReplaceRange or ObservableCollection.Clear.
    /// This results in a <see cref="NotifyCollectionChangedAction.Reset"/> event instead of one
    /// <see cref="NotifyCollectionChangedAction.Remove"/> per removed item.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Initializes a new instance of the ObservableRangeCollection class.
        /// </summary>
        public ObservableRangeCollection()
            : base() { }

        /// <summary>
        /// Initializes a new instance of the ObservableRangeCollection class that contains elements copied from the specified collection.
        /// </summary>
        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection) { }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the ObservableCollection(Of T).
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (collection == null)
                throw new ArgumentNullException("collection");

            // Adding through Items raises no per-item events. Only the single Reset below is
            // raised.
            foreach (var i in collection)
                Items.Add(i);

            // Reset is raised even when the given collection was empty.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Removes the first occurence of each item in the specified collection from ObservableCollection(Of T).
        /// NOTE: with notifications of type <see cref="NotifyCollectionChangedAction.Reset"/>.
        /// </summary>
        public void RemoveRange(IEnumerable<T> collection)
        {
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (collection == null)
                throw new ArgumentNullException("collection");

            // Each element removes only its first match. Elements that are not present are skipped
            // without error.
            foreach (var i in collection)
                Items.Remove(i);

            // Reset is raised even if nothing was removed.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Clears the current collection and replaces it with the specified collection.
        /// NOTE: with notifications of type <see cref="NotifyCollectionChangedAction.Reset"/>.
        /// </summary>
        public void Replace(T item)
        {
            // The collection ends up holding exactly this one item.
            ReplaceRange(new[] { item });
        }

        /// <summary>
        /// Clears the current collection and replaces it with the specified collection,
        /// using <see cref="NotifyCollectionChangedAction.Reset"/>.
        /// http://stackoverflow.com/questions/670577/observablecollection-doesnt-support-addrange-method-so-i-get-notified-for-each
        /// </summary>
        public void ReplaceRange(IEnumerable<T> collection)
        {
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (collection == null)
                throw new ArgumentNullException("collection");

            // Clearing happens before the source is read, so passing this collection itself leaves
            // it empty.
            Items.Clear();
            // If enumeration throws here, the collection stays cleared or partly filled and no
            // notification is raised.
            foreach (var i in collection)
                Items.Add(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
