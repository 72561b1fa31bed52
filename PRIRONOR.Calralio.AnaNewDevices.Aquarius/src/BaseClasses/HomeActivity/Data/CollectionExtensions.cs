using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data
{
    /// <summary>
    /// Appends several items to a collection, one at a time, so an observable collection reports
    /// each of them.
    /// </summary>
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
