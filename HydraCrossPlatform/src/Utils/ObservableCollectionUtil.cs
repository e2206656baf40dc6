/*
 * Extension method that copies any sequence, in its original order, into a new
 * ObservableCollection by adding the items one at a time.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace HydraCrossPlatform.Utils
{
    public static class ObservableCollectionUtil
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> sequence)
        {
            ObservableCollection<T> col = new ObservableCollection<T>();
            foreach (T item in sequence)
            {
                col.Add(item);
            }

            return col;
        }
    }
}
