/*
 * Wraps one history item with a selection flag that notifies only when the value actually changes.
 */
namespace PRIRONOR.Calralio.History
{
	public class HistoryItemViewModel : ObservableObject
	{
		public IHistoryItem Item { get; internal set; }

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (value != _isSelected)
				{
					_isSelected = value;
					RaisePropertyChanged("IsSelected");
				}
			}
		}

		private bool _isSelected;
	}
}
