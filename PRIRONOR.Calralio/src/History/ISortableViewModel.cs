/*
 * Reports the property and direction a view is sorted by, with change notification.
 */
using System.ComponentModel;

namespace PRIRONOR.Calralio.History
{
    public interface ISortableViewModel : INotifyPropertyChanged
    {
        string SortedProperty { get; }
        Sorter.Direction SortDirection { get; }
    }
}
