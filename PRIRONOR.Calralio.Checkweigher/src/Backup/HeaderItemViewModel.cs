namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    /// <summary>
    /// The column header of a sortable list: the property it sorts by.
    /// </summary>
    public class HeaderItemViewModel : ObservableObject
    {
        private readonly ISortableViewModel _viewModel;

        public HeaderItemViewModel(ISortableViewModel viewModel, string property)
        {
            _viewModel = viewModel;
            Property = property;
        }

        public string Property { get; }

        public bool IsSorted => _viewModel.SortedProperty == Property;
    }
}
