/*
 * Describes one sortable column header and works out, from the sort state of the view model it
 * watches, whether this column is the sorted one and in which direction; it re-raises both flags
 * whenever that state may have changed.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.History
{
    public class HeaderItemViewModel : ObservableObject
    {
        private readonly ISortableViewModel _viewModel;

        [Localizable(false)]
        public string Property { get; }
        public string Label { get; }
        public bool IsSortedAscending
        {
            get { return _viewModel.SortedProperty == this.Property && _viewModel.SortDirection == Sorter.Direction.Ascending; }
        }

        public bool IsSortedDescending
        {
            get { return _viewModel.SortedProperty == this.Property && _viewModel.SortDirection == Sorter.Direction.Descending; }
        }

        public HeaderItemViewModel(ISortableViewModel viewModel, string property, string label)
        {
            _viewModel = viewModel;
            _viewModel.PropertyChanged += _viewModel_PropertyChanged;

            this.Property = property;
            this.Label = label;
        }

        void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name signals that all properties changed, so it also refreshes
            // both flags.
            if (e.PropertyName == "" || e.PropertyName == "SortedProperty" || e.PropertyName == "SortDirection")
            {
                this.RaisePropertyChanged("IsSortedAscending");
                this.RaisePropertyChanged("IsSortedDescending");
            }
        }
    }
}
