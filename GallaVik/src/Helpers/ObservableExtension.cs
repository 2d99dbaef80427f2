/*
 * Copies a sequence into a new ObservableCollection in enumeration order, adding each item in
 * turn. The source is enumerated once. Later changes to the source do not appear in the result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GallaVik.Helpers
{
    public static class ObservableExtension
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            ObservableCollection<T> observableCollection = new ObservableCollection<T>();
            foreach (T item in source)
            {
                observableCollection.Add(item);
            }
            return observableCollection;
        }
    }
}
