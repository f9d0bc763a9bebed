using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Utilizr.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A shallow copy of the list.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list) => list == null ? null : new List<T>(list);

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
            => new ObservableCollection<T>(source ?? new T[0]);
    }
}
