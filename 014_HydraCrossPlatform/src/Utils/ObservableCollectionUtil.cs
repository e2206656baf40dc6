using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace HydraCrossPlatform.Utils
{
    public class ObservableCollectionUtil
    {
        public static ObservableCollection<T> ToObservableCollection<T>(IEnumerable<T> sequence)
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
