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

        /// <summary>
        /// Runs the action for each item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, System.Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        /// <summary>
        /// Adds the items one by one.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>
        /// A randomly chosen item; default when there is none.
        /// </summary>
        public static T Random<T>(this IEnumerable<T> source)
        {
            var items = source as IList<T> ?? new List<T>(source);
            return items.Count == 0 ? default : items[System.Random.Shared.Next(items.Count)];
        }

        /// <summary>
        /// Whether the value equals one of the values.
        /// </summary>
        public static bool In<T>(this T value, params T[] values) => System.Array.IndexOf(values ?? new T[0], value) >= 0;

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
            => new ObservableCollection<T>(source ?? new T[0]);
    }
}
