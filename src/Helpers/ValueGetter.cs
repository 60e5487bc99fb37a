using System;
using System.Collections;
using System.Linq;

namespace ElleLia.Helpers
{
    /// <summary>
    /// Picks items of a type out of an untyped collection.
    /// </summary>
    public static class ValueGetter
    {
        /// <summary>
        /// The first item of type T. With none, it throws when the flag is set and returns null otherwise.
        /// </summary>
        public static T GetItem<T>(IEnumerable p_items, bool p_throwError) where T : class
        {
            T item = p_items.OfType<T>().FirstOrDefault();

            if (item == null && p_throwError)
            {
                throw new NullReferenceException($"Item of type: \"{typeof(T)}\" not found!");
            }

            return item;
        }

        /// <summary>
        /// Every item of type T. With none, it throws when the flag is set and returns an empty array otherwise.
        /// </summary>
        public static T[] GetItems<T>(this IEnumerable p_items, bool p_throwError)
        {
            T[] items = p_items.OfType<T>().ToArray();

            if (items.Length == 0 && p_throwError)
            {
                throw new NullReferenceException($"Items of type: \"{typeof(T)}\" not found!");
            }

            return items;
        }
    }
}
