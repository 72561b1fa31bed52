using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.Shell
{
    /// <summary>
    /// Adds items to a collection one after the other, so an observable collection reports each.
    /// </summary>
    internal static class CollectionExtensions
    {
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
