/*
 * A sortable view over an observable collection of RestoreItem that starts sorted by Created,
 * newest first, through a custom Sorter. Header items for Remarks and Created read the current
 * sort back through ISortableViewModel, and SortCommand re-sorts the view.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Prism.Commands;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    public class RestoreListViewModel : ObservableObject, ISortableViewModel
    {
        public HeaderItemViewModel RemarksHeaderItem { get; }
        public HeaderItemViewModel TimestampHeaderItem { get; }
        private readonly Sorter _sorter = new Sorter(nameof(RestoreItem.Created), Sorter.Direction.Descending);
        public ICollectionView Items => _items;

        /// <summary>
        /// Counts the items in the collection view.
        /// </summary>
        public int Count => _items.Count;
        public DelegateCommand<string> SortCommand { get; }
        private readonly ListCollectionView _items;

        public RestoreListViewModel(ObservableCollection<RestoreItem> backups)
        {
            _items = new ListCollectionView(backups)
            {
                CustomSort = _sorter
            };
            RemarksHeaderItem = new HeaderItemViewModel(this, nameof(RestoreItem.Remarks));
            TimestampHeaderItem = new HeaderItemViewModel(this, nameof(RestoreItem.Created));
            SortCommand=new DelegateCommand<string>(Sort);
        }

        public string SortedProperty => _sorter.SortedProperty;
        public Sorter.Direction SortDirection => _sorter.SortDirection;
        public string Name => "";

        /// <summary>
        /// The direction toggles whatever column is chosen. Starting from Created descending,
        /// sorting by Remarks gives Remarks ascending, and then sorting by Created gives Created
        /// descending.
        /// </summary>
        private void Sort(string propertyName)
        {
            try
            {
                _sorter.SortedProperty = propertyName;
                _sorter.SortDirection = _sorter.SortDirection == (Sorter.Direction.Descending) ? Sorter.Direction.Ascending : Sorter.Direction.Descending;

                _items.Refresh();
                RaisePropertyChanged(nameof(SortedProperty));
                RaisePropertyChanged(nameof(SortDirection));
            }
            catch
            {
                // ignored
            }
        }
    }
}
