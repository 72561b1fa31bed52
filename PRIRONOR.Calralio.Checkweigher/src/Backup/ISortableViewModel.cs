/*
 * Exposes the current sort column and direction so that column headers can show them.
 */
namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    public interface ISortableViewModel : IViewModel
    {
        string SortedProperty { get; }
        Sorter.Direction SortDirection { get; }
    }
}
